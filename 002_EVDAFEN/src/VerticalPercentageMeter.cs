/*
 * Fills a tk2d sprite quad upward to Value, a 0 to 1 fraction, by moving its top vertices and UVs
 * and tinting from BottomColor to TopColor, rebuilding only when Value changes.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dSprite))]
public class VerticalPercentageMeter : MonoBehaviour
{
	public float Value;
	public Color BottomColor;
	public Color TopColor;

	protected tk2dSprite _sprite;
	protected MeshFilter _meshFilter;
	protected float _lastKnownValue;
	protected float _meshHeightFull;
	protected Vector2[] _originalUVs;

	protected void Awake()
	{
		Value = Mathf.Clamp(Value, 0, 1);
		// -1 differs from any clamped Value, forcing the first rebuild.
		_lastKnownValue = -1;

		_sprite = GetComponent<tk2dSprite>();
		_meshFilter = GetComponent<MeshFilter>();
	}

	protected void Start()
	{
		Mesh mesh = _meshFilter.mesh;
		if (mesh != null)
		{
			// Treats vertices 0 and 1 as the bottom edge and 2 and 3 as the top.
			_meshHeightFull = mesh.vertices[2].y - mesh.vertices[0].y;
			_originalUVs = mesh.uv;
		}
	}

	protected void Update()
	{
		if (_lastKnownValue != Value)
		{
			Rebuild();
		}
	}

	public void Rebuild()
	{
		if (_lastKnownValue != Value)
		{
			_lastKnownValue = Value;

			Mesh mesh = _meshFilter.mesh;
			Vector3[] vertices = mesh.vertices;
			Vector2[] uvs = mesh.uv;
			Color[] colors = mesh.colors;

			vertices[2].y = vertices[0].y + (_meshHeightFull * Value);
			vertices[3].y = vertices[0].y + (_meshHeightFull * Value);

			// Top UVs move with the edge, so the texture is cropped, not squashed: Value 0.25 with
			// full height 2 puts the top 0.5 up and a quarter into the texture.
			uvs[2] = Vector2.Lerp(_originalUVs[0], _originalUVs[2], Value);
			uvs[3] = Vector2.Lerp(_originalUVs[1], _originalUVs[3], Value);

			colors[0] = colors[1] = BottomColor;
			colors[2] = colors[3] = TopColor;

			mesh.vertices = vertices;
			mesh.uv = uvs;
			mesh.colors = colors;

			_meshFilter.mesh = mesh;
		}
	}
}
