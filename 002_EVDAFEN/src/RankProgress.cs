/*
 * Drives an experience bar whose progress is one float: the integer part is the level and the
 * fraction is the fill within that level. SetProgressFromPoints sets the starting value and builds
 * the notches. AnimateTo records a target and a duration, and Update then moves from the From
 * state to the To state along ProgressCurve. Each frame it scales the bar sprite, updates the
 * level texts and plays a tick sound that rises in pitch. At the end it plays level-up or
 * completion effects, copies To into From and rebuilds the notches. An overlay mesh copied from
 * the bar follows its scale and fades and scrolls through the shared BarOverlayMaterial, which is
 * reset on disable and quit. Star particles are pulled toward the bar's end.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankProgress : MonoBehaviour
{
	/// <summary>
	/// Index into the two-element arrays: From holds the settled or starting state, To holds the
	/// animation target.
	/// </summary>
	private const int From = 0;
	private const int To = 1;
	
	public Transform Bar;
	public tk2dSprite ProgressSprite;
	public tk2dTextMesh LevelNameText;
	public tk2dTextMesh LevelNumberText;
	public ParticleSystem LevelUpParticles;
	public Transform NotchPrefab;	
	public Material BarOverlayMaterial;
	public AudioClip LevelUpSoundEffect;
	public AudioClip TickupSoundEffect;
	public AudioClip CompleteSoundEffect;
	public AnimationCurve ProgressCurve;
	public ParticleSystem NotchParticles;
	
	protected float _animationStart = 0f;
	protected int[] _playerLevel = new int[2];
	protected int[] _playerRank = new int[2];
	/// <summary>
	/// Level plus fraction: 3.25 means a quarter of the way through level 3.
	/// </summary>
	protected float[] _progress = new float[2];
	/// <summary>
	/// A negative value means no animation is running; zero makes the next Update jump straight to
	/// the target.
	/// </summary>
	protected float _animationDuration = -1.0f;
	protected RankDatabase _rankDatabase;
	protected List<Transform> _notches;
	
	private GameObject _meterOverlay;
	private float _wantedOverlayAlpha;
	private float _meterWidth;
	
	public ParticleSystem StarParticles;
	/// <summary>
	/// Holds each star particle's first-seen position and the bar-end target at that moment, keyed
	/// by the particle value.
	/// </summary>
	private Dictionary<ParticleSystem.Particle, Vector3[]> _particleSpawnpoints;
	
	/// <summary>
	/// Starts at 1 so the first animated frame plays a tick at once.
	/// </summary>
	protected float _timeSinceTickupSound = 1f;
	
	void Awake()
	{
		// The width is twice the sprite's local offset: a sprite at local x -4 gives a width of 8.
		_meterWidth = -ProgressSprite.transform.localPosition.x * 2f;
	}
	
	public void SetProgressFromPoints(int pStuntPoints, int pLevel, int pRank, RankDatabase pRankDatabase)
	{
		_rankDatabase = pRankDatabase;
		_playerLevel[From] = pLevel;
		_progress[From] = GetProgressFromPoints(pStuntPoints, pLevel, pRank, pRankDatabase);
		
		SetProgress(_progress[From]);
		BarOverlayMaterial.color = new Color(1f, 1f, 1f, 0f);
		_wantedOverlayAlpha = 0f;
		
		CreateNotches();
	}
		
	/// <summary>
	/// Treats the XP thresholds as cumulative totals. With level 1, thresholds of 10 to leave level
	/// 0 and 30 to leave level 1, and 20 points: (20-10)/(30-10) = 0.5, so the result is 1.5. A
	/// negative level returns pLevel with no fraction.
	/// </summary>
	public float GetProgressFromPoints(int pStuntPoints, int pLevel, int pRank, RankDatabase pRankDatabase)
	{
		float progress = 0f;
		if(pLevel >= 0)
 		{
 			int previousXp	 = 0;
 			if (pLevel > 0)
 			{
 				previousXp = pRankDatabase.GetXpToLevelUpFromLevel(pLevel-1);
 			}
 			var nextXp = pRankDatabase.GetXpToLevelUpFromLevel(pLevel);
 			progress = (float)(pStuntPoints - previousXp)/(float)(nextXp - previousXp);
 		}
		return progress + pLevel;
	}
	
	/// <summary>
	/// From is left unchanged, so the animation starts from the last settled value; the star
	/// particles restart with an empty spawn-point record.
	/// </summary>
	public void AnimateTo(int pStuntPoints, int pLevel, int pRank, float pDuration, RankDatabase pRankDatabase)
	{
		_animationStart = Time.time;
		_animationDuration = pDuration;
		_rankDatabase = pRankDatabase;
		
		_playerLevel[To] = pLevel;
		_playerRank[To] = pRank;
		_progress[To] = GetProgressFromPoints(pStuntPoints, pLevel, pRank, pRankDatabase);
		
		StarParticles.Play(true);
		_particleSpawnpoints = new Dictionary<ParticleSystem.Particle, Vector3[]>();
	}
	
	void Update()
	{
		// Reset every frame; only SetProgress, through UpdateOverlay, raises it back to 1, so the
		// overlay fades out whenever the bar isn't being set.
		_wantedOverlayAlpha = 0f;
		if(_animationDuration >= 0f)
		{
			float animationPercent = 1.0f;
			// A duration of exactly zero skips the curve and finishes in this frame.
			if(_animationDuration > 0f)
			{
				animationPercent = Mathf.Clamp(
				(Time.time - _animationStart) / _animationDuration, 
				0f, 1f);
			
				animationPercent = ProgressCurve.Evaluate(animationPercent);
			}		
			
			if(TickupSoundEffect != null && animationPercent < 1f)
			{
				_timeSinceTickupSound += Time.deltaTime;
				// Ticks at most every 0.05 s, stopping the previous tick first; the pitch goes
				// from 0.8 toward 1.6, so halfway gives 1.2.
				if(_timeSinceTickupSound >= 0.05f)
				{
					_timeSinceTickupSound = 0f;
					EVDAFEN.Audio.Stop("tickup");
					var audioUnit = EVDAFEN.Audio.Play("tickup", TickupSoundEffect);
					if(audioUnit != null)
					{
						audioUnit.Pitch = 0.8f + animationPercent * 0.8f;					
					}
				}
			}
			
			// From 1.5 to 3.2 at 0.5 gives 2.35.
			float animatedProgress = _progress[From] + (_progress[To] - _progress[From]) * animationPercent;
			// Rounds down: from level 1 to level 3 at 0.6 gives 1 + floor(1.2) = 2.
			int animatedLevel = _playerLevel[From] + Mathf.FloorToInt((_playerLevel[To] - _playerLevel[From]) * animationPercent);
			
			SetProgress(animatedProgress);
			SetText(animatedLevel, _rankDatabase);
			
			// This block runs once, because setting _animationDuration to -1 stops further
			// animated frames.
			if(animationPercent == 1f)
			{
				// Level-up effects play when the level or the rank rose; otherwise a completion
				// sound plays and notch particles burst at the bar end.
				if(_playerLevel[To] > _playerLevel[From] ||
				   _playerRank[To] > _playerRank[From])
				{
					if(LevelNameText != null) { EVDAFEN.TweenCompat.PunchScale(LevelNameText.transform, Vector3.one * 0.4f, 0.8f); }
					if(LevelNumberText != null) { EVDAFEN.TweenCompat.PunchScale(LevelNumberText.transform, Vector3.one * 0.4f, 0.8f); }
					EVDAFEN.Audio.Play("levelup", LevelUpSoundEffect);
					if(LevelUpParticles != null) { LevelUpParticles.Play(); }
				}
				else
				{
					EVDAFEN.Audio.Play(CompleteSoundEffect);
					ParticleBurstManager.Instance.Burst(NotchParticles, GetParticleTarget() + new Vector3(0f, 0f, -1f));
				}
				_animationDuration = -1.0f;
				// Copying To into From makes the next AnimateTo start here and makes the notches
				// match the new level.
				_playerLevel[From] = _playerLevel[To];
				_playerRank[From] = _playerRank[To];
				_progress[From] = _progress[To];
				CreateNotches();
				NotchHitAnim();
			}
		}
		AnimateOverlay();
		AnimateStarParticles();
	}
	
	private void SetText(int pLevel, RankDatabase pRankDatabase)
	{
		EVDAFEN.LanguageManager lang = EVDAFEN.LanguageManager.Instance;
		if(LevelNameText != null) 
		{ 
			string newText = lang.GetText(pRankDatabase.GetLevelRankStringId(pLevel)).ToUpper();
			// The name is committed only when it changed; the number is always recommitted.
			if(LevelNameText.text != newText)
			{
				LevelNameText.text = newText; 
				LevelNameText.Commit();
			}
		}
		if(LevelNumberText != null)
		{
			// The level is shown one-based: level 0 displays "1".
			LevelNumberText.text = (pLevel + 1).ToString();	
			LevelNumberText.Commit();
		}
	}
	
	public void SetProgress(float pPercent)
	{
		var scale = ProgressSprite.transform.localScale;
		// Only the fraction is drawn: 2.75 fills 0.75, and a whole value such as 3.0 shows an
		// empty bar.
		scale.x = pPercent % 1f;
		ProgressSprite.transform.localScale = scale;
		UpdateOverlay(scale);
	}
	
	public void SetTextFromLevel(int pLevel, RankDatabase pRankDatabase)
	{
		_playerLevel[From] = pLevel;
		// The rank is reset to 0, so a later AnimateTo with any higher rank counts as a level-up
		// when it finishes.
		_playerRank[From] = 0;
		SetText(pLevel, pRankDatabase);
	}
	
	/// <summary>
	/// Places one notch per XP point inside the current level, leaving out both ends: a level
	/// needing 4 XP gets 3 notches, at 1/4, 2/4 and 3/4 of the width. Old notches are destroyed
	/// first. Needs _rankDatabase to be set.
	/// </summary>
	private void CreateNotches()
	{
		int level = _playerLevel[From];
		int levelUpXp = _rankDatabase.GetXpToLevelUpFromLevel(level);
		if(level != 0)
		{
			levelUpXp -= _rankDatabase.GetXpToLevelUpFromLevel(level - 1);
		}
		
		if(_notches != null)
		{
			foreach(Transform notch in _notches)
			{
				Destroy(notch.gameObject);
			}
		}
		_notches = new List<Transform>();
		for(int i = 1; i < levelUpXp; ++i)
		{
			Transform notch = (Transform)Instantiate(NotchPrefab);
			notch.parent = Bar.transform;
			float posX = (_meterWidth / (float)levelUpXp) * (float)i;
			notch.localPosition = ProgressSprite.transform.localPosition 
				+ Vector3.right * posX 
				+ new Vector3(-0.05f, 0f, -0.5f);
			_notches.Add(notch);
		}
	}
	
	private void NotchHitAnim()
	{
		EVDAFEN.TweenCompat.PunchPosition(this.transform, Vector3.right * 1f, 0.8f);
	}
	
	private void UpdateOverlay(Vector3 pScale)
	{
		// Built on the first SetProgress from the bar's own vertices and triangles; the vertex
		// alpha is 1 where u is 0 and 0 where u is 1, so the overlay fades along the bar.
		if(_meterOverlay == null)
		{
			_meterOverlay = new GameObject("MeterOverlay");
			_meterOverlay.transform.parent = Bar;
			_meterOverlay.transform.position = ProgressSprite.transform.position + new Vector3(0f, 0f, -0.3f);
			_meterOverlay.layer = ProgressSprite.gameObject.layer;
			_meterOverlay.AddComponent<MeshRenderer>();
			_meterOverlay.renderer.sharedMaterial = BarOverlayMaterial;
			MeshFilter meshFilter = _meterOverlay.AddComponent<MeshFilter>();
			Mesh mesh = new Mesh();
			mesh.vertices = ProgressSprite.GetComponent<MeshFilter>().sharedMesh.vertices;
			mesh.triangles = ProgressSprite.GetComponent<MeshFilter>().sharedMesh.triangles;
			mesh.uv = new Vector2[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) };
			mesh.colors = new Color[] { new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 0f) };
			meshFilter.sharedMesh = mesh;
		}
		
		_meterOverlay.transform.localScale = pScale;
		const float baseScrollspeed = 0.6f;
		// Tiling is 6 times the fill, so a fill of 0.5 gives 3 repeats and the texture density
		// stays constant as the overlay stretches.
		BarOverlayMaterial.mainTextureScale = new Vector2(pScale.x * (baseScrollspeed * 10f), baseScrollspeed);
		_wantedOverlayAlpha = 1f;
	}
	
	private void AnimateOverlay()
	{
		if(ProgressSprite == null || ProgressSprite.renderer.isVisible == false)
		{
			return;
		}
		
		// The alpha approaches its target at a rate of 5 per second, and the texture scrolls left
		// by 2 units per second.
		BarOverlayMaterial.color = Color.Lerp(BarOverlayMaterial.color, new Color(1f, 1f, 1f, _wantedOverlayAlpha), Time.deltaTime * 5f);
		BarOverlayMaterial.mainTextureOffset = BarOverlayMaterial.mainTextureOffset - new Vector2(Time.deltaTime * 2f, 0f);
	}
	
	private void AnimateStarParticles()
	{
		if(ProgressSprite == null || ProgressSprite.renderer.isVisible == false || StarParticles == null)
		{
			return;
		}
		
		if(!StarParticles.isPlaying)
		{
			return;
		}
		
		// normLifetime runs from about 0.33 at birth to 1 at death; divided by 10, this moves each
		// particle only 3% to 10% of the way toward the bar end.
		ParticleSystem.Particle[] particles = new ParticleSystem.Particle[StarParticles.particleCount];
		StarParticles.GetParticles(particles);
		for(int i = 0; i < particles.Length; ++i)
		{
			if(_particleSpawnpoints.ContainsKey(particles[i]) == false)
			{
				_particleSpawnpoints.Add(particles[i], new Vector3[] {particles[i].position, GetParticleTarget()});
			}
			
			float normLifetime = 1f - particles[i].lifetime / (particles[i].startLifetime * 1.5f);
			particles[i].position = Vector3.Lerp(_particleSpawnpoints[particles[i]][0], _particleSpawnpoints[particles[i]][1], normLifetime / 10f);			
		}
		
		StarParticles.SetParticles(particles, particles.Length);
	}
	
	private Vector3 GetParticleTarget()
	{		
		// The bar's end is the sprite position plus the width times the fill.
		return ProgressSprite.transform.position + Vector3.right * (_meterWidth * ProgressSprite.transform.localScale.x);
	}
	
	void OnDisable()
	{
		ResetOverlay();
	}
	
	void OnApplicationQuit()
	{
		ResetOverlay();
	}
	
	/// <summary>
	/// BarOverlayMaterial is modified directly, so its offset, tiling and colour are put back to
	/// defaults here.
	/// </summary>
	private void ResetOverlay()
	{
		BarOverlayMaterial.mainTextureOffset = Vector2.zero;
		BarOverlayMaterial.mainTextureScale = Vector2.one;
		BarOverlayMaterial.color = Color.white;
	}
}
