// Stand-in for the Google Play Games plugin (GooglePlayGames): Activate makes UnityEngine.Social use
// a local leaderboard service with one local player. Sign-in always succeeds (and lasts until
// StandIn.Engine.Reset); each board keeps every player's best score. The boards are read from a file
// at the first Activate (after a Reset, again) and written at each report: $LEADERBOARD_PATH, or
// Leaderboard.txt in the working folder; one score a line: board, player id and score separated by tabs.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public sealed class PlayGamesPlatform : ISocialPlatform
    {
        sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }
            public string id { get { return "local-player"; } }

            public void Authenticate(System.Action<bool, string> callback)
            {
                authenticated = true;
                if (callback != null) callback(true, "");
            }
        }

        sealed class Score : IScore
        {
            public string userID { get; set; }
            public int rank { get; set; }
            public long value { get; set; }
        }

        static PlayGamesPlatform instance;

        readonly LocalUser user = new LocalUser();
        // board → player id → best score
        readonly Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();
        readonly string file;

        [ModuleInitializer]
        internal static void Hook()
        {
            // Social.Active is cleared by Reset too, so the next Activate sets it again.
            StandIn.Engine.Resetting += () => { instance = null; };
        }

        PlayGamesPlatform()
        {
            string env = System.Environment.GetEnvironmentVariable("LEADERBOARD_PATH");
            file = string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "Leaderboard.txt") : env;
            if (!File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split('\t');
                long score;
                if (parts.Length == 3 && long.TryParse(parts[2], out score)) Keep(parts[0], parts[1], score);
            }
        }

        public static PlayGamesPlatform Activate()
        {
            if (instance == null) instance = new PlayGamesPlatform();
            Social.Active = instance;
            return instance;
        }

        public ILocalUser localUser { get { return user; } }

        public void ReportScore(long score, string board, System.Action<bool> callback)
        {
            if (!user.authenticated)
            {
                if (callback != null) callback(false);
                return;
            }
            Keep(board, user.id, score);
            string dir = Path.GetDirectoryName(Path.GetFullPath(file));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllLines(file, boards.SelectMany(b => b.Value.Select(p => b.Key + "\t" + p.Key + "\t" + p.Value)));
            if (callback != null) callback(true);
        }

        // The player's best on the board
        void Keep(string board, string player, long score)
        {
            Dictionary<string, long> scores;
            if (!boards.TryGetValue(board, out scores))
            {
                scores = new Dictionary<string, long>();
                boards[board] = scores;
            }
            long best;
            if (!scores.TryGetValue(player, out best) || score > best) scores[player] = score;
        }

        public void LoadScores(string board, System.Action<IScore[]> callback)
        {
            if (callback != null) callback(Ranked(board));
        }

        public void ShowLeaderboardUI()
        {
            if (boards.Count == 0) Debug.Log("Leaderboard: no scores yet");
            foreach (string board in boards.Keys)
            {
                Debug.Log("Leaderboard " + board + ":");
                foreach (IScore s in Ranked(board)) Debug.Log("  " + s.rank + ". " + s.userID + " " + s.value);
            }
        }

        // Best first, rank 1 = best.
        IScore[] Ranked(string board)
        {
            Dictionary<string, long> scores;
            if (board == null || !boards.TryGetValue(board, out scores)) return new IScore[0];
            int rank = 0;
            return scores.OrderByDescending(p => p.Value).ThenBy(p => p.Key, System.StringComparer.Ordinal)
                .Select(p => (IScore)new Score { userID = p.Key, rank = ++rank, value = p.Value }).ToArray();
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    // The game only names this namespace in a using line; nothing in it is called.
    internal static class Placeholder
    {
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    // The game only names this namespace in a using line; nothing in it is called.
    internal static class Placeholder
    {
    }
}
