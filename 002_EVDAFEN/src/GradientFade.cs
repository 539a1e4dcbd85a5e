/*
 * Draws a flat quad over a rectangle given in viewport coordinates of the first camera found for
 * this object, coloured as a two-colour gradient whose alpha is scaled by Alpha. Awake adds a
 * MeshRenderer with a material built from the inline alpha-blended, vertex-coloured shader, then
 * adds a MeshFilter with a new mesh and calls Rebuild. Rebuild recomputes the corners and vertex
 * colours and records the screen size. Update calls Rebuild again when the screen size differs
 * from that record, and setting Alpha calls it at once.
 */
using EVDAFEN;
using UnityEngine;

public class GradientFade : MonoBehaviour {
	
	private const string ShaderText =
		"Shader \"Sun shader\" {\n\t        Properties {}\n\t\t\tCategory {\n\t\t\t\tBindChannels {\n\t\t\t\t\tBind \"Color\", color\n\t\t\t\t\tBind \"Vertex\", vertex\n\t\t\t\t}\n\t\t        SubShader {\n\t\t\t\t\tTags { \"Queue\"=\"Transparent\" \"IgnoreProjector\"=\"True\" \"RenderType\"=\"Transparent\" }\n\t\t\t\t\tBlend SrcAlpha OneMinusSrcAlpha\n\t\t\t\t\tCull Off Lighting Off ZWrite Off Fog { Color (0,0,0,0) }\n\t\t            Pass {\n\t\t      \t    }\n\t\t        }\n\t        }\n\t\t}";
	
	public enum GradientDirections {
		Up,
		Down,
		Right,
		Left
	}
	/// <summary>
	/// Changing this, the viewport corners or the colours shows only at the next Rebuild, which
	/// runs on a resolution change or when Alpha is set.
	/// </summary>
	public GradientDirections GradientDirection = GradientDirections.Down;
	
	public Vector2 TopLeftViewport;
	public Vector2 BottomRightViewport;
	
	public Color Color1;
	public Color Color2;
	
	private MeshRenderer _meshRenderer;
	private MeshFilter _meshFilter;
	private Mesh _mesh;
	private Material _material;
	/// <summary>
	/// Screen size seen at the last Rebuild; Update compares against it to detect a resize.
	/// </summary>
	private Vector2 _oldResolution = Vector2.zero;
	
	private float _masterAlpha = 1.0f;
	/// <summary>
	/// The alpha is baked into the vertex colours, so the setter must rebuild the mesh for a new
	/// value to show.
	/// </summary>
	public float Alpha {
		get { return _masterAlpha; }
		set {
			_masterAlpha = value;
			Rebuild();
		}
	}
	
	void Awake() {
		_meshRenderer = gameObject.AddComponent<MeshRenderer>();
		_material = new Material(ShaderText);
		_meshRenderer.sharedMaterial = _material;
		_meshFilter = gameObject.AddComponent<MeshFilter>();
		_mesh = new Mesh();
		_meshFilter.mesh = _mesh;
		Rebuild();
	}
	
	void Update() {
		if (Screen.width != _oldResolution.x || Screen.height != _oldResolution.y) {
			Rebuild();
		}
	}
	
	void Rebuild() {
		
		Vector3[] vertices = new Vector3[4];
		Color[] colors = new Color[4];
		int[] tris = new int[6];
		
		Camera lCamera = CameraUtility.GetFirstCameraFor(gameObject);
		// The z gap from camera to object is the depth given to ViewportToWorldPoint, so the
		// corners land at this object's distance.
		float lDistance = transform.position.z - lCamera.transform.position.z;
		
		// Subtracting the object's x and y turns the world corners into positions relative to the
		// object; z is left as computed.
		Vector3 lOffset = new Vector3(-transform.position.x, -transform.position.y, 0);
		Vector3 lTopLeft = lCamera.ViewportToWorldPoint(new Vector3(TopLeftViewport.x, TopLeftViewport.y, lDistance)) + lOffset;
		Vector3 lBottomRight = lCamera.ViewportToWorldPoint(new Vector3(BottomRightViewport.x, BottomRightViewport.y, lDistance)) + lOffset;
		
		// Corner order is 0 top-left, 1 top-right, 2 bottom-right, 3 bottom-left; the colour and
		// triangle tables below depend on it.
		vertices[0] = lTopLeft;
		vertices[1] = new Vector3(lBottomRight.x, lTopLeft.y, lTopLeft.z);
		vertices[2] = lBottomRight;
		vertices[3] = new Vector3(lTopLeft.x, lBottomRight.y, lBottomRight.z);
		
		Color lDrawColor1 = Color1;
		lDrawColor1.a *= _masterAlpha;
		
		Color lDrawColor2 = Color2;
		lDrawColor2.a *= _masterAlpha;
		
		// Down gives corners 0 and 1 Color1 and corners 2 and 3 Color2, a top-to-bottom fade;
		// Right gives 0 and 3 Color1, fading left to right; Up and Left are the mirrored cases.
		colors[0] = GradientDirection == GradientDirections.Down || GradientDirection == GradientDirections.Right ? lDrawColor1 : lDrawColor2;
		colors[1] = GradientDirection == GradientDirections.Down || GradientDirection == GradientDirections.Left ? lDrawColor1 : lDrawColor2;
		colors[2] = GradientDirection == GradientDirections.Up || GradientDirection == GradientDirections.Left ? lDrawColor1 : lDrawColor2;
		colors[3] = GradientDirection == GradientDirections.Up || GradientDirection == GradientDirections.Right ? lDrawColor1 : lDrawColor2;
		
		// Two triangles, (0,2,1) and (0,3,2), cover the quad; the shader sets Cull Off, so the
		// winding does not hide either side.
		tris[0] = 0;
		tris[1] = 2;
		tris[2] = 1;
		
		tris[3] = 0;
		tris[4] = 3;
		tris[5] = 2;
		
		// The mesh is cleared before the new arrays are assigned, so the new vertices are not
		// checked against the previous triangle list.
		_mesh.Clear();
		_mesh.vertices = vertices;
		_mesh.triangles = tris;
		_mesh.colors = colors;
		_meshFilter.mesh = _mesh;
		
		// Recording the size here stops Update from rebuilding again until the screen changes.
		_oldResolution = new Vector2(Screen.width, Screen.height);
	}
}
