/*
 * Describes a Bumper-skinned floor that is three segments wide whatever width is passed, and gets
 * a BumperFloor component once created.
 */
namespace EVDAFEN
{
	public class BumperFloorDescription : NormalFloorDescription
	{
		public BumperFloorDescription(int pWidth)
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
		}
	}
}
