// Stand-in for the Unity engine's Behaviour: a component that can be switched on and off;
// switching sends OnEnable / OnDisable while its object is active.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		[SerializeField]
		private bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
				{
					return;
				}
				_enabled = value;
				Sync();
			}
		}

		internal override bool IsEnabledFlag
		{
			get { return _enabled; }
		}
	}
}
