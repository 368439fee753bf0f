// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms), a sign-in and
// leaderboard service: the local user signs in, reported scores are kept per board (the best one
// for each user), loading and showing a board read them back. Every callback comes on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IScore
    {
        string userID { get; }
        long value { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public string id { get { return "local"; } }
            public bool authenticated { get; set; }
            public void Authenticate(Action<bool> callback)
            {
                Player.Later(() =>
                {
                    authenticated = true;
                    callback(true);
                });
            }
        }

        class Score : IScore
        {
            public string userID { get; set; }
            public long value { get; set; }
        }

        static readonly LocalUser user = new LocalUser();
        static readonly Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();

        public static ILocalUser localUser { get { return user; } }

        static Dictionary<string, long> Board(string id)
        {
            if (!boards.TryGetValue(id, out var board)) boards[id] = board = new Dictionary<string, long>();
            return board;
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Player.Later(() =>
            {
                var scores = Board(board);
                bool signedIn = user.authenticated;
                if (signedIn) scores[user.id] = Math.Max(score, scores.TryGetValue(user.id, out var best) ? best : long.MinValue);
                callback(signedIn);
            });
        }

        public static void LoadScores(string board, Action<IScore[]> callback)
        {
            Player.Later(() => callback(Board(board).Select(p => (IScore)new Score { userID = p.Key, value = p.Value }).ToArray()));
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("[Social] leaderboard: " + string.Join("; ", boards.Select(b => b.Key + " " + string.Join(", ", b.Value.Select(s => s.Key + " " + s.Value)))));
        }

        internal static void Reset()
        {
            user.authenticated = false;
            boards.Clear();
        }
    }
}
