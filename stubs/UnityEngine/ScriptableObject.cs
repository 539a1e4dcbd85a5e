// Stand-in for the Unity engine's ScriptableObject: a data asset (the game's databases and
// manifests). The host makes them with CreateInstance and fills their fields.
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)System.Activator.CreateInstance(typeof(T), true);
		}
	}
}
