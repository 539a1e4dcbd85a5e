// Stand-in for the Unity engine's Resources: Load(path) gives the asset the host registered under
// that path (EngineHost.RegisterAsset), else the file "Resources/<path>.<any extension>" beside the
// program (the build copies every */Resources folder there) as a TextAsset, else null.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Resources
	{
		public static Object Load(string path)
		{
			Object asset;
			if (EngineHost.TryGetAsset(path, out asset))
			{
				return asset;
			}
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string folder = Path.GetDirectoryName(full);
			string file = Path.GetFileName(full);
			if (string.IsNullOrEmpty(file) || !Directory.Exists(folder))
			{
				return null;
			}
			string match = Directory.GetFiles(folder, file + ".*")
				.Where(f => Path.GetFileNameWithoutExtension(f) == file)
				.OrderBy(f => f, StringComparer.Ordinal)
				.FirstOrDefault();
			if (match == null)
			{
				return null;
			}
			TextAsset text = new TextAsset(File.ReadAllText(match));
			text.name = file;
			return text;
		}
	}
}
