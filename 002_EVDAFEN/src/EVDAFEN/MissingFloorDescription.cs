/*
 * Describes an absent floor: zero segments wide, with an empty skin and nothing added after
 * creation; one shared instance is exposed through StaticInstance.
 */
namespace EVDAFEN
{
	using UnityEngine;

	public class MissingFloorDescription: IFloorDescription
	{
		protected static MissingFloorDescription _instance = new MissingFloorDescription();
		public static MissingFloorDescription StaticInstance
		{
			get
			{
				return _instance;
			}
		}

		public int WidthInSegments
		{
			get
			{
				return 0;
			}
		}

		public string Skin
		{
			get
			{
				return string.Empty;
			}
		}

		public void PostCreate(global::Floor pFloor)
		{
		}
	}
}
