// Stand-in for Unity's Social API (UnityEngine.Social and UnityEngine.SocialPlatforms): one local user whose sign-in succeeds on a later frame, as the service answers; reported scores are kept in memory (best per user and leaderboard) and read back best first with ranks.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static readonly LocalUser user = new LocalUser();
        static readonly Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();

        static readonly List<(int frame, Action answer)> answers = new List<(int, Action)>();

        // A host reset is a new app start: signed out, and the kept scores and pending answers are dropped.
        static Social()
        {
            Host.OnReset += () => { user.authenticated = false; boards.Clear(); answers.Clear(); };
            Host.OnFrame += dt => { var due = answers.FindAll(a => a.frame < Time.frameCount); answers.RemoveAll(due.Contains); due.ForEach(a => a.answer()); };
        }

        // The service's answer, given on a later frame than the request.
        internal static void Later(Action answer) { answers.Add((Time.frameCount, answer)); }

        public static ILocalUser localUser { get { return user; } }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = user.authenticated;
            if (ok)
            {
                if (!boards.TryGetValue(board, out var scores)) boards[board] = scores = new Dictionary<string, long>();
                if (!scores.TryGetValue(user.id, out long best) || score > best) scores[user.id] = score;
            }
            callback?.Invoke(ok);
        }

        public static void LoadUsers(string[] userIds, Action<IUserProfile[]> callback)
        {
            callback?.Invoke(userIds.Where(id => id == user.id).Select(id => (IUserProfile)user).ToArray());
        }

        // The kept scores of a leaderboard, best first, ranked from 1.
        internal static List<IScore> Scores(string board)
        {
            if (!boards.TryGetValue(board, out var scores)) return new List<IScore>();
            return scores.OrderByDescending(s => s.Value).Select((s, i) => (IScore)new Score(board, s.Key, s.Value, i + 1)).ToList();
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface IScore
    {
        string userID { get; }
        long value { get; }
        int rank { get; }
        string formattedValue { get; }
    }

    class LocalUser : ILocalUser
    {
        public string userName { get { return "Player"; } }
        public string id { get { return "local"; } }
        public Texture2D image { get { return null; } }
        public bool authenticated { get; set; }
        public void Authenticate(Action<bool> callback) { Social.Later(() => { authenticated = true; callback?.Invoke(true); }); }
    }

    class Score : IScore
    {
        public Score(string board, string user, long value, int rank) { userID = user; this.value = value; this.rank = rank; }
        public string userID { get; }
        public long value { get; }
        public int rank { get; }
        public string formattedValue { get { return value.ToString(); } }
    }
}
