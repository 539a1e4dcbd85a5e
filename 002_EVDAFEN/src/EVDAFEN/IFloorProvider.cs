using System.Collections.Generic;

namespace EVDAFEN
{
	/// <summary>
	/// Holds the floors of the tower that are in play.
	/// </summary>
	public interface IFloorProvider
	{
		/// <summary>
		/// The floors in play, lowest first.
		/// </summary>
		LinkedList<global::Floor> Floors { get; }
	}
}
