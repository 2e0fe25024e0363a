// Stand-in for Firebase Cloud Messaging (Firebase.Messaging: FirebaseMessaging, FirebaseMessage and
// the event argument classes). No push service here: a message arrives only when the host hands one
// to Deliver (as the service would); topic subscriptions are logged.
using System;
using System.Collections.Generic;

namespace Firebase.Messaging
{
    public class FirebaseMessage
    {
        public IDictionary<string, string> Data { get; set; }
    }

    public sealed class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; }
        public MessageReceivedEventArgs(FirebaseMessage msg) { Message = msg; }
    }

    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; }
    }

    public static class FirebaseMessaging
    {
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public static void Subscribe(string topic) => UnityEngine.Debug.Log("FirebaseMessaging.Subscribe " + topic);
        public static void Unsubscribe(string topic) => UnityEngine.Debug.Log("FirebaseMessaging.Unsubscribe " + topic);
        public static void Deliver(FirebaseMessage msg) => MessageReceived?.Invoke(null, new MessageReceivedEventArgs(msg));
    }
}
