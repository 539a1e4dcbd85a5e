// Stand-in for the Unity engine's Material: keeps its colour, main texture with offset and scale,
// and render queue. Only the "_Color" property exists.
namespace UnityEngine
{
	public class Material : Object
	{
		private Color _color = Color.white;
		private Texture _mainTexture;
		private Vector2 _mainTextureOffset = Vector2.zero;
		private Vector2 _mainTextureScale = Vector2.one;
		private int _renderQueue = 2000;

		/// <summary>A material from shader source (the source is not used).</summary>
		public Material(string contents)
		{
			name = string.Empty;
		}

		/// <summary>A copy, as the engine makes for Renderer.material.</summary>
		internal Material(Material pSource)
		{
			name = pSource.name + " (Instance)";
			_color = pSource._color;
			_mainTexture = pSource._mainTexture;
			_mainTextureOffset = pSource._mainTextureOffset;
			_mainTextureScale = pSource._mainTextureScale;
			_renderQueue = pSource._renderQueue;
		}

		public Color color
		{
			get { return _color; }
			set { _color = value; }
		}

		public Texture mainTexture
		{
			get { return _mainTexture; }
			set { _mainTexture = value; }
		}

		public Vector2 mainTextureOffset
		{
			get { return _mainTextureOffset; }
			set { _mainTextureOffset = value; }
		}

		public Vector2 mainTextureScale
		{
			get { return _mainTextureScale; }
			set { _mainTextureScale = value; }
		}

		public int renderQueue
		{
			get { return _renderQueue; }
			set { _renderQueue = value; }
		}

		public bool HasProperty(string propertyName)
		{
			return propertyName == "_Color";
		}
	}
}
