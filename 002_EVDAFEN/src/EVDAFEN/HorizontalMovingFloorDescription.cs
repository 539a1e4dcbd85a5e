/*
 * Describes a floor that keeps the width it is given, uses the HorizontalMoving skin and gets a
 * HorizontalMovingFloor component after creation.
 */
namespace EVDAFEN
{
	public class HorizontalMovingFloorDescription : NormalFloorDescription
	{
		public HorizontalMovingFloorDescription(int pWidth)
			: base(pWidth)
		{
		}

		public override string Skin
		{
			get
			{
				return "HorizontalMoving";
			}
		}

		public override void PostCreate(global::Floor pFloor)
		{
			pFloor.gameObject.AddComponent<global::HorizontalMovingFloor>();
		}
	}
}
