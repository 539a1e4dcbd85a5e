using UnityEngine;

public class ComboMeterCoinRewardGenerator : MonoBehaviour 
{
	public GameContext GameContext;
	public PickupGenerator PickupGenerator;
	public CoinPatternRewardDatabase RewardDatabase;
	protected void Start()
	{
		GameContext.ComboMultiplierIncreased += OnComboMultiplierIncreased;
	}
	
	protected void OnComboMultiplierIncreased(int pNewMultiplier)
	{
		// Multipliers of 2 and above map to reward levels starting at 0; a multiplier of 1 or less
		// gives no reward.
		if(pNewMultiplier > 1)
		{
			EVDAFEN.ITowerLayout layout = GameContext.TowerLayout;
			
			CoinPatternRewardDatabase.RewardEntry entry = RewardDatabase.GetRandomEntryFromLevel(pNewMultiplier - 2);
			
			// Try and generate a pattern at what is (we'll assume to be) the player's position
			if(entry != null)
			{
				Vector2 generatePos = new Vector2
					(
						0.0f,
						(int)((GameContext.Player.Movement.Position.y + 16.0f) / layout.CoinRowSpacing) * layout.CoinRowSpacing + layout.CoinRowSpacing / 2.0f
					);
				
				// Find the lowest pattern piece and lower from there so it is never blocked by other stuff
				// (namely, walls)
				float lowPatternPoint = 0;
				
				foreach(CoinPattern.Entry patEntry in entry.Pattern.Entries)
				{
					lowPatternPoint = Mathf.Min(lowPatternPoint, patEntry.Position.y);
				}
				
				// Subtracting a negative low point raises the origin, so the lowest entry lands on
				// the snapped row.
				generatePos.y -= lowPatternPoint;
				
				PickupGenerator.GenerateCoinPattern(generatePos, entry.Pattern);
			}
		}
		
	}
}
