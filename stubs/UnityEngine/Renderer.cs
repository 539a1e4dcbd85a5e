// Stand-in for the Unity engine's Renderer: nothing is drawn; it keeps its enabled flag and
// material. Reading "material" hands out this renderer's own copy of the shared material, as the
// engine does.
namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField]
		private bool _enabled = true;

		[SerializeField]
		private Material _sharedMaterial;

		private bool _ownsMaterial;

		public bool enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}

		/// <summary>Enabled on an active object (there is no view to leave).</summary>
		public bool isVisible
		{
			get { return _enabled && (object)_gameObject != null && _gameObject.IsLive; }
		}

		public Material material
		{
			get
			{
				if (!_ownsMaterial && (object)_sharedMaterial != null)
				{
					_sharedMaterial = new Material(_sharedMaterial);
					_ownsMaterial = true;
				}
				return _sharedMaterial;
			}
			set
			{
				_sharedMaterial = value;
				_ownsMaterial = true;
			}
		}

		public Material sharedMaterial
		{
			get { return _sharedMaterial; }
			set
			{
				_sharedMaterial = value;
				_ownsMaterial = false;
			}
		}
	}
}
