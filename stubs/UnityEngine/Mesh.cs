// Stand-in for the Unity engine's Mesh: keeps its vertices, triangles, UVs and colours. As in the
// engine, the getters hand out copies of the arrays; changes count once assigned back.
namespace UnityEngine
{
	public class Mesh : Object
	{
		private Vector3[] _vertices = new Vector3[0];
		private int[] _triangles = new int[0];
		private Vector2[] _uv = new Vector2[0];
		private Color[] _colors = new Color[0];

		public Mesh()
		{
		}

		/// <summary>A copy, as the engine makes for MeshFilter.mesh.</summary>
		internal Mesh(Mesh pSource)
		{
			name = pSource.name + " Instance";
			_vertices = pSource._vertices;
			_triangles = pSource._triangles;
			_uv = pSource._uv;
			_colors = pSource._colors;
		}

		public Vector3[] vertices
		{
			get { return (Vector3[])_vertices.Clone(); }
			set { _vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		public int[] triangles
		{
			get { return (int[])_triangles.Clone(); }
			set { _triangles = value == null ? new int[0] : (int[])value.Clone(); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])_uv.Clone(); }
			set { _uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}

		public Color[] colors
		{
			get { return (Color[])_colors.Clone(); }
			set { _colors = value == null ? new Color[0] : (Color[])value.Clone(); }
		}

		public void Clear()
		{
			_vertices = new Vector3[0];
			_triangles = new int[0];
			_uv = new Vector2[0];
			_colors = new Color[0];
		}

		public void MarkDynamic()
		{
		}
	}
}
