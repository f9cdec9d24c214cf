// Stand-in for the Google Play Games plug-in, a sign-in and leaderboard service that can't be
// reached here: sign-in succeeds locally, reported scores are kept in memory, and the leaderboard
// "UI" prints a board's scores, highest first.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static bool DebugLogEnabled;

        /// <summary>The stand-in's own: every board's reported scores.</summary>
        public readonly Dictionary<string, List<long>> boards = new Dictionary<string, List<long>>();

        public bool authenticated { get; private set; }
        public ILocalUser localUser => this;

        /// <summary>Makes a new platform the active Social platform.</summary>
        public static PlayGamesPlatform Activate()
        {
            var platform = new PlayGamesPlatform();
            Social.Active = platform;
            return platform;
        }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!boards.ContainsKey(board))
                boards[board] = new List<long>();
            boards[board].Add(score);
            callback(true);
        }

        public void ShowLeaderboardUI(string board)
        {
            var scores = boards.TryGetValue(board, out var list) ? list.OrderByDescending(s => s) : Enumerable.Empty<long>();
            Console.WriteLine("Leaderboard " + board + ": " + string.Join(", ", scores));
        }

        public void SignOut() => authenticated = false;
    }
}
