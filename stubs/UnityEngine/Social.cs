// Stand-in for Unity's Social API (UnityEngine.Social and UnityEngine.SocialPlatforms). Social
// forwards to the active platform; before one is activated, sign-in fails and the leaderboard calls
// answer false / no scores.
using System;
using System.Runtime.CompilerServices;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Unity's ILocalUser also extends IUserProfile and has friends, underage and an
    /// Authenticate(Action&lt;bool&gt;) overload.
    /// </summary>
    public interface ILocalUser
    {
        void Authenticate(Action<bool, string> callback);
        bool authenticated { get; }
        string id { get; }
    }

    public interface IScore
    {
        string userID { get; }
        int rank { get; }
        long value { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadScores(string board, Action<IScore[]> callback);
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine
{
    public static class Social
    {
        sealed class NoUser : ILocalUser
        {
            public void Authenticate(Action<bool, string> callback)
            {
                if (callback != null) callback(false, "No social platform is active");
            }

            public bool authenticated { get { return false; } }
            public string id { get { return ""; } }
        }

        static readonly ILocalUser noUser = new NoUser();

        [ModuleInitializer]
        internal static void Hook()
        {
            // Active starts as null and goes back to null on reset, so calls fall back to NoUser,
            // while Unity's Social.Active defaults to a platform picked for the device.
            StandIn.Engine.Resetting += () => { Active = null; };
        }

        // Set by the platform's Activate().
        public static ISocialPlatform Active { get; set; }

        public static ILocalUser localUser { get { return Active != null ? Active.localUser : noUser; } }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (Active != null) Active.ReportScore(score, board, callback);
            else if (callback != null) callback(false);
        }

        public static void LoadScores(string board, Action<IScore[]> callback)
        {
            if (Active != null) Active.LoadScores(board, callback);
            else if (callback != null) callback(new IScore[0]);
        }

        public static void ShowLeaderboardUI()
        {
            if (Active != null) Active.ShowLeaderboardUI();
            else Debug.Log("ShowLeaderboardUI: no social platform is active");
        }
    }
}
