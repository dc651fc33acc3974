/*
 * Wraps the cross-platform game service for the rest of the game: a scene-wide static instance
 * hooks connection logging, opens the connection, and forwards achievement unlocks, score
 * submissions and the two built-in UI screens to the UM_GameServiceManager singleton.
 */
using SA.Common.Pattern;
using UnityEngine;

public class C_GPGS : MonoBehaviour
{
    public static C_GPGS instance;
    /// <summary>
    /// Each Awake overwrites the static reference, so the most recently woken copy is the one
    /// callers reach.
    /// </summary>
    private void Awake()
    {
        instance = this;
    }

    public void InitGameService()
    {
        // The handlers are attached before Connect so a connection that completes right away is
        // still logged.
        UM_GameServiceManager.OnPlayerConnected += OnPlayerConnected;
        UM_GameServiceManager.OnPlayerDisconnected += OnPlayerDisconnected;
        Singleton<UM_GameServiceManager>.Instance.Connect();
    }

    void OnPlayerConnected()
    {
        Debug.Log("Player Connected");
    }

    void OnPlayerDisconnected()
    {
        Debug.Log("Player Disconnected");
    }

    public void UpdateAchievement(string achievementID)
    {  
        Singleton<UM_GameServiceManager>.Instance.UnlockAchievement(achievementID);
    }

    public void UpdateLeaderBoard(string leaderboardID, long score)
    {
        Singleton<UM_GameServiceManager>.Instance.SubmitScore(leaderboardID, score);
    }

    public void ShowLeaderBoard()
    {
        Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardsUI();
    }

    public void ShowAchievement()
    {
        Singleton<UM_GameServiceManager>.Instance.ShowAchievementsUI();
    }
}
