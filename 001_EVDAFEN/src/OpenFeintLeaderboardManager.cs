/*
 * Every LeaderboardManager override here has an empty body, so initialization, score reporting and
 * both leaderboard dialog calls do nothing.
 */
namespace EVDAFEN
{
    public class OpenFeintLeaderboardManager : LeaderboardManager
    {
        public OpenFeintLeaderboardManager() : base()
        {
        }

        protected override void Initialize()
        {
        }

        protected override void Report()
        {
        }

        public override void OpenLeaderboardDialog()
        {
        }

        public override void OpenLeaderboardDialog(string pLeaderboardId)
        {
        }
    }
}
