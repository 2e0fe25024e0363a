/*
 * Wires the game to push messages on first use: it creates the messaging backend through
 * FIRMImpl.Create, attaches token and message handlers, and restores the opt-in flag from
 * PlayerPrefs. Incoming message data is turned into a Msg and checked against the Wallet. Only
 * messages that pass reach the onMsgReceived subscribers, and ProcessGainItem then credits the
 * item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PriveLio;
using PriveLio.Diagnostics;
using System.Xml.Serialization;
using System.Xml.Schema;
using Firebase.Analytics;

namespace SeltaVex
{
	public static class Push
	{
		public class Msg
		{
			/// <summary>
			/// Starts true and is cleared only at the end of the constructor, so every early return
			/// leaves the message marked as wrong.
			/// </summary>
			private bool isWrong = true;
			public bool IsWrong { get { return isWrong; } }
			public string title;
			public string desc;
			public string item;
			public int amount;

			public Msg(IDictionary<string, string> dic)
			{
				isWrong = true;

				// A missing title, desc or item key throws from the indexer. Only the item lookup
				// and the amount checks below set the flag.
				title = dic["title"];
				desc  = dic["desc"];
				item  = dic["item"];

				InventoryItem inventoryItem = Wallet.Get(item);
				if (null == inventoryItem) {
					Debugger.Assert(false, "SeltaVex.Push _ itemKey is wrong");
					return;
				}

				int amount_ = -1;
				try {
					amount_ = int.Parse(dic["amount"]);
				}
				catch (System.FormatException) {
					Debugger.Assert(false, "SeltaVex.Push _ amount value _ wrong format");
					return;
				}
				catch (System.OverflowException) {
					Debugger.Assert(false, "SeltaVex.Push _ amount value _ overflow");
					return;
				}
				catch (KeyNotFoundException) {
					Debugger.Assert(false, "SeltaVex.Push _ amount value _ missing");
					return;
				}

				// The amount must be positive: "3" gives 3, while "0" or "-5" are rejected.
				if (0 >= amount_) {
					Debugger.Assert(false, "SeltaVex.Push _ item amount <= 0");
					return;
				}
				amount = amount_;

				isWrong = false;
			}
		}


		private static FIRMImpl impl = null;
		private static bool enable = false;
		/// <summary>
		/// A multicast delegate that receives only messages whose IsWrong is false.
		/// </summary>
		private static Action<Msg> onMsgReceived = null;

		private static void ProcessMessageData(IDictionary<string, string> dic)
		{
			Msg msg = new Msg(dic);
			if (true == msg.IsWrong) {
				Debugger.Assert(false, "---- SeltaVex.Push _  Message is wrong format");
				return;
			}

			if (null != onMsgReceived) {
				onMsgReceived(msg);
			}
		}

		private static EventHandler<Firebase.Messaging.TokenReceivedEventArgs> tokenReceivedHandler = null;
		private static EventHandler<Firebase.Messaging.MessageReceivedEventArgs> messageReceivedHandler = null;
		private static void OnFIRMessageReceived(object sender, Firebase.Messaging.MessageReceivedEventArgs args)
		{
			// Messages without a data payload are ignored.
			if (null != args.Message.Data) {
				ProcessMessageData(args.Message.Data);
			}
		}

		private static void OnFIRTokenReceived(object sender, Firebase.Messaging.TokenReceivedEventArgs token)
		{
			Debugger.Log("devicetoken : " + token.Token);
			DWATTHelper.logEvent("devicetoken", token.Token);
		}

		/// <summary>
		/// Runs once, before the first access to any Push member. The handlers are kept in
		/// tokenReceivedHandler and messageReceivedHandler so the same delegate instances stay
		/// available.
		/// </summary>
		static Push()
		{
			if (null == impl) {
				impl = FIRMImpl.Create();
				if (null == tokenReceivedHandler) {
					tokenReceivedHandler = OnFIRTokenReceived;
				}
				impl.AddTokenReceivedEvent(tokenReceivedHandler);

				if (null == messageReceivedHandler) {
					messageReceivedHandler = OnFIRMessageReceived;
				}
				impl.AddMessageHandler(messageReceivedHandler);
			}

			int iEnable = PlayerPrefs.GetInt("push_noti", 0);
			// Assigning through the Enable setter rewrites PlayerPrefs and sends the value to
			// analytics on every start. A missing key reads as 0, so the default is off.
			Enable = (1 == iEnable)? true: false;
		}

		public static bool Enable
		{
			get { return enable; }
			set
			{
				enable = value;

				int iEnable = (true == enable) ? 1: 0;
				// Stores 1 for on and 0 for off, the same encoding the static constructor reads
				// back.
				PlayerPrefs.SetInt("push_noti", iEnable);
				FirebaseAnalytics.SetUserProperty("noti", GetNotificationValue());
			}
		}
		private static string GetNotificationValue()
		{
			if (true == enable) {
				return "1";
			}
			else if (false == enable) {
				return "0";
			}
			else {
				Debugger.Assert(false, "SeltaVex.Push enable error");
				return "0";
			}
		}

		/// <summary>
		/// Adds the amount to the wallet, then saves it.
		/// </summary>
		public static void ProcessGainItem(Msg msg)
		{
			Wallet.Gain(msg.item, msg.amount);
			Wallet.Save();
		}

		public static void AddMessageHandler(Action<Msg> handler)
		{ onMsgReceived += handler; }

		public static void RemoveMessageHandler(Action<Msg> handler)
		{ onMsgReceived -= handler; }
	}
}
