// Stand-in for the Unity engine's RequireComponent attribute: AddComponent adds the required
// component first when the object lacks it.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type _type;

		public RequireComponent(Type t)
		{
			_type = t;
		}
	}
}
