/*
 * Stands in for a real room inside the editor: opening succeeds one second later with this side as
 * master, and each sent packet comes back one second later as if the opponent had sent it.
 */
using UnityEngine;
using System;

namespace PriveLio.MultiPlayer.Editor
{
	public class MatchEditor101 : MatchImplBase
	{
		protected override void OpenImpl(int _gameVariant, Action<bool> callback)
		{
			Debug.Log("MatchEditor101.OpenImpl");
			Match.Me = new Match.User();
			Match.Opponent = new Match.User();
			Match.IsMaster = true;
			TaskManager.DoSecondsAfter(()=>
			{
				OnOpenInternal(true);
			}, 1f);
		}

		protected override void CloseImpl(bool opponent)
		{
			Debug.Log("MatchEditor101.CloseImpl");
        }
		
		protected override void SendInternalImpl (byte cmd, object msg)
		{
			Debug.Log("MatchEditor101.SendInternalImpl : " + (PACKET)cmd);
			TaskManager.DoSecondsAfter(()=>
			{
				if(cmd == (byte)PACKET.READY)
				{
					ReadyPacket pkt = msg as ReadyPacket;
					Match.Me.userData = pkt.userData;
					Match.Opponent.userData = pkt.userData;
				}
				// FIN is not looped back, because the master has already finished locally and a
				// received FIN asserts non-master.
				if(cmd != (byte)PACKET.FIN)
					OnRecvInternal(cmd, msg);
			}, 1f);
		}
	}

}
