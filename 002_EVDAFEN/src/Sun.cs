/*
 * Builds a rotating radial beam mesh of Arms equal wedges around CenterPoint. Each wedge's far
 * edge is found by raycasting from 999 units out back toward the centre against this object's own
 * collider, so the beams take the collider's outline. Update advances Angle by AngleSpeed, takes
 * alpha from the tweener that FadeIn and FadeOut start, and turns the renderer and collider off at
 * zero alpha. It rebuilds the mesh only when the angle, size, spread, centre or alpha changed.
 * Redraw merges every arm's vertices, alpha-scaled colours and offset triangle indices into one
 * mesh.
 */
using UnityEngine;
using System.Collections.Generic;

//creates a radial light beam shape
public class Sun : MonoBehaviour
{
	public int Arms = 12;
	public int Resolution;
	public float CenterSize = 1f;
	public Color StartColor;
	public Color EndColor;
	public Vector3 CenterPoint = Vector3.zero;	
	
	public Material SunMaterial;
	public float Angle;
	public float AngleSpeed;
	public float Spread = 8f;
	public bool VisibleAtStart = true;
	
	private float _oldAngle;
	private float _oldSpreadAngle;
	private float _oldCenterSize;
	private Vector3 _oldCenterPoint;
	private float _oldAlpha;
	private float _alpha;
	
	private MeshRenderer _meshRenderer;
	private MeshFilter _meshFilter;
	private Mesh _mesh;
	
	/// <summary>
	/// One wedge: vertex 0 is the centre, vertices 1 and 2 are the inner edge at CenterSize along
	/// the right and left angles, and the rest are rim points from the raycasts.
	/// </summary>
	private class Arm
	{
		public Collider RayCollider;
		public int Resolution;
		public Vector3 CenterPoint;
		public float LeftAngle;
		public float RightAngle;
		
		public Color StartColor;
		public Color EndColor;		
		
		public float CenterSize;
		public float SpreadAngle;
		
		private Vector3[] _vertices = new Vector3[5];
		private int[] _triangles = new int[9];
		private Color[] _colors = new Color[5];
		
		private int _oldResolution = -9999;
		private int _trueResolution = 2;
		
		public List<Vector3> Vertices { get { return new List<Vector3>(_vertices); } }
		public List<int> Triangles { get {return new List<int>(_triangles);} }
		public List<Color> Colors { get {return new List<Color>(_colors);} }
		
		public void Create(Transform transform)
		{
			if(_oldResolution != Resolution)
			{
				// At least 2 rim samples: Resolution 3 gives 5 rim points, 8 vertices and 18
				// triangle indices.
				_trueResolution = Mathf.Max(2, 2 + Resolution);
				_vertices = new Vector3[_trueResolution + 3];
				_triangles = new int[3 + _trueResolution * 3];
				_colors = new Color[_trueResolution + 3];
			}
			
			Vector3 rightDirection = (Quaternion.AngleAxis(RightAngle, transform.forward) * transform.right).normalized;
			Vector3 leftDirection = (Quaternion.AngleAxis(LeftAngle, transform.forward) * transform.right).normalized;
			
			//raycast arms
			float RightSpreadAngle = RightAngle + SpreadAngle;
			// With 12 arms each wedge is 30°, from left 15° to right -15°; a Spread of 8 makes the
			// rim run from 7° to -7°, so the step is negative and the rim is 14° wide.
			float LeftSpreadAngle = LeftAngle - SpreadAngle;
			float angleStep = (RightSpreadAngle - LeftSpreadAngle) / (float)(_trueResolution - 1);	
			
			_vertices[0] = CenterPoint;
			_vertices[1] = CenterPoint + rightDirection * CenterSize;
			_vertices[2] = CenterPoint + leftDirection * CenterSize;
			
			RaycastHit hit = new RaycastHit();
			for(int i = 3; i < _vertices.Length; ++i)
			{
				_vertices[i] = CenterPoint;
				int iterationIndex = i - 3;
			
				float RayTargetMagnitude = 999f;
				
				var currentAngle = LeftSpreadAngle + angleStep * iterationIndex;
			
				var direction = (Quaternion.AngleAxis(currentAngle, transform.forward) * transform.right).normalized;			
				
				var raytarget = _vertices[0] + direction * RayTargetMagnitude;	
					
				// The ray starts far out and points back to the centre, so it hits the collider's
				// outer surface; on a miss the vertex stays at the centre.
				var ray = new Ray(raytarget, -direction);
					
				if(RayCollider.Raycast(ray, out hit, RayTargetMagnitude))
				{
					_vertices[i] = hit.point;
				}
			}
			
			// The three inner vertices use StartColor and every rim vertex uses EndColor, giving
			// an outward gradient.
			_colors[0] = StartColor;
			_colors[1] = StartColor;
			_colors[2] = StartColor;
			for(int i = 3; i < _colors.Length; ++i)
			{
				_colors[i] = EndColor;
			}
			
			//center
			_triangles[0] = 0;
			_triangles[1] = 2;
			_triangles[2] = 1;
			// Each triangle fans from inner vertex 2 across neighbouring rim points. With 2 rim
			// points the indices are (0,2,1), (2,4,3) and finally (1,2,4).
			for(int i = 1; i < _trueResolution; ++i)
			{					
				_triangles[i * 3] = 2;
				_triangles[i * 3 + 2] = (i - 1) + 3;
				_triangles[i * 3 + 1] = (i - 1) + 4;
			}
			//right
			_triangles[_triangles.Length - 3] = 1;
			_triangles[_triangles.Length - 2] = 2;
			_triangles[_triangles.Length - 1] = _vertices.Length - 1;	
		}
	}
	
	private List<Arm> _arms = new List<Arm>();
	
	void Start()
	{
		// These snapshots mean the first Update doesn't redraw unless a value has already changed.
		_oldAlpha = _alpha = 1f;
		_oldAngle = Angle;
		_oldSpreadAngle = Spread;
		_oldCenterSize = CenterSize;
		_oldCenterPoint = CenterPoint;
		
		_mesh = new Mesh();
		_mesh.MarkDynamic();
		_meshRenderer = gameObject.AddComponent<MeshRenderer>();
		_meshRenderer.sharedMaterial = SunMaterial;
		_meshFilter = gameObject.AddComponent<MeshFilter>();	
		
		for(int i = 0; i < Arms; ++i)
		{
			_arms.Add(new Arm());
		}		
		
		Redraw();	
		
		// The mesh is still built, then the alpha is zeroed and the renderer and collider are
		// turned off; Update keeps them off until the alpha rises above 0.
		if(VisibleAtStart == false)
		{
			_alpha = _oldAlpha = 0f;
			_meshRenderer.enabled = false;
			this.collider.enabled = false;
		}
	}

	void Update()
	{
		if(AngleSpeed != 0f)
		{
			Angle += AngleSpeed * Time.deltaTime;
		}
		
		if(_alphaTweener.IsRunning)
		{
			_alphaTweener.Update();
			_alpha = _alphaTweener.Value;
		}

		if(_alpha > 0f)
		{
			_meshRenderer.enabled = true;
			this.collider.enabled = true;
			
			// Changes to Arms, Resolution or the colours aren't checked here, so they appear only
			// with the next change to a checked value.
			if(Angle != _oldAngle || CenterSize != _oldCenterSize || Spread != _oldSpreadAngle 
				|| CenterPoint != _oldCenterPoint || _alpha != _oldAlpha)
			{
				Redraw();
				_oldAlpha = _alpha;
				_oldAngle = Angle;
				_oldCenterSize = CenterSize;
				_oldSpreadAngle = Spread;
				_oldCenterPoint = CenterPoint;
			}
		}
		else
		{
			_meshRenderer.enabled = false;
			this.collider.enabled = false;
		}
	}
	
	private EVDAFEN.ScalarTweener _alphaTweener = new EVDAFEN.ScalarTweener();
	
	public void FadeOut(float pTime)
	{
		// Stopping first means a running fade is replaced; a time of zero or less sets the alpha
		// at once.
		_alphaTweener.Stop();
		if(pTime > 0f)
		{
			_alphaTweener.Start(_alpha, 0f, pTime);
		}
		else
		{
			_alpha = 0f;
		}
	}
	
	public void FadeIn(float pTime)
	{
		_alphaTweener.Stop();
		if(pTime > 0f)
		{
			_alphaTweener.Start(_alpha, 1f, pTime);
		}
		else
		{
			_alpha = 1f;
		}
	}
	
	private void Redraw()
	{	
		List<Vector3> vertices = new List<Vector3>();
		List<Vector2> uv = new List<Vector2>();
		List<int> triangles = new List<int>();
		List<Color> colors = new List<Color>();
		
		int indexOffset = 0;
		int armIndex = 0;
		
		float armSpacing = 360f / (float)Arms;
		
		foreach(Arm arm in _arms)
		{
			// Arm i is centred at i times the spacing plus Angle and spans half the spacing on
			// each side.
			arm.LeftAngle = armSpacing * armIndex + armSpacing / 2f + Angle;
			arm.RightAngle = armSpacing * armIndex - armSpacing / 2f + Angle;
			arm.Resolution = Resolution;
			arm.RayCollider = this.collider;
			// Arms are computed in world space for the raycasts; the vertices are turned back into
			// local space below.
			arm.CenterPoint = this.transform.TransformPoint(CenterPoint);
			arm.CenterSize = CenterSize;
			arm.SpreadAngle = Spread;
			arm.StartColor = StartColor;
			arm.EndColor = EndColor;
			arm.Create(transform);
			
			foreach(Vector3 vertex in arm.Vertices)
			{
				vertices.Add(transform.InverseTransformPoint(vertex));
				uv.Add(Vector2.zero);
			}
			
			foreach(Color color in arm.Colors)
			{
				// Alpha is applied per vertex colour, so fading leaves the material untouched.
				colors.Add(new Color(color.r, color.g, color.b, color.a * _alpha));
			}
			
			foreach(int triangle in arm.Triangles)
			{
				triangles.Add(triangle + indexOffset);
			}
			
			// Shifts the next arm's indices: with 5 vertices per arm, arm 2 starts at index 10.
			indexOffset += arm.Vertices.Count;
			
			armIndex++;
		}
		
		//finalize mesh
		_mesh.Clear();
		_mesh.vertices = vertices.ToArray();
		_mesh.uv = uv.ToArray();
		_mesh.triangles = triangles.ToArray();
		_mesh.colors = colors.ToArray();
		_meshFilter.sharedMesh = _mesh;
	}
}
