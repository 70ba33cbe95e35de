// Stand-in for the platform social service plugin (Game Center / OpenFeint sign-in,
// achievements and leaderboards). It signs the local player in and prints what it is asked to
// do; nothing is contacted.
using UnityEngine;

public enum GameCenterLeaderboardTimeScope { Today, Week, AllTime }

public class SocialManager : MonoBehaviour
{
    private bool FSignedIn;

    public void Init()
    {
        FSignedIn = true;
        Debug.Log("Social: local player signed in");
    }

    public bool isInitialized() { return FSignedIn; }

    public bool GetIsLink() { return FSignedIn; }

    public void UnlockAchievement(string pId) { Debug.Log("Social: achievement " + pId); }

    public void SubmitScore(string pBoard, int pScore) { Debug.Log("Social: score " + pScore + " to " + pBoard); }

    public void LaunchAchievements() { Debug.Log("Social: achievements shown"); }

    public void LaunchLeaderboards(GameCenterLeaderboardTimeScope pScope) { Debug.Log("Social: leaderboards shown (" + pScope + ")"); }

    public void LaunchDashboard() { Debug.Log("Social: dashboard shown"); }
}
