using System.Collections.Generic;
using EVDAFEN;

/// <summary>
/// Keeps the player's frames baked in an outfit: for each frame name (for example "huge_00") the
/// customization it was last switched to. <see cref="PlayerBodySprite"/> bakes its frames here and
/// shows what the frame it plays was baked with.
/// </summary>
public class PlayerSkinManager
{
	private static PlayerSkinManager _instance;

	private readonly Dictionary<string, PlayerCustomizationSettings> _frames = new Dictionary<string, PlayerCustomizationSettings>();

	public static PlayerSkinManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new PlayerSkinManager();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Bakes one frame in the outfit; later changes to <paramref name="pSettings"/> do not reach it.
	/// </summary>
	public void SwitchSingleFrame(string pFrameName, PlayerCustomizationSettings pSettings)
	{
		_frames[pFrameName] = new PlayerCustomizationSettings()
		{
			HatId = pSettings.HatId,
			SkinId = pSettings.SkinId,
			SkinColorIndex = pSettings.SkinColorIndex,
			ShirtColorIndex = pSettings.ShirtColorIndex,
			PantsColorIndex = pSettings.PantsColorIndex
		};
	}

	/// <summary>
	/// The outfit the frame was last baked in; null for a frame never baked.
	/// </summary>
	public PlayerCustomizationSettings GetFrameSettings(string pFrameName)
	{
		PlayerCustomizationSettings lSettings;
		return _frames.TryGetValue(pFrameName, out lSettings) ? lSettings : null;
	}
}
