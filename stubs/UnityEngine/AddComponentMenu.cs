// Stand-in for the Unity engine's AddComponentMenu attribute: an editor menu entry, without effect here.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string s)
		{
		}
	}
}
