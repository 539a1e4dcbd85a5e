// Stand-in for the Unity engine's HideInInspector attribute: an editor hint; the field is still
// serialised (copied by Instantiate).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
