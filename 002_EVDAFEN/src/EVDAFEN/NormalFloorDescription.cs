/*
 * Base floor description that stores a width in segments, has an empty skin and adds nothing after
 * creation; subclasses override Skin and PostCreate to give the created Floor its behaviour.
 */
namespace EVDAFEN
{
	public class NormalFloorDescription : IFloorDescription
	{
		protected int _width;

		public NormalFloorDescription(int pWidth)
		{
			_width = pWidth;
		}

		public virtual int WidthInSegments
		{
			get
			{
				return _width;
			}
		}

		public virtual string Skin
		{
			get
			{
				return string.Empty;
			}
		}

		public virtual void PostCreate(global::Floor pFloor) { }
	}
}
