/*
 * Sends end-of-round results to three leaderboards held in static fields, so every instance writes
 * to the same boards. The first constructor call builds the boards with their Android release ids,
 * registers them with LeaderboardManager and loads locally saved scores. Later constructions skip
 * all of that. Each active submit method adds an entry under the active profile's name, and the
 * legacy ones ignore their input. FinishSubmit then asks the manager to submit the local scores.
 */
using EVDAFEN;

public class LeaderboardSubmitter
{

    private static Leaderboard _topFloorLeaderboard;
    private static Leaderboard _topCoinsLeaderboard;
    private static Leaderboard _alltimeCoinsLeaderboard;

	public LeaderboardSubmitter()
    {
        // Only the top floor board is checked, since all three are created together in this block.
        if (_topFloorLeaderboard == null)
        {
            _topFloorLeaderboard = new Leaderboard();
            _topFloorLeaderboard.Id = "TopFloor";
            _topFloorLeaderboard.PlatformIds.Add(uFuga.BuildProfileId.AndroidRelease, "icytower2.topfloor");

            _topCoinsLeaderboard = new Leaderboard();
            _topCoinsLeaderboard.Id = "TopCoins";
            _topCoinsLeaderboard.PlatformIds.Add(uFuga.BuildProfileId.AndroidRelease, "icytower2.topcoins");

            _alltimeCoinsLeaderboard = new Leaderboard();
            _alltimeCoinsLeaderboard.Id = "AlltimeCoins";
            _alltimeCoinsLeaderboard.PlatformIds.Add(uFuga.BuildProfileId.AndroidRelease, "icytower2.alltimecoins");

            LeaderboardManager.Instance.RegisterLeaderboard(_topFloorLeaderboard);
            LeaderboardManager.Instance.RegisterLeaderboard(_topCoinsLeaderboard);
            LeaderboardManager.Instance.RegisterLeaderboard(_alltimeCoinsLeaderboard);

            LeaderboardManager.Instance.LoadLocalScores();
        }
    }

    public void SubmitTopScore(int pScore)
    {
        // Legacy. ICY2 has never had a top score leaderboard.
    }

    public void SubmitTopFloor(int pFloors)
    {
        // Requires that a LeaderboardSubmitter was constructed earlier, because only the
        // constructor fills the static boards.
        _topFloorLeaderboard.AddEntry(PlayerProfileRegistry.Instance.ActiveProfile.Name, pFloors, true);
    }

	public void SubmitHighestCombo(int pFloors)
    {
        // Legacy.
    }

    public void SubmitComboCount(int pComboCount)
    {
        // Legacy.
    }

    public void SubmitHighestFailedCombo(int pFloors)
    {
        // Legacy.
    }

    public void SubmitCoinsCollected(int pCoins)
    {
        _topCoinsLeaderboard.AddEntry(PlayerProfileRegistry.Instance.ActiveProfile.Name, pCoins, true);
    }

    public void SubmitAlltimeCoinsCollected(int pCoins)
    {
        _alltimeCoinsLeaderboard.AddEntry(PlayerProfileRegistry.Instance.ActiveProfile.Name, pCoins, true);
    }

    public void FinishSubmit()
    {
        LeaderboardManager.Instance.SubmitLocalScores();
    }
}
