/*
 * Shows a Google Play Games leaderboard in a recycled list, with a separate header for the local
 * player. Start installs the model creator, initialises the leaderboard, hides the four rank
 * badges and requests the top 10 entries along with the local player's data. Both replies arrive
 * through callbacks. The list callback replaces the stored entries and resets the list. The local
 * callback fills the header and shows one badge for rank 1, 2, 3 or any other rank.
 */
using System.Collections.Generic;
using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.MonoBehaviours;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using System.Globalization;

public class UILeaderBoardScrollViewAdapter : SRIA<LeaderBoardParams, LeaderBoardItemViewHolder> {
    System.Action<GooglePlayGames.BasicApi.LeaderboardScoreData> onReceiveLeaderBoard;
    public TextMeshProUGUI playerNameText;
    public TextMeshProUGUI playerScoreText;
    public GameObject displayTop1;
    public GameObject displayTop2;
    public GameObject displayTop3;
    public GameObject displayTopOther;
    TextMeshProUGUI playerRankText;

    List<LeaderBoardUserData> currentLeaderBoard = new List<LeaderBoardUserData>();
    protected override void Start() {
        // Must be set before base.Start so the list can build models by index from
        // currentLeaderBoard.
        _Params.NewModelCreator = (int index) => { return CreateNewModel(index); };
        base.Start();
        GoogleLeaderboard.Instance.Init();
        displayTop1.SetActive(false);
        displayTop2.SetActive(false);
        displayTop3.SetActive(false);
        displayTopOther.SetActive(false);
        GetLeaderBoardFromServer(10);
    }

    protected override LeaderBoardItemViewHolder CreateViewsHolder(int itemIndex) {
        var instance = new LeaderBoardItemViewHolder();
        instance.Init(_Params.itemPrefab, itemIndex, true, true);
        return instance;
    }

    /// <summary>
    /// Called whenever any data (which are assigned/provided by you in Init() / ResetItems() / RefreshItems()) are to be
    /// visualized by this holder
    /// </summary>
    protected override void UpdateViewsHolder(LeaderBoardItemViewHolder newOrRecycled) {
        newOrRecycled.UpdateViews(_Params);
    }
    LeaderBoardSlot CreateNewModel(int index) {
        LeaderBoardSlot model = new LeaderBoardSlot()
        {
            playerRank = currentLeaderBoard[index].PlayerRank,
            playerName = currentLeaderBoard[index].PlayerName,
            playerScore = currentLeaderBoard[index].PlayerScore
        };
        return model;
    }

    public void OnReceivedGooglePlayServiceLeaderBoard(List<LeaderBoardUserData> lbData) {
        Debug.Log("Recieve leaderboard data OK! : " + lbData.Count);

        // The stored entries are replaced before ResetItems, because visible holders pull their
        // models through CreateNewModel, which indexes this list.
        currentLeaderBoard.Clear();
        currentLeaderBoard.AddRange(lbData);

        _Params.Data.Clear();
        _Params.Data.InitWithNewCount(lbData.Count);

        ResetItems(_Params.Data.Count);
    }

    public void GetLeaderBoardFromServer(int newCount) {
        GoogleLeaderboard.Instance.LoadUserAndDisplay("YOUR_LEADERBOARD_ID", newCount, OnReceivedGooglePlayServiceLeaderBoard);
        GetLocalUserDataFromServer();
    }

    public void OnReceivedLocalUserData(LeaderBoardUserData lbData) {
        // A null reply only logs an error, so the header keeps whatever it showed before.
        if (lbData == null) {
            Debug.LogError("Local User Data is Null");
            return;
        }
        playerNameText.text = lbData.PlayerName;
        playerScoreText.text = lbData.PlayerScore; 

        // Ranks 1 to 3 each have their own badge; any other rank uses displayTopOther. The badge's
        // text then shows the rank.
        if (lbData.PlayerRank == 1) {
            displayTop1.gameObject.SetActive(true);
            playerRankText = displayTop1.GetComponentInChildren<TextMeshProUGUI>();
        }
        else if (lbData.PlayerRank == 2) {
            displayTop2.gameObject.SetActive(true);
            playerRankText = displayTop2.GetComponentInChildren<TextMeshProUGUI>();
        }
        else if (lbData.PlayerRank == 3) {
            displayTop3.gameObject.SetActive(true);
            playerRankText = displayTop3.GetComponentInChildren<TextMeshProUGUI>();
        }
        else {
            displayTopOther.gameObject.SetActive(true);
            playerRankText = displayTopOther.GetComponentInChildren<TextMeshProUGUI>();
        }

        // Formats with en-US digit grouping, e.g. rank 1234 becomes "1,234".
        playerRankText.text = lbData.PlayerRank.ToString("N0", new CultureInfo("en-US"));
    }

    public void GetLocalUserDataFromServer() {
        GoogleLeaderboard.Instance.LoadLocalUserDataAndDisplay("YOUR_LEADERBOARD_ID", OnReceivedLocalUserData);

    }
}
