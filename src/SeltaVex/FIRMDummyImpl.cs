/*
 * Keeps topic subscription state in a dictionary and holds message and token handlers in its own
 * delegates, with no Firebase registration. DoAction is the only path that raises anything: it
 * builds an empty FirebaseMessage and passes it to whatever message handlers are attached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SeltaVex
{
	public class FIRMDummyImpl : FIRMImpl
	{
		/// <summary>
		/// Maps a topic name to whether it is subscribed; calling UnSubscribe on an unknown topic
		/// still records it, with false.
		/// </summary>
		Dictionary<string, bool> topics = new Dictionary<string, bool>();
		EventHandler<Firebase.Messaging.MessageReceivedEventArgs> messageHandler = null;
		EventHandler<Firebase.Messaging.TokenReceivedEventArgs> tokenHandler = null;

		public FIRMDummyImpl()
		{}

		public override void Subscribe(string topic)
		{
			if (false == topics.ContainsKey(topic)) {
				topics.Add(topic, true);
			}
			else {
				topics[topic] = true;
			}
		}

		public override void UnSubscribe(string topic)
		{
			if (false == topics.ContainsKey(topic)) {
				topics.Add(topic, false);
			}
			else {
				topics[topic] = false;
			}
		}

		public override void RemoveMessageHandler(System.EventHandler<Firebase.Messaging.MessageReceivedEventArgs> handler) { messageHandler -= handler; }
		/// <summary>
		/// Token handlers are stored but nothing in this class ever invokes them.
		/// </summary>
		public override void AddTokenReceivedEvent(System.EventHandler<Firebase.Messaging.TokenReceivedEventArgs> handler) { tokenHandler += handler; }
		public override void AddMessageHandler(System.EventHandler<Firebase.Messaging.MessageReceivedEventArgs> handler) { messageHandler += handler; }

		public override void DoAction() 
		{
			// With no handler attached, DoAction does nothing and logs nothing.
			if (null != messageHandler) {
				Firebase.Messaging.FirebaseMessage firemsg = new Firebase.Messaging.FirebaseMessage();
				messageHandler(this, new Firebase.Messaging.MessageReceivedEventArgs(firemsg));
				UnityEngine.Debug.Log("call event handler");
			}
		}
	}
}
