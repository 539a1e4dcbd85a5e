// Stand-in for the Unity engine's ExecuteInEditMode attribute: an editor hint, without effect here.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
