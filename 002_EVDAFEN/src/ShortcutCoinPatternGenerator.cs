/*
 * Coin pattern providers polled each frame by CoinPatternGenerator. Activate sets the next
 * generation height to the player's height and the end height that far plus the span, then
 * generates at once. Each GenerateCoins call clears a band, spawns a shape 30 units above the
 * stored height and raises it.
 */
using UnityEngine;

public class PatternDefinition
{
	public PowerupSpecialCoinPattern Type;
	public float NextGenerationAtHeight;
	public float EndHeight;
}

public class ShortcutCoinPatternGenerator : ICoinPatternProvider
{	
	private PickupGenerator _pickupGenerator;
	public PickupGenerator PickupGenerator { get { return _pickupGenerator; } set { _pickupGenerator = value; } }
	
	private GameContext _gameContext;
	public GameContext GameContext { get { return _gameContext; } set { _gameContext = value; } }
	
	/// <summary>
	/// Created on the first Activate; the height properties dereference it, so Activate must run
	/// before they are read.
	/// </summary>
	private PatternDefinition _definition;
	
	private const float Interval = 47.1F;
	
	public float NextGenerationAtHeight { get { return _definition.NextGenerationAtHeight; } }
	public float EndHeight { get { return _definition.EndHeight; } }
	
	public void Activate(float pHeight)
	{
		if (_definition == null)
		{
			_definition = new PatternDefinition();
		}
		
		_definition.NextGenerationAtHeight = GameContext.Player.Movement.Position.y; // Starts immediately
		_definition.EndHeight = GameContext.Player.Movement.Position.y + pHeight;
		
		GenerateCoins();
	}
	
	public void GenerateCoins()
	{
		int coinCount = 8;
		
		// Y is snapped to an odd value: a stored height of 10 gives (10 + 30) / 2 = 20, then 20 *
		// 2 + 1 = 41. X is an integer from -7 to 7.
		Vector2 coinPos = new Vector2(Random.Range(-7, 8), (int)((_definition.NextGenerationAtHeight + 30.0F) / 2.0F) * 2 + 1);
		// For y 41 the cleared band is 39 to 59, covering the coins at 41 to 55 plus a margin.
		PickupGenerator.HideCoinsBetween(coinPos.y - 2.0F, coinPos.y + ((float)coinCount * 2.0F) + 2.0F);
		
		for(int i = 0; i < coinCount; i++)
		{
			PickupGenerator.GenerateCoin(coinPos);
			
			coinPos.y += 2.0F;
		}
		
		_definition.NextGenerationAtHeight += Interval;
	}
}


public class WallWalkingCoinPatternGenerator : ICoinPatternProvider
{	
	private PickupGenerator _pickupGenerator;
	public PickupGenerator PickupGenerator { get { return _pickupGenerator; } set { _pickupGenerator = value; } }
	
	private GameContext _gameContext;
	public GameContext GameContext { get { return _gameContext; } set { _gameContext = value; } }
	
	private PatternDefinition _definition;

	private const float Interval = 23.55F;
	
	private bool _startOnRightSide = false;
	
	public float NextGenerationAtHeight { get { return _definition.NextGenerationAtHeight; } }
	public float EndHeight { get { return _definition.EndHeight; } }
	
	public void Activate(float pHeight)
	{
		if (_definition == null)
		{
			_definition = new PatternDefinition();
		}
		
		_definition.NextGenerationAtHeight = GameContext.Player.Movement.Position.y; // Starts immediately
		_definition.EndHeight = GameContext.Player.Movement.Position.y + pHeight;
		
		GenerateCoins();
	}
	
	public void GenerateCoins()
	{
		int rowCount = 1;
		_startOnRightSide = Random.value < 0.5F;
		
		float slope = 0.5F;
		float baseOffset = 0.0F;
		
		if(_startOnRightSide)
		{
			baseOffset *= GameContext.TowerLayout.FullWidthInSegments / 2;
			// A negative slope mirrors the diagonal so it rises toward the left instead of the
			// right.
			slope = -slope;
		}
		
		Vector2 coinPos = new Vector2(0.0F, (int)((_definition.NextGenerationAtHeight + 30.0F) / 2.0F) * 2 + 1);
		PickupGenerator.HideCoinsBetween(coinPos.y - 2.0F, coinPos.y + 2 * rowCount + 2.0F + GameContext.TowerLayout.FullWidthInSegments / 2 * 0.5F);
		
		for(int row = 0; row < rowCount; row++)
		{
			// With a FullWidthInSegments of 16, segments run -7, -5, ... 7, giving eight coins
			// offset by 0.5 * segment, from -3.5 to 3.5.
			for(int segment = -(GameContext.TowerLayout.FullWidthInSegments / 2) + 1; segment < GameContext.TowerLayout.FullWidthInSegments / 2; segment += 2)
			{
				coinPos.x = segment * GameContext.TowerLayout.SegmentBaseWidth;
				PickupGenerator.GenerateCoin(coinPos + new Vector2(0.0F, baseOffset + slope * segment));
			}
			
			coinPos.y += 2.0F;
		}

		// The next diagonal comes between 0.5 and 24.05 units higher.
		_definition.NextGenerationAtHeight += Interval * Random.value + 0.5F;
	}
		
}
