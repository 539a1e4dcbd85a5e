/*
 * Subclasses LeaderboardManager with every override left empty, so initialising, reporting and
 * opening either leaderboard dialog have no effect.
 */
using UnityEngine;
using EVDAFEN;

namespace EVDAFEN
{
	public class GameCenterLeaderboardManager : LeaderboardManager
	{
		public GameCenterLeaderboardManager()
		{
		}

		override protected void Initialize() { }

		override protected void Report() { }
		
		public override void OpenLeaderboardDialog() { }
		public override void OpenLeaderboardDialog(string pLeaderboardId) { }
	}
}
