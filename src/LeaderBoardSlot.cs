using frame8.Logic.Misc.Visual.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds an item's data.
/// Runtime info about the item is stored here, because all ViewsHolders are recycled
/// </summary>
public class LeaderBoardSlot  {
    /// <summary>
    /// Score is kept as a string and shown exactly as received.
    /// </summary>
    public int playerRank;
    public string playerName;
    public string playerScore;

}
