/*
 * Holds a serializable list of coin offsets. The second constructor reads its arguments as x,y
 * pairs scaled by the spacing: spacing 2 with (1, 0, -1, 3) gives (2, 0) and (-2, 6).
 */
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Description of a formation of coins
	/// </summary>
	[System.Serializable]
	public class CoinFormation
	{
		public Vector2[] Positions;
		
		public CoinFormation()
		{
			Positions = new Vector2[0];
		}
		
		public CoinFormation(float pBaseSpacing, params float[] pInterleavedPositions)
		{
			// An odd argument count skips assignment, leaving Positions null.
			if(pInterleavedPositions.Length % 2 == 0)
			{
				Positions = new Vector2[pInterleavedPositions.Length / 2];
				
				for(int i = 0; i < pInterleavedPositions.Length; i += 2)
				{
					Positions[i/2] = new Vector2(pInterleavedPositions[i] * pBaseSpacing, pInterleavedPositions[i+1] * pBaseSpacing);
				}
			}
		}
	}
}
