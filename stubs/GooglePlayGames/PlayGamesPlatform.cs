// Stand-in for Google Play Games (GooglePlayGames, GooglePlayGames.BasicApi): activation is a no-op and LoadScores reads the scores kept by the UnityEngine.Social stand-in, answering on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        public static bool DebugLogEnabled { get; set; }
        /// <summary>
        /// Ignores the configuration.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { }
        /// <summary>
        /// Only returns the instance; the plugin also makes itself Social.Active.
        /// </summary>
        public static PlayGamesPlatform Activate() { return Instance; }

        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
            LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            Social.Later(() =>
            {
                List<IScore> all = Social.Scores(leaderboardId);
                IScore mine = all.Find(s => s.userID == Social.localUser.id) ?? new Score(leaderboardId, Social.localUser.id, 0, 0);
                callback?.Invoke(new LeaderboardScoreData(leaderboardId, all.Take(rowCount).ToArray(), mine, (ulong)all.Count));
            });
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }

    public enum LeaderboardStart { TopScores = 1 }
    public enum LeaderboardCollection { Public = 1 }
    public enum LeaderboardTimeSpan { AllTime = 3 }

    public class LeaderboardScoreData
    {
        public LeaderboardScoreData(string id, IScore[] scores, IScore playerScore, ulong count)
        {
            Id = id; Scores = scores; PlayerScore = playerScore; ApproximateCount = count;
        }
        public string Id { get; }
        /// <summary>
        /// Always true here; the plugin's data is valid only when the request succeeded.
        /// </summary>
        public bool Valid { get { return true; } }
        public ulong ApproximateCount { get; }
        public IScore[] Scores { get; }
        public IScore PlayerScore { get; }
    }
}
