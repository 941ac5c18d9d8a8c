/*
 * Wraps Google Play Games leaderboards behind Unity's Social API. Init activates the platform and
 * signs the player in, UpdateScore posts a score, and the load methods fetch either top entries or
 * the local player's own rank. GetLeaderBoardData is the shared fetch path: it signs in first when
 * needed and stores the last result in currentLeaderBoardData. LoadLocalUserDataAndDisplay reuses
 * that stored result, and a successful UpdateScore clears it. LoadUserAndDisplay adds a second
 * asynchronous step that resolves names and avatars. Results arrive only through callbacks, and a
 * failed sign-in inside GetLeaderBoardData means no callback runs.
 */
using System;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Simple_Utility_Template;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using System.Linq;

public class GoogleLeaderboard : Singleton_Template<GoogleLeaderboard>
{
    /// <summary>
    /// Set before authentication starts, so repeated Init calls return at once, even while the
    /// first sign-in is still pending.
    /// </summary>
    private bool hasInited;
    /// <summary>
    /// Raised once, from Init's sign-in callback, whether sign-in succeeded or not. Handlers must
    /// check Social.localUser.authenticated themselves and must be added before that callback
    /// fires.
    /// </summary>
    public event Action initDoneCallback;
    /// <summary>
    /// Reused across LoadUserAndDisplay calls: cleared at the start of each call and passed to the
    /// callback as the same instance. A caller that keeps entries past the next call should copy
    /// them.
    /// </summary>
    private List<LeaderBoardUserData> currentLeaderBoardUserData = new List<LeaderBoardUserData>();
    /// <summary>
    /// Last result from GetLeaderBoardData for whichever leaderboard id was requested. It is null
    /// until the first load and null again after a successful score report.
    /// </summary>
    private LeaderboardScoreData currentLeaderBoardData = null;

    public void Init()
    {
        if (hasInited)
        {
            return;
        }
        hasInited = true;
        // Uses a default configuration with no extra options. Activate makes Play Games the
        // platform behind Social, so the Authenticate call below goes to it.
        var config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
        Debug.Log("Init Google Player Service");
        Social.localUser.Authenticate((success) =>
        {
            if (success)
            {
                Debug.Log("LeaderBoard Authenticate success");
            }
            else
            {
                Debug.Log("LeaderBoard Authenticate fail");
            }
            if (initDoneCallback != null)
            {
                initDoneCallback();
            }
        });
    }


    public void UpdateScore(string leaderBoardId, long score)
    {
        // Without a signed-in user the score is dropped silently; unlike GetLeaderBoardData, no
        // sign-in is attempted here.
        if (Social.localUser.authenticated)
        {
            Social.ReportScore(score, leaderBoardId, (success) =>
            {
                if (success)
                {
                    // The cached data no longer holds the player's score.
                    currentLeaderBoardData = null;
                    Debug.Log("Update Score Success");
                }
                else
                {
                    Debug.Log("Update Score Fail");
                }
            });
        }
    }

    public void LoadUserAndDisplay(string leaderBoardId, int topNum, System.Action<List<LeaderBoardUserData>> cb)
    {
        GetLeaderBoardData(leaderBoardId, topNum, (data) =>
        {
            // Entries are created first, in score order, with the constructor's placeholder name
            // and null avatar. A player whose profile does not load keeps those placeholders.
            currentLeaderBoardUserData.Clear();
            List<string> userIds = new List<string>();
            foreach (var score in data.Scores)
            {
                userIds.Add(score.userID);
                currentLeaderBoardUserData.Add(new LeaderBoardUserData(score.userID, score.rank, score.formattedValue));
            }
            // Profiles are matched back to entries by id. LoadUsers may return fewer users than
            // were asked for, and FindUser turns a missing one into null.
            Social.LoadUsers(userIds.ToArray(), (users) =>
            {
                foreach (var score in data.Scores)
                {
                    var user = FindUser(users, score.userID);
                    LeaderBoardUserData lbUser = currentLeaderBoardUserData.Find((lbUserData) =>
                    {
                        return lbUserData.PlayerId == score.userID;
                    });
                    if (user != null)
                    {
                        lbUser.PlayerName = user.userName;
                        lbUser.Avatar = user.image;
                    }
                }
                // Called even when no profile resolved, in which case every entry still holds its
                // placeholder name.
                if (cb != null)
                {
                    cb(currentLeaderBoardUserData);
                }
            });
        });
    }

    public void LoadLocalUserDataAndDisplay(string leaderBoardId, System.Action<LeaderBoardUserData> cb)
    {
        // A new request is made only when nothing is cached for this leaderboard. A single score is
        // enough because only PlayerScore is read from the result.
        if (Social.localUser == null || currentLeaderBoardData == null || currentLeaderBoardData.Id != leaderBoardId)
        {
            GetLeaderBoardData(leaderBoardId, 1, (data) =>
            {
                LeaderBoardUserData lbUser = new LeaderBoardUserData();
                lbUser.PlayerName = Social.localUser.userName;
                lbUser.PlayerId = Social.localUser.id;
                // A player with no score on this leaderboard keeps the unranked defaults.
                if (data.PlayerScore != null)
                {
                    lbUser.PlayerRank = data.PlayerScore.rank;
                    lbUser.PlayerScore = data.PlayerScore.formattedValue;
                }
                if (cb != null)
                {
                    cb(lbUser);
                }
            });
        }
        else
        {
            if (currentLeaderBoardData != null)
            {
                LeaderBoardUserData lbUser = new LeaderBoardUserData();
                lbUser.PlayerName = Social.localUser.userName;
                lbUser.PlayerId = Social.localUser.id;
                if (currentLeaderBoardData.PlayerScore != null)
                {
                    lbUser.PlayerRank = currentLeaderBoardData.PlayerScore.rank;
                    lbUser.PlayerScore = currentLeaderBoardData.PlayerScore.formattedValue;
                }
                if (cb != null)
                {
                    cb(lbUser);
                }
            }
        }


    }

    /// <summary>
    /// Linear search by id; returns null when the id is absent, including for an empty array.
    /// </summary>
    IUserProfile FindUser(IUserProfile[] users, string userid)
    {
        foreach (IUserProfile p in users)
        {
            if (p.id == userid)
            {
                return p;
            }
        }
        return null;
    }

    /// <summary>
    /// Always requests the top topNum public all-time scores. The result may also carry the local
    /// player's own entry in PlayerScore, which LoadLocalUserDataAndDisplay reads.
    /// </summary>
    public void GetLeaderBoardData(string leaderBoardID, int topNum, Action<LeaderboardScoreData> cb)
    {
        if (Social.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.LoadScores(
                leaderBoardID,
                LeaderboardStart.TopScores,
                topNum,
                LeaderboardCollection.Public,
                LeaderboardTimeSpan.AllTime,
                (LeaderboardScoreData data) =>
                {
                    // The cache is written before the callback runs, so the callback and later
                    // LoadLocalUserDataAndDisplay calls see this result. It is stored even when
                    // data.Valid is false.
                    currentLeaderBoardData = data;
                    if (cb != null)
                    {
                        cb(data);
                    }
                    Debug.Log("Leaderboard data valid: " + data.Valid);
                    Debug.Log(" approx:" + data.ApproximateCount + " have " + data.Scores.Length);
                });
        }
        else
        {
            // Not yet signed in: sign in first and, only on success, make the same request as
            // above.
            Social.localUser.Authenticate((success) =>
            {
                if (success)
                {
                    PlayGamesPlatform.Instance.LoadScores(
                        leaderBoardID,
                        LeaderboardStart.TopScores,
                        topNum,
                        LeaderboardCollection.Public,
                        LeaderboardTimeSpan.AllTime,
                        (LeaderboardScoreData data) =>
                        {
                            currentLeaderBoardData = data;
                            if (cb != null)
                            {
                                cb(data);
                            }
                            Debug.Log("Leaderboard data valid: " + data.Valid);
                            Debug.Log(" approx:" + data.ApproximateCount + " have " + data.Scores.Length);
                        });
                }
                else
                {
                    // Failed to log in to play games
                    Debug.Log("2048 Authenticate fail");
                }
            });
        }

    }

}
