/*
 * Describes a floor that keeps the width it is given, uses the Breakable skin and gets a
 * BreakingFloor component once created.
 */
namespace EVDAFEN
{
	public class BreakableFloorDescription : NormalFloorDescription
	{
		public BreakableFloorDescription(int pWidth)
			: base(pWidth) { }

		public override string Skin
		{
			get
			{
				return "Breakable";
			}
		}

		public override void PostCreate(global::Floor pFloor)
		{
			pFloor.gameObject.AddComponent<global::BreakingFloor>();
		}
	}
}
