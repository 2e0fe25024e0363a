/*
 * Holds the match protocol shared by every transport: a state machine over STATE, the ready
 * handshake, finishing, rematch voting and the byte framing of packets. Public calls move the
 * state and send a packet through SendInternalImpl, while subclasses report back through
 * OnOpenInternal and OnRecvInternal. The state is static, so all instances share one match at a
 * time. Match.Me and Match.Opponent must exist before Ready is called or any packet is received.
 * Callbacks are stored until the step they wait for completes and are cleared when used or on
 * Close.
 */
using UnityEngine;
using PriveLio.Diagnostics;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace PriveLio.MultiPlayer
{
	public class MatchImplBase
	{
		public enum STATE
		{
			NONE,
			OPEN,
			OPENED,
			READY,
			PLAY,
			FIN,
			REMATCH,
		}

		[Serializable]
		public class ReadyPacket
		{
			public object userData;
			public object message;
		}

		/// <summary>
		/// Binds only what a match's packets carry: primitives, strings and the game's own
		/// [Serializable] types (ReadyPacket and the messages); a packet naming any other type is refused.
		/// </summary>
		class PacketBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				Type type = Type.GetType(typeName); // this assembly and the core library, the only ones allowed
				// A core-library array such as int[] is refused here, while an enum or class from
				// this assembly passes when it is serializable.
				if (type == null || !(type.IsPrimitive || type == typeof(string) || (type.Assembly == typeof(MatchImplBase).Assembly && type.IsSerializable)))
					throw new SerializationException("Match packet type not allowed : " + typeName);
				return type;
			}
		}
		
		/// <summary>
		/// Static, so the state is shared by all instances and carries across a Match.SetActive
		/// switch.
		/// </summary>
		static STATE state;
		
		/// <summary>
		/// Kept from a READY that arrives before the local Ready, so Ready can hand it to the
		/// callback later.
		/// </summary>
		protected object opponentReadyMessage;
		public Action<object> OnRecv;
		public Action<object> OnFin;
		public Action<bool> OnClose;
		protected Action<bool> openCallback;
		protected Action<Match.User, object> readyCallback;
		protected Action<bool> rematchCallback;

		public static STATE State
		{
			get { return state; }
			private set {
				Debug.Log("Match101.Set state called : " + state + "->" + value);
				state = value;
			}
		}
		
		public bool IsOpen
		{
			get
			{
				return state >= STATE.OPENED;
			}
		}

		public void Open(int _gameVariant, Action<bool> callback)
		{
			Debugger.Assert(state == STATE.NONE, "Match101.Open state:" + state);
			Debugger.Assert(callback != null);
			openCallback = callback;
			// The state becomes OPEN before OpenImpl, so an implementation that reports back
			// synchronously still passes the OPEN assertion in OnOpenInternal.
			State = STATE.OPEN;
			OpenImpl(_gameVariant, callback);
		}

		protected virtual void OpenImpl(int _gameVariant, Action<bool> callback)
		{
			Debugger.Assert(false, "MatchImplBase.OpenImpl called");
		}
		
		protected void OnOpenInternal(bool success)
		{
			Debugger.Assert(state == STATE.OPEN, "Match101.OnOpenInternal state: " + state);
			Debugger.Assert(openCallback != null, "MatchImplBase.OnOpenInternal : openCallback is null");
			// From OPEN, success leads to OPENED and failure back to NONE, so a failed open can be
			// retried with Open.
			if (State != STATE.OPENED)
				State = success ? STATE.OPENED : STATE.NONE;
			Platform.SafeCallback(openCallback, success);
			// Cleared so a later Close does not report false for an open that has already been
			// reported.
			openCallback = null;
		}
		public void Close(bool opponent)
		{
			Debugger.Log("Match101.Close called " + state);
			if(state != STATE.NONE)
			{
				// NONE is set before the callbacks and CloseImpl run, so a re-entrant Close, such
				// as one from a leave notification, does nothing.
				state = STATE.NONE;
				// A pending open is reported as failed; pending ready and rematch callbacks are
				// dropped without being called.
				Platform.SafeCallback(openCallback, false);
				openCallback = null;
				readyCallback = null;
				rematchCallback = null;
				OnClose(opponent);
				CloseImpl(opponent);
			}
		}
		protected virtual void CloseImpl(bool opponent)
		{
			Debugger.Assert(false, "MatchImplBase.CloseImpl called");
		}

		public void Ready(object userData, object pkt, Action<Match.User, object> callback)
		{
			Debugger.Assert(state > STATE.OPEN, "Match101.Ready state:" + state);
			Debugger.Log("Match101.Ready called " + state);
			Match.Me.userData = userData;
			// Me.ready is set first, so a READY from the opponent arriving later sees both sides
			// ready and completes the handshake itself.
			Match.Me.ready = true;
			ReadyPacket readyPacket = new ReadyPacket();
			readyPacket.userData = userData;
			readyPacket.message = pkt;
			SendInternal((byte)PACKET.READY, readyPacket);
			State = STATE.READY;
			readyCallback = callback;

			// If the opponent's READY came first, this side completes the handshake: the state
			// becomes PLAY at once and the callback runs a frame later with the stored message.
			if (Match.Opponent.ready == true)
			{
				Debugger.Assert(readyCallback != null);
				Debugger.Assert(opponentReadyMessage != null);
				State = STATE.PLAY;
				TaskManager.DoNextFrame(()=>
				{
					readyCallback(Match.Opponent, opponentReadyMessage);
					readyCallback = null;
				}, 1);
			}
		}
		
		public void Send(object msg)
		{
			// Gameplay messages use the PLAY command, which the receiver passes to OnRecv.
			SendInternal((byte)PACKET.PLAY, msg);
		}
		
		void SendInternal(byte cmd, object msg)
		{
			Debugger.Log("Match101.Send : cmd(" + cmd + "), msg type" + msg.GetType().FullName);
			SendInternalImpl(cmd, msg);
		}
		
		protected virtual void SendInternalImpl(byte cmd, object msg)
		{
			Debugger.Assert(false, "MatchImplBase.SendInternalImpl called");
		}

		public void Fin(object pkt)
		{
			Debugger.Assert(state == STATE.PLAY, "Match101.Fin state is not PLAY : " + state);
			Debugger.Log("Match101.Fin isMaster("+Match.IsMaster +"), pkt("+pkt.GetType().FullName+")");
			// Only the master ends a match. A non-master asks with REQFIN, and the master's Fin
			// sends FIN and finishes locally, so both sides reach FIN with the same packet.
			if(Match.IsMaster == false)
			{
				SendInternal((byte)PACKET.REQFIN, pkt);
			}
			else
			{
				SendInternal((byte)PACKET.FIN, pkt);
				FinInternal(pkt);
			}
		}

		protected void FinInternal(object msg)
		{
			Debugger.Assert(state == STATE.PLAY, "Match101.FinInternal state is not PLAY : " + state);
			State = STATE.FIN;
			if(OnFin != null)
				OnFin(msg);
		}

		public void ReMatch(bool answer, Action<bool> callback)
		{
			Debugger.Assert(state == STATE.FIN);
			Debugger.Log("Match101.ReMatch , state " + state);
			State = STATE.REMATCH;

			/*
			1:yes
			2:no
			*/
			Match.Me.rematchAnswer = (answer == true) ? 1 : 2;
					
			rematchCallback = callback;
			SendInternal((byte)PACKET.REMATCH, Match.Me.rematchAnswer);
			// If the opponent has already answered, this side settles the vote: rematch only when
			// both answered 1, so 1 and 2 give false. Either way the state returns to OPENED, and
			// the ready flags and answers are reset for the next Ready.
			if (Match.Opponent.rematchAnswer == 1 || Match.Opponent.rematchAnswer == 2)
			{
				bool rematch = (Match.Me.rematchAnswer == 1 && Match.Opponent.rematchAnswer == 1);
				State = STATE.OPENED;
				Match.InitUser();
				Platform.SafeCallback(rematchCallback, rematch);
				rematchCallback = null;
			}
		}

		protected void OnRecvInternal(byte cmd, object msg)
		{
			Debugger.Log("Match101.OnRecvInternal : " + (PACKET)cmd);

			PACKET packet = (PACKET)cmd;
			switch(packet)
			{
				case PACKET.READY:
				{
					ReadyPacket pkt = msg as ReadyPacket;
					Debugger.Assert(pkt != null, "OnRealTimeMessageReceived.packet is null:" + msg.GetType().FullName);
					Debugger.Assert(Match.Me != null, "OnRealTimeMessageReceived.PACKET.READY me null");
					Debugger.Assert(Match.Opponent != null, "OnRealTimeMessageReceived.PACKET.READY opponent null");
					Debugger.Assert(State == STATE.OPENED || State == STATE.READY, "OnRealTimeMessageReceived opened nor ready" + State);
					Match.Opponent.ready = true;
					Match.Opponent.userData = pkt.userData;
					opponentReadyMessage = pkt.message;
					// If the local Ready came first, the handshake completes here, synchronously,
					// rather than on the next frame.
					if (Match.Me.ready == true)
					{
						Debugger.Assert(readyCallback != null, "OnRealTimeMessageReceived.readycallback is null");
						State = STATE.PLAY;
						readyCallback(Match.Opponent, pkt.message);
						readyCallback = null;
					}
				}
				break;
				case PACKET.FIN:
				{
					// Only a non-master should receive FIN, sent by the master's Fin.
					Debugger.Assert(Match.IsMaster == false);
					FinInternal(msg);
				}
				break;
				case PACKET.REQFIN:
				{
					Debugger.Assert(Match.IsMaster == true);
					// A repeated REQFIN after finishing is only logged, so Fin's PLAY assertion is
					// not hit.
					if(State == STATE.PLAY)
						Fin(msg);
					else
						Debug.LogWarning("Match101.OnRealTimeMessageReceived : packet.reqfin dupplicated" + State);
				}
				break;
				case PACKET.REMATCH:
				{
					Debugger.Assert(State == STATE.FIN || State == STATE.REMATCH);
					// 1 means yes and 2 means no, as set in ReMatch; the value arrives as a boxed
					// int.
					int rematchAnswer = (int)msg;
					Debugger.Assert(rematchAnswer != 0, "MatchImplBase.OnRecv[Packet.REMATCH] Recieve message must 1 or 2,msg is" + rematchAnswer);
					Match.Opponent.rematchAnswer = rematchAnswer;
					// A nonzero local answer means ReMatch already ran here, so this side settles
					// the vote by the same rule.
					if (Match.Me.rematchAnswer != 0)
					{
						bool rematch = (Match.Me.rematchAnswer == 1 && Match.Opponent.rematchAnswer == 1);
						State = STATE.OPENED;
						Match.InitUser();
						Platform.SafeCallback(rematchCallback, rematch);
						rematchCallback = null;
					}
				}
				break;
				case PACKET.PLAY:
				OnRecv(msg);
				break;
				default:
				Debugger.Assert(false, "Match101.OnReceive Unknown command : " + cmd);
				break;
			}

		}

		/// <summary>
		/// Frame layout is one command byte followed by the BinaryFormatter payload, for example
		/// the PLAY byte then the serialized message.
		/// </summary>
		public static byte[] ObjectToByteArray(byte cmd, object obj)
		{
			BinaryFormatter bf = new BinaryFormatter();
			using(var ms = new MemoryStream())
			{
				ms.WriteByte(cmd);
				bf.Serialize(ms, obj);
				return ms.ToArray();
			}
		}

		public static object ByteArrayToObject(byte[] arrBytes, int offset)
		{
			using(var memStream = new MemoryStream())
			{
				var binForm = new BinaryFormatter();
				// The binder limits which types the payload may name.
				binForm.Binder = new PacketBinder();
				// Only the bytes from offset to the end are copied and then rewound, which skips
				// the command byte when offset is 1.
				memStream.Write(arrBytes, offset, arrBytes.Length - offset);
				memStream.Seek(0, SeekOrigin.Begin);
				var obj = binForm.Deserialize(memStream);
				return obj;
			}
		}
	}
}
