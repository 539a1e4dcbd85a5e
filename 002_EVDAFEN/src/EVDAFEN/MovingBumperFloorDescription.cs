/*
 * Describes a floor three segments wide whatever width is passed, drawn with the Bumper skin, that
 * gets both BumperFloor and HorizontalMovingFloor components once created.
 */
namespace EVDAFEN
{
	public class MovingBumperFloorDescription : NormalFloorDescription
	{
		public MovingBumperFloorDescription(int pWidth)
			: base(3)
		{
		}

		public override string Skin
		{
			get
			{
				return "Bumper";
			}
		}

		public override void PostCreate(global::Floor pFloor)
		{
			pFloor.gameObject.AddComponent<global::BumperFloor>();
			pFloor.gameObject.AddComponent<global::HorizontalMovingFloor>();
		}
	}
}
