using UnityEngine;
using System;
/// <summary>
/// This class is responsible for continually attempting to generate a special
/// coin pattern based on the client's current position as the pattern is
/// active.
/// </summary>
public class CoinPatternGenerator : MonoBehaviour
{
	public GameContext GameContext;
	public PickupGenerator PickupGenerator;
	
	private int _activePatternsMask = 0;
	private ICoinPatternProvider[] _providers;
	
	/// <summary>
	/// How far ahead (in tower unit heights) to pregenerate coin patterns
	/// prior to activation
	/// </summary>
	private const float PregenerationHeight = 16.0f;
	
	protected void Start()
	{
		GameContext.CoinPatternActivated += OnCoinPatternActivated;
		GameContext.CoinPatternDeactivated += OnCoinPatternDeactivated;
		GameContext.GameStarting += OnGameRestarted;
		
		int maxType = 0;
		foreach (int value in Enum.GetValues(typeof(PowerupSpecialCoinPattern)))
		{
			// The array is sized by the largest enum value, so each pattern type can be used
			// directly as an index.
			maxType = Math.Max(maxType, value);
		}
		
		_providers = new ICoinPatternProvider[maxType + 1];
		// Only these two types get a provider; the other slots stay null, and activating such a
		// type throws in GetProvider.
		_providers[(int)PowerupSpecialCoinPattern.WallWalking] = new WallWalkingCoinPatternGenerator()
			{
				PickupGenerator = this.PickupGenerator,
				GameContext = this.GameContext
			};
		
		_providers[(int)PowerupSpecialCoinPattern.ShortcutFinder] = new ShortcutCoinPatternGenerator()
			{
				PickupGenerator = this.PickupGenerator,
				GameContext = this.GameContext
			};
	}
	
	private void OnGameRestarted()
	{
		_activePatternsMask = 0;
	}
	
	private void Update()
	{
		// Patterns generate and expire 16 units ahead of the player, so coins already exist before
		// the player reaches them.
		float genHeight = GameContext.Player.Movement.Position.y + PregenerationHeight;
		
		for(int i = 0; i < _providers.Length; i++)
		{
			// One bit per type; values of 32 and above would wrap to lower bits because of the
			// 0x1F mask used when setting.
			if((_activePatternsMask & (1 << (i))) != 0)
			{
				// Pattern is active, check to see if it needs to expire
				if(_providers[i].EndHeight < genHeight)
				{
					_activePatternsMask &= ~(1 << (i & 0x1F /* Prevents shifting warnings */));
				}
				else if(_providers[i].NextGenerationAtHeight < genHeight)
				{
					_providers[i].GenerateCoins();
				}
			}
		}
	}
	
	/// <summary>
	/// Activates a coin pattern starting at the current position
	/// </summary>
	/// <param name='pPattern'>
	/// P pattern.
	/// </param>
	/// <param name='pHeight'>
	/// P height.
	/// </param>
	protected void OnCoinPatternActivated(PowerupSpecialCoinPattern pPattern, float pHeight)
	{
		GetProvider(pPattern).Activate(pHeight);
		_activePatternsMask |= (1 << ((int)(pPattern) & 0x1F /* Prevents shifting warnings */));
	}
	
	/// <summary>
	/// Terminates a coin pattern
	/// </summary>
	/// <param name='pPattern'>
	/// P pattern.
	/// </param>
	protected void OnCoinPatternDeactivated(PowerupSpecialCoinPattern pPattern)
	{
		_activePatternsMask &= ~(1 << ((int)pPattern & 0x1F /* Prevents shifting warnings */));
	}
	
	private ICoinPatternProvider GetProvider(PowerupSpecialCoinPattern pType)
	{
		return _providers[(int)pType];
	}
}
