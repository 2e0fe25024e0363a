/*
 * Runs a match over Google Play Games real-time multiplayer. Opening leaves any connected room and
 * requests a quick game with one automatched opponent, and the platform then drives this object
 * through its listener callbacks. On connection, a participant's position in the list decides
 * mastership, and a lost peer or participant closes the match. Outgoing packets are a command byte
 * followed by a binary-serialized object, sent reliably to all participants; incoming ones are
 * split the same way before reaching the shared receive logic.
 */
using UnityEngine;
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using PriveLio.Diagnostics;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

namespace PriveLio.MultiPlayer.GPGS
{
	public class MatchGPGS101 : MatchImplBase, RealTimeMultiplayerListener
	{
		int gameVariant;
		public MatchGPGS101()
		{
		}

		protected override void OpenImpl(int _gameVariant, Action<bool> callback)
		{
			if(PlayGamesPlatform.Instance.RealTime.IsRoomConnected() == true)
				PlayGamesPlatform.Instance.RealTime.LeaveRoom();
			// Minimum and maximum of one automatched opponent give a two-player room, and the
			// variant keeps players of different variants apart.
			PlayGamesPlatform.Instance.RealTime.CreateQuickGame(1, 1, (uint)_gameVariant, this);
		}

		// This function called by external & internal, so don't fire internal callback.
		protected override void CloseImpl(bool opponent)
		{
			Debugger.Log("MatchGPGS101.CloseImpl called");
			// Close has already set the state to NONE before calling this, so the resulting
			// OnLeftRoom does not close again.
			PlayGamesPlatform.Instance.RealTime.LeaveRoom();
		}

		protected override void SendInternalImpl (byte cmd, object msg)
		{
			byte[] pkt = ObjectToByteArray(cmd, msg);
			// True sends reliably, so packets are delivered and arrive in order.
			PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, pkt);
		}

		 void OnAuthenticated(bool success)
		{
			Debugger.Log("MatchGPGS101.OnAuthenticated : " + success);
			Debugger.Assert(State == STATE.OPEN, "MatchGPGS101.OnAuthenticated state:" + State);
			if(success)
			{
				PlayGamesPlatform.Instance.RealTime.CreateQuickGame(1, 1, (uint)gameVariant, this);
			}
			else
			{
				OnOpenInternal(success);
			}
		}

		public void OnRoomSetupProgress(float percent)
		{
			Debugger.Log("MatchGPGS101.OnRoomSetupProgress : " + percent);
		}

		public void OnRoomConnected(bool success)
		{
            Debugger.Log("MatchGPGS101.OnRoomConnected : " + success);
			// A connection that arrives after Close has reset the state is ignored, because Close
			// already reported the open as failed.
			if(State != STATE.OPEN)
				return;
			if(success)
			{
				List<Participant> participants = PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants();
				Match.Me = new Match.User();
				Match.Opponent = new Match.User();
				Debugger.Assert(participants.Count == 2, "MatchGPGS101.OnRoomConencted participant length not 2: " + participants.Count);
				// Mastership follows list position: for ids [A, B], A sets IsMaster true and B
				// sets it false.
				if(participants[0].ParticipantId == PlayGamesPlatform.Instance.RealTime.GetSelf().ParticipantId)
				{
					Match.IsMaster = true;
				}
				else if(participants[1].ParticipantId == PlayGamesPlatform.Instance.RealTime.GetSelf().ParticipantId)
				{
					Match.IsMaster = false;
				}
				else
				{
					Participant me = PlayGamesPlatform.Instance.RealTime.GetSelf();
					Debugger.Assert(false, "MatchGPGS101.OnRoomConencted any match " + me.ParticipantId + "," + participants[0].ParticipantId + "," + participants[1].ParticipantId);
				}
                Debugger.Log("MatchGPGS101.OnRoomConencted IsMaster set : " + Match.IsMaster);
            }
			// Also reached on failure, so the open callback gets false and the state returns to
			// NONE.
			OnOpenInternal(success);
		}

		public void OnLeftRoom()
		{
			Debugger.Log("MatchGPGS101.OnLeftRoom");
			// A leave started by Close finds NONE and stops here; a leave from the platform side
			// closes the match with opponent false.
			if(State != STATE.NONE)
				Platform.SafeCallback(Close, false);
		}

		public void OnParticipantLeft(Participant participant)
		{
			Debugger.Log("MatchGPGS101.OnParticipantLeft : " + participant.DisplayName);
			// The other side leaving or disconnecting closes with opponent true, which tells
			// OnClose listeners the opponent ended the match.
			Close(true);
		}

		public void OnPeersConnected(string[] participantIds)
		{
			Debugger.Log("MatchGPGS101.OnPeersConnected : " + participantIds.Length);
		}

		public void OnPeersDisconnected(string[] participantIds)
		{
			Debugger.Log("MatchGPGS101.OnPeersDisconnected : " + participantIds.Length);
			Close(true);
		}

		public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data)
		{
			// The first byte is the command written by ObjectToByteArray, and the payload starts
			// at offset 1.
			byte cmd = data[0];
			object pkt = ByteArrayToObject(data, 1);
			
			Debugger.Log("MatchGPGS101.OnRealTimeMessageReceived : cmd(" + cmd + ") isReliable(" + isReliable + ") senderId(" + senderId + ") dateLen(" + data.Length + ")");
			OnRecvInternal(cmd, pkt);
		}
	}
}
