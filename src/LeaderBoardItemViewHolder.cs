/*
 * Binds one leaderboard row's views to its data slot. CollectViews looks up the child objects by
 * name once and caches them, so it has to run before UpdateViews. UpdateViews then reads the slot
 * at ItemIndex from the params list, fills in the name and score, and turns on exactly one of the
 * four rank badges. playerRank is pointed again at the active badge's text on every update.
 */
using frame8.Logic.Misc.Visual.UI;
using System.Collections.Concurrent;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeaderBoardItemViewHolder : frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter.BaseItemViewsHolder
{
    TextMeshProUGUI playerName;
    TextMeshProUGUI playerScore;
    TextMeshProUGUI playerRank;
    GameObject displayTop1;
    GameObject displayTop2;
    GameObject displayTop3;
    GameObject displayOther;
    
    public override void CollectViews()
    {
        base.CollectViews();
        playerName = root.Find("lblName").GetComponentInChildren<TextMeshProUGUI>();
        playerScore = root.Find("panel_brain").GetComponentInChildren<TextMeshProUGUI>();
        displayTop1 = root.Find("top_1").gameObject;
        displayTop2 = root.Find("top_2").gameObject;
        displayTop3 = root.Find("top_3").gameObject;
        displayOther = root.Find("top_others").gameObject;
    }

    public void UpdateViews(LeaderBoardParams p)
    {
        // The holder is reused for different rows, so all badges are hidden first. Otherwise a
        // badge from an earlier item would stay visible next to the new one.
        displayTop1.gameObject.SetActive(false);
        displayTop2.gameObject.SetActive(false);
        displayTop3.gameObject.SetActive(false);
        displayOther.gameObject.SetActive(false);
        var dataModel = p.Data[ItemIndex];
        playerName.text = dataModel.playerName;
        // The score is stored as a string and reformatted with en-US grouping, so "1234567" shows
        // as "1,234,567". int.Parse throws on text that is not numeric or is outside the int
        // range.
        playerScore.text = int.Parse(dataModel.playerScore).ToString("N0", new CultureInfo("en-US"));
        // Only ranks 1 to 3 have their own badges. Any other value, including 0 or a negative
        // number, falls through to the generic badge.
        if (dataModel.playerRank == 1)
        {
            displayTop1.gameObject.SetActive(true);
            playerRank = displayTop1.GetComponentInChildren<TextMeshProUGUI>();
        }
        else
        if (dataModel.playerRank == 2)
        {
            displayTop2.gameObject.SetActive(true);
            playerRank = displayTop2.GetComponentInChildren<TextMeshProUGUI>();
        }
        else
        if (dataModel.playerRank == 3)
        {
            displayTop3.gameObject.SetActive(true);
            playerRank = displayTop3.GetComponentInChildren<TextMeshProUGUI>();
        }
        else
        {
            displayOther.gameObject.SetActive(true);
            playerRank = displayOther.GetComponentInChildren<TextMeshProUGUI>();
        }
        playerRank.text = dataModel.playerRank.ToString();
    }

    void UpdateScores(LeaderBoardSlot dataModel)
    {
        
    }

    void UpdateFriendsAvatars(LeaderBoardSlot dataModel, LeaderBoardParams p)
    {
    }

    
}
