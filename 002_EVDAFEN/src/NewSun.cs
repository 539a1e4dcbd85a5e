using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Creates a circle mesh fan with rays on it. Animated.
/// </summary>
[ExecuteInEditMode]
public class NewSun : MonoBehaviour
{
	/// <summary>
	/// Type of rendering to apply.
	/// </summary>
	public enum RenderTypes
	{
		None=0, Blend=1, Additive=2, Multiply=3
	}

	/// <summary>
	/// Master alpha value of the sun. This can vary between 0-1. The culling goes off when this is 0.
	/// </summary>
	public float MasterAlpha=1;

	/// <summary>
	/// Determines which type of rendering we use. It's best to keep it at Blend. Additive and Multiply modes need
	/// special shaders for it.
	/// </summary>
	public RenderTypes RenderType=RenderTypes.Blend;

	/// <summary>
	/// The size of the center circle.
	/// </summary>
	public float CenterSize=1.0f;

	/// <summary>
	/// Total size of the sun entity, i.e. how long are the outermost rays.
	/// </summary>
	public float TotalSize=5;

	/// <summary>
	/// Size of the surroundings that are around the center point. Normal units.
	/// </summary>
	public Vector2 Size=new Vector2(10,0);

	/// <summary>
	/// Resolution of the center circle. It really only fills out the center circle so it won't make a difference in performance.
	/// </summary>
	public int CenterResolution=20;

	/// <summary>
	/// Center position to use.
	/// </summary>
	public Vector3 CenterPosition=Vector3.zero;

	/// <summary>
	/// Color of the center portion to use.
	/// </summary>
	public Color CenterColor=Color.white;

	/// <summary>
	/// Angle to use to compensate.
	/// </summary>
	public float Angle=0;

	/// <summary>
	/// Rotation speed of the sun, degrees per second.
	/// </summary>
	public float RotationSpeed;
	
	/// <summary>
	/// How many rays to use.
	/// </summary>
	public int Rays=10;
	
	/// <summary>
	/// Resolution of the rays. Each ray has random bends based on this resolution. This is the performance-determinate.
	/// </summary>
	public int RayResolution=6;
	
	/// <summary>
	/// How much the rays move to towards the camera. Usually around 0.01f.
	/// </summary>
	public float RayOffset=-0.01f;
	
	/// <summary>
	/// How much each ray covers in the beginning. This is relative 0-1, where 0.5 == 50% of space between rays.
	/// </summary>
	public float RayStartCoverage=0.5f;
	
	/// <summary>
	/// How much each ray covers in the end.
	/// </summary>
	public float RayEndCoverage=0.5f;
	
	/// <summary>
	/// Color of the ray in the start.
	/// </summary>
	public Color RayStartColor=new Color(1,1,1,0.8f);
	
	/// <summary>
	/// Color of the ray in the end.
	/// </summary>
	public Color RayEndColor=new Color(1,1,1,0);

	private MeshRenderer _meshRenderer;
	private MeshFilter _meshFilter;
	private Mesh _mesh;
	private Material _material;
	private Vector3[] _vertices;
	private int[] _triangles;
	private Color[] _colors;
	private Vector2[] _uvs;
	
	private float _startAngle;
	private Ray _ray;
	private Vector2 _boundsExtents=Vector2.zero;
	private Bounds _bounds=new Bounds(Vector3.zero,Vector3.one);

	private float _masterAlpha;
	private float _fadeStartTime=-1,_fadeEndTime=-1;
	private RenderTypes _renderType;
	private float _centerSize;
	private float _totalSize;
	private Vector2 _size;
	/// <summary>
	/// Uses fullscreen and follows the camera.
	/// </summary>
	public bool Fullscreen=false;
	private bool _fullscreen;
	private Camera _myCamera;
	private float _distanceToMyCamera;
	private int _centerResolution;
	private Vector3 _centerPosition;
	private Color _centerColor;
	private float _angle;
	private int _rays;
	private int _rayResolution;
	private float _rayOffset;
	private float _rayStartCoverage;
	private float _rayEndCoverage;
	private Color _rayStartColor;
	private Color _rayEndColor;
	private int _layer;
	private float _fadeStartAlpha,_fadeEndAlpha;

	private void Start()
	{
		Redraw(true);
	}

	private void CreateMesh()
	{
		// Create references
		if (_meshRenderer==null)
		{
			_meshRenderer=GetComponent<MeshRenderer>();
			if (_meshRenderer==null)
				_meshRenderer = gameObject.AddComponent<MeshRenderer>();
		}
		if (_material==null)
		{
			_material=new Material(GetShader());
			_meshRenderer.sharedMaterial = _material;
		}
		if (_meshFilter==null)
		{
			_meshFilter=GetComponent<MeshFilter>();
			if (_meshFilter==null)
				_meshFilter = gameObject.AddComponent<MeshFilter>();
		}
		
		// Create mesh
		if (_mesh == null)
		{
			_mesh = new Mesh();
			_mesh.MarkDynamic();
		}
		else
		{		
			_mesh.Clear();
		}
	}

	/// <summary>
	/// Fades are tracked by Time.time, so they follow Time.timeScale, while the rotation step uses
	/// Time.deltaTime.
	/// </summary>
	private void Update()
	{
		// Animate
		Angle+=RotationSpeed*Time.deltaTime;
				
		// Update alpha if on fade
		if (_fadeStartTime>=0)
		{
			// Snapping to the end alpha once the end time is reached keeps the sun from stopping
			// just short of the target.
			if (Time.time>=_fadeEndTime)
			{
				_fadeStartTime=-1;
				OnUpdateSunAlpha(_fadeEndAlpha);
			}
			else if (Time.time>=_fadeStartTime)
			{
				// Linear blend between start and end alpha. For a 2 second fade from 1 to 0, after
				// 0.5 s fade is 0.25 and alpha is 0.75.
				var fade=(Time.time-_fadeStartTime)/(_fadeEndTime-_fadeStartTime);
				OnUpdateSunAlpha(fade*_fadeEndAlpha+(1-fade)*_fadeStartAlpha);
			}
			else
			{
				// A start time in the future only arises if Time.time went backwards, so the fade
				// is dropped.
				_fadeStartTime=-1;
			}
		}
		
		// Don't do if too transparent or not visible
		if (MasterAlpha<=0.05f || renderer==null || !renderer.enabled || !renderer.isVisible)
			return;

		// Clean values
		CenterSize=Mathf.Abs(CenterSize);
		// At least 3 segments are needed to form a closed polygon; the 128 cap keeps the vertex
		// arrays bounded.
		CenterResolution=Mathf.Clamp(CenterResolution,3,128);
		MasterAlpha=Mathf.Clamp01(MasterAlpha);
		Rays=Mathf.Clamp(Rays,1,64);
		// RayResolution must be at least 2, because the ray loop divides by RayResolution-1.
		RayResolution=Mathf.Clamp(RayResolution,2,64);
		RayStartCoverage=Mathf.Clamp01(RayStartCoverage);
		RayEndCoverage=Mathf.Clamp01(RayEndCoverage);

		// Check if we have to redraw
		var changed=false;
		// Only the counts (center resolution, rays, ray resolution) change the array sizes; other
		// changes just refill the existing arrays.
		var hasArraysChanged=false;

		// If fullscreen we need to check if we need to update
		if (Fullscreen && _myCamera!=null)
		{
			var distance=Vector3.Distance(transform.position,_myCamera.transform.position);
			// In fullscreen, a change of camera distance changes the screen bounds, so the mesh is
			// rebuilt.
			if (_distanceToMyCamera != distance) changed=true;
		}

		if (_centerSize!=CenterSize) { _centerSize=CenterSize; changed=true; }
		if (_totalSize!=TotalSize) { _totalSize=TotalSize; changed=true; }
		if (_size!=Size) { _size=Size; changed=true; }
		if (_fullscreen!=Fullscreen) { _fullscreen=Fullscreen; changed=true; }
		if (_centerResolution!=CenterResolution) { _centerResolution=CenterResolution; changed=true; hasArraysChanged=true; }
		if (_centerPosition!=CenterPosition) { _centerPosition=CenterPosition; changed=true; }
		if (_centerColor!=CenterColor) { _centerColor=CenterColor; changed=true; }
		if (_layer!=gameObject.layer) { _layer=gameObject.layer; changed=true; }
		if (_angle!=Angle) { _angle=Angle; changed=true; }
		if (_rays!=Rays) { _rays=Rays; changed=true; hasArraysChanged=true; }
		if (_rayResolution!=RayResolution) { _rayResolution=RayResolution; changed=true; hasArraysChanged=true; }
		if (_rayStartCoverage!=RayStartCoverage) { _rayStartCoverage=RayStartCoverage; changed=true; }
		if (_rayEndCoverage!=RayEndCoverage) { _rayEndCoverage=RayEndCoverage; changed=true; }
		if (_rayStartColor!=RayStartColor) { _rayStartColor=RayStartColor; changed=true; }
		if (_rayEndColor!=RayEndColor) { _rayEndColor=RayEndColor; changed=true; }
		if (_rayOffset!=RayOffset) { _rayOffset=RayOffset; changed=true; }
		if (changed) Redraw(hasArraysChanged);
	}

	/// <summary>
	/// Redraws the rays and the rest.
	/// </summary>
	public void Redraw(bool hasArraysChanged)
	{	
		// Refresh mesh
		CreateMesh();
		
		// Alloc arrays
		if (_vertices==null || hasArraysChanged) _vertices = new Vector3[GetNumberOfVertices()];
		if (_triangles==null || hasArraysChanged) _triangles = new int[GetNumberOfTriangles()];
		// Colors and UVs are sized from the vertex array, so the vertex array has to be allocated
		// first.
		if (_colors==null || hasArraysChanged) _colors = new Color[_vertices.Length];
		if (_uvs==null || hasArraysChanged) _uvs = new Vector2[_vertices.Length];		


		int count=0;
		int position=0;
		
		// Angular step of one center segment in radians. With 20 segments this is 18 degrees,
		// about 0.314 rad.
		var step=360.0f / CenterResolution * Mathf.Deg2Rad;
		
		// Vertex 0 is the hub of the fan, and every center triangle shares it.
		_vertices[0]=GetPoint(0,0);
		_colors[0]=CenterColor;
		for(int i=0; i<CenterResolution; i++)
		{
			_vertices[i+1]=GetPoint(step*i,CenterSize);
			_colors[i+1]=CenterColor;
			// The last segment wraps back to vertex 1 to close the circle.
			if (i<CenterResolution-1)
				AddTriangles(i*3,0,i+2,i+1);
			else
				AddTriangle(i*3,0,1,i+1);
		}

		// Handle fullscreen
		if (Fullscreen)
		{
			SetupFullscreen();
		}
		// Non fullscreen bounds
		else
		{
			_boundsExtents=new Vector2(Size.x/2,Size.y/2);
		}
		
		// Rays
		count=CenterResolution+1;
		// Ray data starts right after the center data: CenterResolution+1 vertices and
		// CenterResolution*3 triangle indices.
		position =CenterResolution*3;
		var rayStep=360.0f / Rays * Mathf.Deg2Rad;
		// Coverage is a fraction of the gap between rays. With 10 rays the step is 36 degrees, so
		// 0.5 coverage gives an 18 degree wide ray base.
		var rayStartCoverage=rayStep*RayStartCoverage;
		var rayEndCoverage=rayStep*RayEndCoverage;
		
		for(int s=0; s<Rays; s++)
		{
			var startCount=count;
			for(int i=0; i<RayResolution; i++)
			{
				// Spreads RayResolution points evenly across the coverage, centred on the ray's
				// angle.
				var startStep=rayStep*s - rayStartCoverage/2f + rayStartCoverage*i/(RayResolution-1);
				var endStep=rayStep*s - rayEndCoverage/2f + rayEndCoverage*i/(RayResolution-1);
				
				_vertices[count]=GetPoint(startStep,CenterSize);
				float endD;
				_vertices[count+1]=GetPoint(endStep,TotalSize,out endD);
				
				
				_colors[count]=RayStartColor;
				// Color is interpolated by the clipped length, so a ray shortened by the bounds
				// also ends at a lower alpha.
				_colors[count+1]=Color.Lerp(RayStartColor,RayEndColor,(endD-CenterSize)/(TotalSize-CenterSize));
				
				count+=2;
			}
			
			for(int i=0; i<RayResolution-1; i++)
			{
				// Each pair of neighbouring columns (inner and outer vertex) forms a quad made of
				// two triangles.
				AddTriangles(position,startCount,startCount+2,startCount+1);
				AddTriangles(position+3,startCount+1,startCount+2,startCount+3);
				position+=6;
				startCount+=2;
			}
		}

		_mesh.vertices=_vertices;
		_mesh.triangles=_triangles;
		_mesh.colors = _colors;
		_meshFilter.mesh = _mesh;
	}

	/// <summary>
	/// Helper function for setting up fullscreen stuff.
	/// </summary>
	private void SetupFullscreen()
	{
		// Get my camera
		_myCamera=GetRenderingCamera();
		// Relies on GetRenderingCamera finding a camera; with no camera whose culling mask covers
		// this layer, this line throws.
		_distanceToMyCamera=Vector3.Distance(transform.position,_myCamera.transform.position);
		
		// Find the screen center and get the world position
		var screenCenter=_myCamera.ScreenToWorldPoint(
			new Vector3(Screen.width/2,Screen.height/2,_distanceToMyCamera)
			);

		// Get world position for the left bottom and right topcorner of the screen, calculate where corners are
		var leftBottom=_myCamera.ScreenToWorldPoint(
			new Vector3(0,0,_distanceToMyCamera)
			);
		var rightTop=_myCamera.ScreenToWorldPoint(
			new Vector3(Screen.width,Screen.height,_distanceToMyCamera)
			);
		var width=rightTop.x-leftBottom.x;
		var height=rightTop.y-leftBottom.y;

		// Modify our bounds size
		_bounds.size=new Vector3(width,height,999);
		_bounds.center=transform.TransformPoint(screenCenter);
		_boundsExtents=new Vector2(width/2,height/2);
	}

	private void AddTriangles(int position,int a,int b,int c)
	{
		_triangles[position+0]=a;
		_triangles[position+1]=b;
		_triangles[position+2]=c;
	}

	private int AddVertex(int count,Vector3 v,Color c)
	{
		_vertices[count]=v;
		_colors[count]=c;
		return count+1;
	}

	private int AddTriangle(int count,int a,int b,int c)
	{
		_triangles[count]=a;
		_triangles[count+1]=b;
		_triangles[count+2]=c;
		return count+3;
	}

	private int GetNumberOfVertices()
	{
		var n=0;
		n+=CenterResolution+1;
		n+=RayResolution*2*Rays;
		return n;
	}

	private int GetNumberOfTriangles()
	{
		var n=0;
		n+=CenterResolution;
		n+=(RayResolution-1)*2*Rays;
		return n*3;
	}

	/// <summary>
	/// realD returns the distance actually used after clipping to the bounds rectangle around
	/// CenterPosition.
	/// </summary>
	private Vector3 GetPoint(float a,float d,out float realD)
	{
		if (d==0f)
		{
			realD=d;
			return CenterPosition;
		}
		var angle=a+Angle*Mathf.Deg2Rad;
		var cos=Mathf.Cos(angle);
		var sin=Mathf.Sin(angle);
		
		// Bounds are the Size, or the screen in fullscreen
		if (_boundsExtents.x!=0 && _boundsExtents.y!=0)
		{
			// Get the lower bound by getting our offset and dividing it with sine/cos (no divide by zero)
			if (cos!=0) d=Mathf.Min(d,Mathf.Abs((_boundsExtents.x-Mathf.Sign(cos)*CenterPosition.x)/cos));
			if (sin!=0) d=Mathf.Min(d,Mathf.Abs((_boundsExtents.y-Mathf.Sign(sin)*CenterPosition.y)/sin));
		}
		realD=d;
		return new Vector3(
			CenterPosition.x + cos*d,
			sin*d + CenterPosition.y,
			0
		);
	}

	private Vector3 GetPoint(float a,float d)
	{
		return GetPoint(a,d,out d);
	}

	private string GetShader()
	{
		return
		@"Shader ""Sun shader"" {
	        Properties { 
				_Color (""Main Color"", Color) = (1,1,1,1) 
				_MainTex (""Base (RGB)"", 2D) = ""white""
			}

	        Category {
				BindChannels {
					Bind ""Color"", color
					Bind ""Vertex"", vertex
				}

		        SubShader {
					Tags { ""Queue""=""Transparent"" ""IgnoreProjector""=""True"" ""RenderType""=""Transparent"" }
					Blend SrcAlpha OneMinusSrcAlpha
					Cull Off Lighting Off ZWrite Off Fog { Color (0,0,0,0) }
			   		Color [_Color]
					
		            Pass {
						SetTexture [_MainTex] {
				            constantColor [_Color]
				            Combine primary * constant
				         }
			      	}
		        }
	        }
		}";
	}

	/// <summary>
	/// Returns the first camera whose culling mask includes this object's layer, or null if none
	/// does.
	/// </summary>
	private Camera GetRenderingCamera()
	{
		Camera c=null;
		// Find our camera
		foreach(var cam in Camera.allCameras)
		{
			var mask=1 <<  gameObject.layer;
			if ((cam.cullingMask & mask) > 0)
			{
				c=cam;
				break;
			}
		}
		return c;
	}

	private void OnUpdateSunAlpha(float pValue)
	{
		if (pValue!=MasterAlpha)
		{
			// Material
			if (_material!=null)
			{				
				// The enabled flag follows the new alpha.
				renderer.enabled=pValue>0.05f;
					_material.color=new Color(_material.color.r,_material.color.g,_material.color.b,pValue);
			}
			
			MasterAlpha=pValue;
		}
	}

	/// <summary>
	/// Starts a fadeout for the sun. This means it will transition into a zero alpha state in given time.
	/// </summary>
	/// <param name="pTime">Time in seconds the transition takes.</param>
	public void FadeOut(float pTime)
	{
		// A time of zero or less applies the alpha at once rather than starting a fade.
		if (pTime>0)
		{
			_fadeStartTime=Time.time;
			_fadeEndTime=_fadeStartTime + pTime;
			_fadeStartAlpha=MasterAlpha;
			_fadeEndAlpha=0;
		}
		else
		{
			OnUpdateSunAlpha(0);
		}
	}

	/// <summary>
	/// Starts a fade in for the sun. It also enables the sun, so you don't have to call that.
	/// </summary>
	/// <param name="pTime">Time the fade takes.</param>
	public void FadeIn(float pTime)
	{
		if (pTime>0)
		{
			_fadeStartTime=Time.time;
			_fadeEndTime=_fadeStartTime + pTime;
			_fadeStartAlpha=MasterAlpha;
			_fadeEndAlpha=1;
		}
		else
		{
			OnUpdateSunAlpha(1f);
		}
	}
}
