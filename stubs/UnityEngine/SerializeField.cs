// Stand-in for the Unity engine's SerializeField attribute: a private field that is serialised, so
// Instantiate copies it like a public field.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
