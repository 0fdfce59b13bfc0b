/*
 * Tracks the rank at which a page of high-score rows starts. It can jump to the top, the bottom or
 * the player's row, or step by an amount, clamping StartRank and then calling RefreshList after
 * each change. BackToStartMenu loads the StartScreen scene.
 */
using UnityEngine;
using System.Collections.Generic;


public class HighScoreList : MonoBehaviour
{

    public int StartRank;
    public int HighScoreCount;
    public HighScoreElementUI[] List;
    public bool LeaderboardLoaded;
    public bool SnappedToPlayer;
    public int PlayerIndex = -1;
    
    public void OnEnable()
    {
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (LeaderboardLoaded)
        {
        }
    }
    public void BackToStartMenu()
    {
        Application.LoadLevel("StartScreen");
    }
    public void GoToTop()
    {
        StartRank = 0;
        RefreshList();
    }
    public void GoToBottom()
    {
        // Shows the last full page, or the first when there are fewer scores than rows.
        StartRank = Mathf.Max(0, HighScoreCount - List.Length);
        RefreshList();
    }
    public void GoToPlayer()
    {
        Debug.Log("Going to player");
        // Centres the player's row: with 10 rows and PlayerIndex 25, StartRank becomes 20; the
        // default PlayerIndex of -1 gives 0.
        StartRank = Mathf.Max(0, PlayerIndex - Mathf.FloorToInt(List.Length / 2));
        RefreshList();
    }
    public void FindPlayer()
    {
    }
    public void GoUp(int amt)
    {
        Debug.Log("Going Up" + amt);
        // Never goes below rank 0.
        StartRank = Mathf.Max(0, StartRank - amt);
        RefreshList();
    }
    public void GoDown(int amt)
    {
        Debug.Log("Going Down" + amt);
        // The upper cap is HighScoreCount plus half the row count, so 100 scores and 10 rows allow
        // StartRank up to 105, past the last score.
        StartRank = Mathf.Min(HighScoreCount + Mathf.FloorToInt(List.Length / 2), StartRank + amt);
        RefreshList();
    }
    public void RefreshList()
    {
    }

}
