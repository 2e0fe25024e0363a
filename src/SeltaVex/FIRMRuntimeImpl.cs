/*
 * Forwards each call directly to the static FirebaseMessaging API. Handlers attach to its static
 * MessageReceived and TokenReceived events, and DoAction does nothing.
 */
using System;
using UnityEngine;

namespace SeltaVex
{
	public class FIRMRuntimeImpl : FIRMImpl
	{
		public FIRMRuntimeImpl()
		{}

		public override void Subscribe(string topic)
		{ Firebase.Messaging.FirebaseMessaging.Subscribe(topic); }

		public override void UnSubscribe(string topic)
		{ Firebase.Messaging.FirebaseMessaging.Unsubscribe(topic); }

		public override void RemoveMessageHandler(System.EventHandler<Firebase.Messaging.MessageReceivedEventArgs> handler)
		{ Firebase.Messaging.FirebaseMessaging.MessageReceived -= handler; }

		public override void AddTokenReceivedEvent(System.EventHandler<Firebase.Messaging.TokenReceivedEventArgs> handler)
		{ Firebase.Messaging.FirebaseMessaging.TokenReceived += handler; }

		public override void AddMessageHandler(System.EventHandler<Firebase.Messaging.MessageReceivedEventArgs> handler)
		{ Firebase.Messaging.FirebaseMessaging.MessageReceived += handler; }

		public override void DoAction() {}
	}
}
