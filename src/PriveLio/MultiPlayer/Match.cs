using UnityEngine;
using System;

namespace PriveLio.MultiPlayer
{
	public static class Match
	{
		/// <summary>
		/// Message object is a C# object with [System.Serialize].
		/// Support primitive type(int,float,bool,string..) or struct/class [System.Serialize].
		/// </summary>
		public static event Action<object> OnSend;
		public static event Action<object> OnRecv;
		public static event Action<object> OnFin;
		public static event Action<bool> OnClose;

		[Serializable]
		public class User
		{
			public object userData;
			public bool ready;
			public int rematchAnswer;	// 0:no answer
		}
		public static User Me;
		public static User Opponent;

		static bool isMaster;
		public static bool IsMaster
		{
			get { return isMaster; }
			set { isMaster = value; }
		}
		public static int gameVariant = 0;

		static MatchImplBase impl;

		public static string TypeName
		{
			get
			{
				return impl.GetType().FullName;
			}
		}

		public static void SetActive(MatchImplBase _impl)
		{
			Diagnostics.Debugger.Log("Match.SetActive : " + _impl.GetType().FullName);
			if(impl != null)
			{
				impl.OnRecv -= FireOnRecv;
				impl.OnFin -= FireOnFin;
				impl.OnClose -= FireOnClose;
			}
			impl = _impl;
			impl.OnRecv += FireOnRecv;
			impl.OnFin += FireOnFin;
			impl.OnClose += FireOnClose;
		}

		public static void InitUser()
		{
			Diagnostics.Debugger.Assert(Me != null, "Match101.InitUser :: Me. is null");
			Diagnostics.Debugger.Assert(Opponent != null, "Match101.InitUser :: Me. is null");

			Me.ready = false;
			Me.rematchAnswer = 0;
			Opponent.ready = false;
			Opponent.rematchAnswer = 0;
		}
		
		/// <summary>
		/// 매칭 시스템이 열려 있는지 체크.
		/// </summary>
		public static bool IsOpen
		{
			get
			{
				return impl.IsOpen;
			}
		}
		
		public static void Open(int _gameVariant, Action<bool> callback)
		{
			gameVariant = _gameVariant;
			impl.Open(_gameVariant, callback);
		}

		/// <summary>
		/// 매칭 시 마다 1회 호출해 주어야 함.
		/// </summary>
		/// <param name="userData">User data.</param>
		/// <param name="callback">Callback.</param>
		public static void Ready(object userData, object pkt, Action<User, object> callback)
		{
			impl.Ready(userData, pkt, callback);
		}

		public static void Send(object msg)
		{
			impl.Send(msg);
			FireOnSend(msg);
		}

		// 이후 Open으로 돌아가나, 방 정보 및 id 값은 유지됨.
		public static void ReMatch(bool answer, Action<bool> callback)
		{
			impl.ReMatch(answer, callback);
		}

		// 이후 Open을 통해 새로운 매치에 참여거나 매치를 시작할 수 있음
		public static void Close(bool opponent)
		{
			impl.Close(opponent);
		}

		public static void Fin(object pkt)
		{
			impl.Fin(pkt);
		}

		static void FireOnSend(object msg)
		{
			if(OnSend != null)
				OnSend(msg);
		}

		static void FireOnRecv(object msg)
		{
			if(OnRecv != null)
				OnRecv(msg);
		}

		static void FireOnFin(object msg)
		{
			if(OnFin != null)
				OnFin(msg);
		}

		static void FireOnClose(bool opponent)
		{
			if(OnClose != null)
				OnClose(opponent);
		}
	}
}
