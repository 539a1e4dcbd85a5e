// Stand-in for the Unity engine's MeshFilter: holds the object's mesh. Reading "mesh" hands out this
// filter's own copy of the shared mesh (a new mesh if there is none), as the engine does.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		[SerializeField]
		private Mesh _sharedMesh;

		private bool _ownsMesh;

		public Mesh mesh
		{
			get
			{
				if (!_ownsMesh)
				{
					_sharedMesh = (object)_sharedMesh == null ? new Mesh() : new Mesh(_sharedMesh);
					_ownsMesh = true;
				}
				return _sharedMesh;
			}
			set
			{
				_sharedMesh = value;
				_ownsMesh = true;
			}
		}

		public Mesh sharedMesh
		{
			get { return _sharedMesh; }
			set
			{
				_sharedMesh = value;
				_ownsMesh = false;
			}
		}
	}
}
