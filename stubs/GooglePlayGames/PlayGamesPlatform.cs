// Stand-in for the Google Play Games plugin for Unity (GooglePlayGames.PlayGamesPlatform,
// BasicApi.PlayGamesClientConfiguration, BasicApi.Multiplayer real-time classes).
// No Play Games services here: sign-in answers false and a quick real-time game never connects
// (the listener hears OnRoomConnected(false)). As the Social platform (after Activate) its user is
// never signed in and reports answer false.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Participant
    {
        public string ParticipantId { get; }
        public string DisplayName { get; }
        public Participant(string participantId, string displayName) { ParticipantId = participantId; DisplayName = displayName; }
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
            Debug.Log("PlayGames RealTime.CreateQuickGame (stand-in): not signed in, no room");
            listener?.OnRoomConnected(false);
        }
        public void SendMessageToAll(bool reliable, byte[] data) { }
        public List<Participant> GetConnectedParticipants() => new List<Participant>();
        public Participant GetSelf() => null;
        public void LeaveRoom() { }
        public bool IsRoomConnected() => false;
    }

    class NotSignedInUser : ILocalUser
    {
        public bool authenticated => false;
        public string userName => string.Empty;
        public string id => string.Empty;
        public void Authenticate(Action<bool> callback)
        {
            Debug.Log("PlayGamesPlatform.Authenticate (stand-in): not signed in");
            callback?.Invoke(false);
        }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;
        public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform();
        public static bool DebugLogEnabled { get; set; }
        public IRealTimeMultiplayerClient RealTime { get; } = new NoRealTimeClient();
        public ILocalUser localUser { get; } = new NotSignedInUser();

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) => Debug.Log("PlayGamesPlatform.InitializeInstance (stand-in)");

        /// <summary>Makes this the platform behind UnityEngine.Social.</summary>
        public static PlayGamesPlatform Activate()
        {
            Debug.Log("PlayGamesPlatform.Activate (stand-in)");
            Social.Active = Instance;
            return Instance;
        }

        public void Authenticate(Action<bool> callback, bool silent = false) => localUser.Authenticate(callback);

        public void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback?.Invoke(false);
        public void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);
        public void LoadAchievements(Action<IAchievement[]> callback) => callback?.Invoke(new IAchievement[0]);
        public void ShowAchievementsUI() => Debug.Log("PlayGamesPlatform.ShowAchievementsUI (stand-in): not signed in");
        public void ShowLeaderboardUI() => Debug.Log("PlayGamesPlatform.ShowLeaderboardUI (stand-in): not signed in");
    }
}
