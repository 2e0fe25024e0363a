/*
 * Base messaging backend whose virtual members all do nothing. Create is the only factory, and it
 * always returns a FIRMRuntimeImpl.
 */
using System;
using UnityEngine;

namespace SeltaVex
{
	public class FIRMImpl
	{
		public FIRMImpl()
		{}

		public static FIRMImpl Create()
		{
			return new FIRMRuntimeImpl();
		}

		public virtual void Subscribe(string topic) {}
		public virtual void UnSubscribe(string topic) {}
		public virtual void RemoveMessageHandler(System.EventHandler<Firebase.Messaging.MessageReceivedEventArgs> handler) {}
		public virtual void AddTokenReceivedEvent(System.EventHandler<Firebase.Messaging.TokenReceivedEventArgs> handler) {}
		public virtual void AddMessageHandler(System.EventHandler<Firebase.Messaging.MessageReceivedEventArgs> handler) {}
		public virtual void DoAction() {}
	}
}
