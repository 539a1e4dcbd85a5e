using System;

namespace EVDAFEN
{
	/// <summary>
	/// One outfit: hat, body skin and the colour indices of skin, shirt and pants.
	/// </summary>
	[Serializable]
	public class PlayerCustomizationSettings
	{
		public string HatId;
		public string SkinId;
		public int SkinColorIndex;
		public int ShirtColorIndex;
		public int PantsColorIndex;
	}
}
