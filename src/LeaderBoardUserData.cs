/*
 * Holds one leaderboard row for display: player id, rank, formatted score text, name and avatar
 * texture, each read and written through a plain property.
 */
using UnityEngine;

public class LeaderBoardUserData
{
    private string m_playerName;
    private int m_playerRank;
    private string m_playerScore;
    private string m_playerId;
    private Texture2D m_avatar;
    /// <summary>
    /// Every parameter has a placeholder default, so a row can be built before its data arrives.
    /// Rank defaults to int.MaxValue, which places an unranked player after every real rank when
    /// rows are sorted by ascending rank.
    /// </summary>
    public LeaderBoardUserData(
        string playerID = "Unindetified",
        int playerRank = int.MaxValue,
        string playerScore = "xxxxx",
        string playerName = "Unknow",
        Texture2D avatar = null)
    {
        m_playerName = playerName;
        m_playerRank = playerRank;
        m_playerScore = playerScore;
        m_playerId = playerID;
        m_avatar = avatar;
    }
    public string PlayerName
    {
        get
        {
            return m_playerName;
        }
        set
        {
            m_playerName = value;
        }
    }
    public int PlayerRank
    {
        get
        {
            return m_playerRank;
        }
        set
        {
            m_playerRank = value;
        }
    }
    public string PlayerScore
    {
        get
        {
            return m_playerScore;
        }
        set
        {
            m_playerScore = value;
        }
    }
    public string PlayerId
    {
        get
        {
            return m_playerId;
        }
        set
        {
            m_playerId = value;
        }
    }
    public Texture2D Avatar
    {
        get
        {
            return m_avatar;
        }
        set
        {
            m_avatar = value;
        }
    }
}
