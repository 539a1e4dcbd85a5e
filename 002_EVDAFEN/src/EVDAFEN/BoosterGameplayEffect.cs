using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// The in-round effect of a booster, an asset that the booster manifest refers to.
	/// </summary>
	public class BoosterGameplayEffect : ScriptableObject
	{
	}
}
