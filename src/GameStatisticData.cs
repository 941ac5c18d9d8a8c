/*
 * Keeps a set of game counters plus a per-hole tally in a dictionary; the constructor runs Reset,
 * which zeroes the counters, sets m_flipFirstCarStrike to -1, m_noneZombieDie to true and
 * m_lastDeathReason to Unknown, and empties the tally, so one instance can be reset and reused.
 */
using System.Collections.Generic;

public class GameStatisticData
{
    public int m_totalJump;
    public int m_tunnelShortJump;
    public int m_totalBonus;
    public int m_maxZombies;
    public int m_flipFirstCarStrike;
    public DeathReason m_lastDeathReason;
    public bool m_noneZombieDie;
    public int m_totalDustbin;
    public int m_tunnelDustbin;
    Dictionary<int, int> m_zomInHoleTrack = new Dictionary<int, int>();

    public GameStatisticData()
    {
        Reset();
    }

    /// <summary>
    /// Returns the count for holeIdx including this call: the first signal for a hole stores and
    /// returns 1, the third returns 3.
    /// </summary>
    public int SignalZomInHole(int holeIdx)
    {
        if (!m_zomInHoleTrack.ContainsKey(holeIdx))
        {
            m_zomInHoleTrack.Add(holeIdx, 1);
            return 1;
        }

        int cnt = m_zomInHoleTrack[holeIdx];
        cnt++;
        m_zomInHoleTrack[holeIdx] = cnt;
        return cnt;
    }

    public void Reset()
    {
        m_totalJump = 0;
        m_tunnelShortJump = 0;
        m_totalBonus = 0;
        m_maxZombies = 0;
        m_flipFirstCarStrike = -1;
        m_noneZombieDie = true;
        m_lastDeathReason = DeathReason.Unknown;
        m_totalDustbin = 0;
        m_tunnelDustbin = 0;
        m_zomInHoleTrack.Clear();
    }
}
