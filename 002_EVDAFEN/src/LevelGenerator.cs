using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Responsible for procedurally generating the level as the player jumps/falls
/// throughout it
/// </summary>
public class LevelGenerator : MonoBehaviour, EVDAFEN.IFloorProvider
{
	/// <summary>
	/// The context of the game level we're running in, 
	/// used to query information about the tower layout 
	/// and state
	/// </summary>
	public GameContext GameContext;
	
	/// <summary>
	/// The database that describes the various collectibles we 
	/// can generate, and how we can generate them
	/// </summary>
	public CollectibleDatabase CollectibleDatabase;
	
	/// <summary>
	/// The database descriving availble tower upgrades (i.e. when the tower
	/// changes appearance between level ranges)
	/// </summary>
	public TowerUpgradeDatabase TowerUpgradeDatabase;
	
	/// <summary>
	/// The set of static pieces of the tower (shared between all skins)
	/// </summary>
	public EVDAFEN.TowerPieceStaticAssets StaticAssets;
	
	/// <summary>
	/// Collection of statically referenced skins (i.e. direct references)
	/// </summary>
	public StaticTowerSkinCollection StaticSkinsCollection;
	
	/// <summary>
	/// A list of skin IDs (to be loaded from resources) to pre-load prior
	/// to level start
	/// </summary>
	public string[] PreloadTowerSkins;
	
	/// <summary>
	/// Passed to the tower layout when querying the description of the
	/// next generated floor
	/// 
	/// This is reset when the level restarts
	/// </summary>
	public bool FullWidthFloorEvery25th;
	
	/// <summary>
	/// Fires when a floor is generated and added to the game (but prior to background generation)
	/// </summary>
	public event System.Action<Floor> FloorCreated;
	
	/// <summary>
	/// Fires after a floor has been recycled and is no longer part of the level
	/// </summary>
	public event System.Action<Floor> FloorDeleted;
	
	/// <summary>
	/// Fires after all quueued floors and background have been generated and recycled
	/// </summary>
	public event System.Action AllFloorsReady;
	
	/// <summary>
	/// Cache for generators, to prevent constant disk loading of resources
	/// </summary>
	protected EVDAFEN.TowerPieceGeneratorCache _pieceGeneratorCache;
	
	/// <summary>
	/// Skin manifest loader
	/// </summary>
	protected EVDAFEN.TowerSkinLoader _towerSkinLoader;
	
	/// <summary>
	/// Special floor style generators
	/// </summary>
	protected Dictionary<FloorSkin, EVDAFEN.IFloorGenerator> _specialFloorGenerators = new Dictionary<FloorSkin, EVDAFEN.IFloorGenerator>();
	
	/// <summary>
	/// Container GameObject for the floors
	/// </summary>
	protected GameObject _floorContainer;
	
	/// <summary>
	/// Container GameObject for the background
	/// </summary>
	protected GameObject _backgroundContainer;
	
	/// <summary>
	/// The lower bound (i.e. in the player falling direction)
	/// of the level
	/// </summary>
	protected float _lowBound = float.MinValue;
	
	/// <summary>
	/// The upper bound (i.e. in the player's jumping direction) of the level
	/// that we need to generate to
	/// </summary>
	protected float _highBound;
	
	/// <summary>
	/// Next height we'll generate a floor at
	/// </summary>
	protected float _nextFloorHeight;
	
	/// <summary>
	/// Next background height
	/// </summary>
	protected float _nextBackgroundHeight = -20.0f;
	
	/// <summary>
	/// Collection of floors currently active
	/// </summary>
	protected LinkedList<Floor> _floors = new LinkedList<Floor>();
	
	/// <summary>
	/// Collection of background pieces currently active
	/// </summary>
	protected LinkedList<BackgroundPiece> _backgrounds = new LinkedList<BackgroundPiece>();
	
	/// <summary>
	/// Number of floors generated
	/// </summary>
	protected int _floorCounter;
	
	/// <summary>
	/// Access to all the currently active floors
	/// </summary>
	public LinkedList<Floor> Floors
	{
		get { return _floors; }
	}
	
	/// <summary>
	/// Setter and getter for upper bound - will not decrease prior value
	/// </summary>
	public float HighBound
	{
		get { return _highBound; }
		// Only raises the bound, so several callers can each push a target height and the largest
		// wins; a lower request is ignored rather than shrinking the generated range.
		set { if(value > _highBound) _highBound = value; }
	}
	
	/// <summary>
	/// Setter and getter for lower bound - will not decrease prior value
	/// nor exceed the upper bound
	/// </summary>
	public float LowBound
	{
		get { return _lowBound; }
		// Moves only upward and never past the high bound, so recycling can never run into floors
		// that are still required above the player.
		set { if(value > _lowBound && value <= _highBound) _lowBound = value; }
	}
	
	/// <summary>
	/// Whether or not we've already started generating the level
	/// </summary>
	private bool _isStarted;
	
	/// <summary>
	/// The maximum level at which we will align floors to the wall
	/// </summary>
	public int AlignFloorsToWallMaximumLevel = 100;

	/// <summary>
	/// The threshold distance for floors to be aligned to the wall
	/// </summary>
	public float AlignFloorsToWallThreshold = 1.5f;
	
	void Awake()
	{
		// Created in Awake so the cache and containers already exist when Start pre-loads skins
		// and when other components call Restart.
		_pieceGeneratorCache = new EVDAFEN.TowerPieceGeneratorCache(StaticAssets);
		_towerSkinLoader = new EVDAFEN.TowerSkinLoader();
		_towerSkinLoader.StaticSkinsCollection = StaticSkinsCollection;
		
		_floorContainer = new GameObject("Floors");
		_floorContainer.transform.parent = transform;
		
		_backgroundContainer = new GameObject("Background");
		_backgroundContainer.transform.parent = transform;
	}
	
	void Start()
	{
		// Pre-cache any referenced skins
		foreach(string skinId in PreloadTowerSkins)
		{
			_pieceGeneratorCache.Get(_towerSkinLoader.GetSkin(skinId));
		}
		
		// One pooling generator per special skin; Add throws if the same skin appears twice in the
		// static assets.
		foreach(FloorSkin skin in StaticAssets.SpecialFloorSkins)
		{
			_specialFloorGenerators.Add(skin, new EVDAFEN.PoolingFloorGenerator(StaticAssets, skin));
		}	
	}
	
	public void Restart()
	{
		_isStarted = true;
		// Recycles everything generated so far, since all floors and backgrounds lie below the sum
		// of the two next heights, before those heights are reset.
		RecycleBelowHeight(_nextFloorHeight + _nextBackgroundHeight);
		
		_highBound = 0;
		_lowBound = float.MinValue;
		_nextBackgroundHeight = -20.0f;
		_nextFloorHeight = 0.0f;
		_floorCounter = 0;
		FullWidthFloorEvery25th = false;
		
		// Overrides the -20 just assigned, so the first background tile starts two and a half
		// segments down; with a segment height of 8 that is -20.
		_nextBackgroundHeight = -StaticAssets.CommonBackgrounds.BackgroundSegmentHeight * 2.5f;
	}
	
	void Update()
	{
		if(_isStarted)
		{
			float startTime = Time.realtimeSinceStartup;
			// The time taken is measured but nothing is done with the result.
			bool hasReachedHighBound = GenerateToHeight(_highBound);
			if(Time.realtimeSinceStartup - startTime > 0.001)
			{
			}
			
			// Recycling and AllFloorsReady wait until both floors and background have reached the
			// high bound, so listeners never see a partially built range.
			if(hasReachedHighBound)
			{
				RecycleBelowHeight(_lowBound);
				
				if(AllFloorsReady != null)
				{
					AllFloorsReady();
				}
			}
		}
	}
	
	/// <summary>
	/// Generates the level until the provided height
	/// </summary>
	/// <param name='pHeight'>
	/// Height to generate to.
	/// </param>
	/// <returns>
	/// Whether or not the processing of generation is complete and we've
	/// reached the provided height
	/// </returns>
	protected bool GenerateToHeight(float pHeight)
	{
		if(GameContext == null || GameContext.TowerLayout == null)
		{
			return false;
		}
		
		// The loop ends either on reaching the height or on a failed floor; a failure leaves
		// _nextFloorHeight where it was, so the next Update tries the same height again.
		while(_nextFloorHeight <= pHeight)
		{
			float lastFloorHeight = _nextFloorHeight;

			if(!GenerateFloor())
			{
				break;	
			}
			
			// Guards against a layout whose next floor height does not advance, which would
			// otherwise loop forever within a single frame.
			if(_nextFloorHeight == lastFloorHeight)
			{
				Debug.LogWarning("Sanity check failed - GenerateFloor indicated success, but nothing changed");
				break;
			}
		}
		
		while(_nextBackgroundHeight <= pHeight)
		{
			float lastBackgroundHeight = _nextBackgroundHeight;
			
			if(!GenerateBackground())
			{
				break;	
			}
			
			if(_nextBackgroundHeight == lastBackgroundHeight)
			{
				Debug.LogWarning("Sanity check failed - GenerateBackground indicated success, but nothing changed");
				break;
			}
		}
		
		// Strictly greater, matching the <= loop conditions, so a height equal to the target still
		// counts as not yet generated.
		return _nextFloorHeight > pHeight && _nextBackgroundHeight > pHeight;
	}
	
	/// <summary>
	/// Recycles any floors below the specified height
	/// </summary>
	/// <param name='pHeight'>
	/// P height.
	/// </param>
	protected void RecycleBelowHeight(float pHeight)
	{
		// Assumes both lists are in ascending height order, which holds because pieces are only
		// appended going upward; removal stops at the first piece that is high enough.
		while(_floors.Count > 0 && _floors.First.Value.Height < pHeight)
		{
			// Release floor back into pool
			Floor f = _floors.First.Value;
			f.Generator.RecycleFloor(f);
			
			// Remove from linked list
			_floors.RemoveFirst();
			
			if(FloorDeleted != null)
			{
				FloorDeleted(f);
			}
		}
		
		while(_backgrounds.Count > 0 && _backgrounds.First.Value.transform.localPosition.y < pHeight)
		{
			BackgroundPiece background = _backgrounds.First.Value;
			// Looks up the generator by the tile's own height, because the skin can change between
			// height ranges and the tile must go back to the pool it came from.
			EVDAFEN.TowerPieceGenerator pieceGenerator = GetPieceGeneratorForHeight(background.transform.localPosition.y);
			if(pieceGenerator != null)
			{
				pieceGenerator.RecycleBackground(background);
			}
			else
			{
				Debug.LogWarning("Failed to find generator to recycle background item; discarding it instead");
				Destroy(background.gameObject);
			}
			
			// Remove from linked list
			_backgrounds.RemoveFirst();
		}
	}
	
	/// <summary>
	/// Generates a background tile and adds it at the specified height
	/// </summary>
	/// <returns>
	/// Whether or not all background has been generated up to the specified limit
	/// </returns>
	protected bool GenerateBackground()
	{
		EVDAFEN.TowerPieceGenerator pieceGenerator = GetPieceGeneratorForHeight(_nextBackgroundHeight);
		// As on the floor path, a skin not loaded yet returns false and the height is retried.
		if(pieceGenerator == null)
		{
			return false;
		}
		BackgroundPiece background = pieceGenerator.GenerateBackground();
		float thisBackgroundHeight = pieceGenerator.Skin.BackgroundSegmentHeight;

		// A null tile leaves _nextBackgroundHeight unchanged, so that height is retried on a later
		// frame.
		if(!AddBackgroundTile(background))
		{
			return false;
		}
		
		// Advances by the height of the skin used at this point, so mixed skins can stack segments
		// of different heights.
		_nextBackgroundHeight += thisBackgroundHeight;
		return true;
	}
	
	/// <summary>
	/// Adds a background to the game
	/// </summary>
	/// <param name='pBackgroundObject'>
	/// P background object.
	/// </param>
	protected bool AddBackgroundTile(BackgroundPiece pBackgroundObject)
	{
		if(pBackgroundObject == null)
		{
			return false;
		}
		
		pBackgroundObject.transform.parent = _backgroundContainer.transform;
		pBackgroundObject.transform.localPosition = new Vector3(0.0f, _nextBackgroundHeight, 0.0f);
		
		_backgrounds.AddLast(pBackgroundObject);
		return true;
	}
	
	/// <summary>
	/// Generates a floor to be added to the tower
	/// </summary>
	/// <returns>
	/// Whether or not all floors have been generated up to the specific height
	/// </returns>
	protected bool GenerateFloor()
	{	
		EVDAFEN.IFloorDescription floorDescription = GameContext.TowerLayout.GetFloorDescription(_nextFloorHeight, FullWidthFloorEvery25th);
		float floorWidth = floorDescription.WidthInSegments * GameContext.TowerLayout.SegmentBaseWidth;
		
		EVDAFEN.IFloorGenerator floorGenerator = null;
		
		if(string.IsNullOrEmpty(floorDescription.Skin))
		{
			// Get the generator appropriate to our height
			EVDAFEN.TowerPieceGenerator pieceGenerator = GetPieceGeneratorForHeight(_nextFloorHeight);
			if(pieceGenerator == null)
			{
				return false;
			}
			
			// Sanity check to make sure the skin package isn't wrong (otherwise
			// the player will definitely have out of envelope problems)
			if(pieceGenerator.Skin.FloorBaseSegmentWidth != GameContext.TowerLayout.SegmentBaseWidth)
			{
				Debug.LogError("Skin does not agree with tower layout in floor segment base width");
				return false;
			}
			
			floorGenerator = pieceGenerator;
		}
		else
		{
			FloorSkin specialSkin = StaticAssets.GetSpecialFloorSkin(floorDescription.Skin);
			if(specialSkin != null)
			{
				// The indexer throws if a special skin is returned here that was not registered in
				// Start.
				floorGenerator = _specialFloorGenerators[specialSkin];
			}
		}
		
		if(floorGenerator == null)
		{
			// Abort
			return false;
		}
		
		// Generate a floor of the specified width
		int widthInSegments = floorDescription.WidthInSegments;
		float floorPosX = 0;
		
		if(floorDescription.WidthInSegments <= 0)
		{
			// A floor with no width is pushed 200 units sideways, out of the playfield, but is
			// still created so the height sequence advances.
			floorPosX = 200.0f;
		}
		else if(floorDescription.WidthInSegments < GameContext.TowerLayout.FullWidthInSegments)
		{
			// Shift the width end-to-end, not entirely randomly...
			float fullWidth = GameContext.TowerLayout.FullWidthInSegments * GameContext.TowerLayout.SegmentBaseWidth;
			float minLeft = -fullWidth * 0.5f;
			float maxLeft = minLeft + (fullWidth - floorWidth);
			// For example, with a full width of 10 segments of 1.5 (15) and a 4-segment floor (6),
			// minLeft is -7.5 and maxLeft is 1.5, so the left edge falls anywhere in [-7.5, 1.5].
			floorPosX = minLeft + UnityEngine.Random.value * (maxLeft - minLeft);
			
			int currentFloorLevel = GameContext.TowerLayout.GetFloorLevelAtHeight(_nextFloorHeight);
			if(currentFloorLevel < AlignFloorsToWallMaximumLevel)
			{
				// Snap to walls if slightly short of them
				if(floorPosX < minLeft + AlignFloorsToWallThreshold)
				{
					// Only whole segments are added, so a gap smaller than one segment width adds
					// nothing while the floor still moves to the wall.
					widthInSegments += Mathf.FloorToInt(Mathf.Abs(minLeft - floorPosX)/GameContext.TowerLayout.SegmentBaseWidth);
					floorWidth = widthInSegments * GameContext.TowerLayout.SegmentBaseWidth;
					floorPosX = minLeft;
				}
				else if(floorPosX > maxLeft - AlignFloorsToWallThreshold)
				{
					widthInSegments += Mathf.FloorToInt(Mathf.Abs(maxLeft - floorPosX) / GameContext.TowerLayout.SegmentBaseWidth);
					floorWidth = widthInSegments * GameContext.TowerLayout.SegmentBaseWidth;
					// Anchors the right edge at the right wall: minLeft + fullWidth is the right
					// wall's x.
					floorPosX = minLeft + fullWidth - floorWidth;
				}
			}
		}
		else
		{
			floorPosX = -floorWidth * 0.5f;
		}
		
		string floorName = string.Empty;
		
		int newLevel = GameContext.TowerLayout.GetFloorLevelAtHeight(_nextFloorHeight);
		// Every tenth level after 0 gets a label showing its number.
		if(newLevel > 0 && newLevel % 10 == 0)
		{
			floorName = newLevel.ToString();
		}
		
		// Generate floor on right position
		Floor f = floorGenerator.GenerateFloor(widthInSegments, floorName);
		f.transform.parent = _floorContainer.transform;
		// Must come after parenting, since the position is given in the container's space.
		f.Setup(GameContext, new Vector2(floorPosX, _nextFloorHeight), floorWidth, floorGenerator.FloorSkin);
		floorDescription.PostCreate(f);
		
		// Add floor to the list
		_floors.AddLast(f);
		
		// Inform listeners that we have a new floor
		if(FloorCreated != null)
		{
			FloorCreated(f);
		}
		
		// Get the next generation height
		_nextFloorHeight = GameContext.TowerLayout.GetNextFloorHeight(_nextFloorHeight);
		_floorCounter++;
		
		return true;
	}
	
	/// <summary>
	/// Gets the piece generator for a given height
	/// </summary>
	/// <returns>
	/// The piece generator for height.
	/// </returns>
	/// <param name='pHeight'>
	/// P height.
	/// </param>
	protected EVDAFEN.TowerPieceGenerator GetPieceGeneratorForHeight(float pHeight)
	{
		// If we don't know the context, we can't generate floors
		if(GameContext.TowerLayout == null)
		{
			return null;
		}
		
		// Get the skin we'd be generating at that height
		string skinIdAtHeight = GameContext.TowerLayout.GetSkinAtHeight(pHeight);
		TowerSkinManifest manifestAtHeight = _towerSkinLoader.GetSkin(skinIdAtHeight);
		if(manifestAtHeight == null)
		{
			return null;
		}
		
		// Get the generator
		return _pieceGeneratorCache.Get(manifestAtHeight);
	}
}
