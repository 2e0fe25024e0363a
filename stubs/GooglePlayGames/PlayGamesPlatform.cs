// Stand-in for the Google Play Games plugin for Unity (GooglePlayGames.PlayGamesPlatform,
// BasicApi.Multiplayer real-time classes).
// No Play Games services here: sign-in, when asked, signs in a local player; a quick real-time game
// never connects (the listener hears OnRoomConnected(false)). As the Social platform (after Activate)
// the achievement reports and scores it is given are kept (Reports) and logged, each with its id and value.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Participant
    {
        public string ParticipantId { get; }
        public string DisplayName { get; }
    }

    public interface RealTimeMultiplayerListener
    {
        void OnRoomSetupProgress(float percent);
        void OnRoomConnected(bool success);
        void OnLeftRoom();
        void OnParticipantLeft(Participant participant);
        void OnPeersConnected(string[] participantIds);
        void OnPeersDisconnected(string[] participantIds);
        void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
    }

    public interface IRealTimeMultiplayerClient
    {
        void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener);
        void SendMessageToAll(bool reliable, byte[] data);
        List<Participant> GetConnectedParticipants();
        Participant GetSelf();
        void LeaveRoom();
        bool IsRoomConnected();
    }
}

namespace GooglePlayGames
{
    class NoRealTimeClient : IRealTimeMultiplayerClient
    {
        public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
        {
            Debug.Log("PlayGames RealTime.CreateQuickGame (stand-in): no Play Games service, no room");
            listener?.OnRoomConnected(false);
        }
        public void SendMessageToAll(bool reliable, byte[] data) { }
        public List<Participant> GetConnectedParticipants() => new List<Participant>();
        public Participant GetSelf() => null;
        public void LeaveRoom() { }
        public bool IsRoomConnected() => false;
    }

    class LocalPlayer : ILocalUser
    {
        public bool authenticated { get; private set; }
        public string userName => authenticated ? "Local Player" : string.Empty;
        public string id => authenticated ? "local" : string.Empty;
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            Debug.Log("PlayGamesPlatform.Authenticate (stand-in): signed in as a local player");
            callback?.Invoke(true);
        }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;
        public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform();
        public IRealTimeMultiplayerClient RealTime { get; } = new NoRealTimeClient();
        public ILocalUser localUser { get; } = new LocalPlayer();
        /// <summary>Each report and score given, as "id value", in order.</summary>
        public readonly List<string> Reports = new List<string>();

        /// <summary>Makes this the platform behind UnityEngine.Social.</summary>
        public static PlayGamesPlatform Activate()
        {
            Debug.Log("PlayGamesPlatform.Activate (stand-in)");
            Social.Active = Instance;
            return Instance;
        }

        public void Authenticate(Action<bool> callback, bool silent = false) => localUser.Authenticate(callback);

        public void ReportProgress(string achievementID, double progress, Action<bool> callback) => Keep("ReportProgress", achievementID, progress, callback);
        public void ReportScore(long score, string board, Action<bool> callback) => Keep("ReportScore", board, score, callback);
        public void LoadAchievements(Action<IAchievement[]> callback) => callback?.Invoke(new IAchievement[0]);
        public void ShowAchievementsUI() => Debug.Log("PlayGamesPlatform.ShowAchievementsUI (stand-in): " + Reports.Count + " reports kept");
        public void ShowLeaderboardUI() => Debug.Log("PlayGamesPlatform.ShowLeaderboardUI (stand-in): " + Reports.Count + " reports kept");

        void Keep(string what, string id, double value, Action<bool> callback)
        {
            bool ok = localUser.authenticated;
            if (ok) Reports.Add(id + " " + value);
            Debug.Log("PlayGamesPlatform." + what + " (stand-in) " + id + " " + value + (ok ? ": kept" : ": not signed in"));
            callback?.Invoke(ok);
        }
    }
}
