using UnityEngine;
public class CoinPatternSpawner : MonoBehaviour
{
	public PickupGenerator PickupGenerator;
	public ParticleSystem SpawnEffectPrefab;
	protected CoinPattern _pattern;
	protected float _timer;
	protected float _heightOffset;
	protected int _spawnQueuePosition;
	
	/// <summary>
	/// The amount of time between spawns of successive coins
	/// </summary>
	protected const float TimeBetweenCoins = 0.05f;
	
	/// <summary>
	/// Amount of time a spawned coin has to be picked up prior
	/// to vanishing
	/// </summary>
	protected const float CoinVanishTime = 6.5f;
	
	protected int _coinsSinceBurst;

	public void SpawnPattern(CoinPattern pPattern, Vector3 pPosition, float pDelay)
	{
		_pattern = pPattern;
		// A negative timer holds off the first coin until the delay has passed plus one
		// TimeBetweenCoins interval.
		_timer = -pDelay;
		_spawnQueuePosition = 0;
		transform.localPosition = pPosition;
		
		if(_pattern.Entries.Length > 0)
		{
			// Shifts the pattern so its first entry sits at the spawner's height; assumes the
			// first entry is the lowest.
			_heightOffset = -_pattern.Entries[0].Position.y;
		}
		
		// One spawn burst plays for every four coins, counted across rows.
		_coinsSinceBurst = 0;
	}
	
	protected void Update()
	{
		if(_pattern != null && _spawnQueuePosition < _pattern.Entries.Length)
		{
			_timer += Time.deltaTime;
			
			// Consumes whole intervals, so after a long frame several rows can spawn in that one
			// frame.
			while(_spawnQueuePosition < _pattern.Entries.Length && _timer >= TimeBetweenCoins)
			{
				_timer -= TimeBetweenCoins;
				
				CoinPattern.Entry entry;
				
				// Spawn as many entries as are at the same height
				
				do
				{
					entry = _pattern.Entries[_spawnQueuePosition];
					_spawnQueuePosition++;
					
					Vector3 pos = transform.localPosition + (Vector3)entry.Position + new Vector3(0.0f, _heightOffset, 0.0f);
					CoinPickup coin = PickupGenerator.GenerateCoinWithValue(pos, entry.Level);
					coin.VanishAfterSeconds(CoinVanishTime);
					
					if(SpawnEffectPrefab != null && _coinsSinceBurst == 0)
					{
						ParticleBurstManager.Instance.Burst(SpawnEffectPrefab, pos);
					}
					
					_coinsSinceBurst++;
					if(_coinsSinceBurst >= 4)
					{
						_coinsSinceBurst=0;
					}
				}
				while(_spawnQueuePosition < _pattern.Entries.Length && Mathf.Abs(_pattern.Entries[_spawnQueuePosition].Position.y - entry.Position.y) < 0.01F);
			}
		}
	}
}
