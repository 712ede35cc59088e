/*
 * Drives client networking from a persistent Unity object. Each frame, Update hands the shared
 * wait list to Connector, which processes received packets. Connect and SendProtocol start
 * coroutines that wait for a connection or a reply. A synchronous request adds its expected reply
 * byte to the wait list. Its coroutine polls until that byte is gone and then runs the caller's
 * callback. Only one SendProtocol wait is tracked at a time, and a new call cancels the old one.
 */
namespace MiroZa
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	public class NetworkManager : MonoSingleton<NetworkManager> 
	{
		public bool isPause;
		private float connectWaitTime;
		List<byte> _recvProtocol = new List<byte>();
		/// <summary>
		/// Holds the reply protocol bytes that synchronous requests are waiting on. Connector's
		/// receive calls get it by reference, so they can remove an entry and end that wait.
		/// </summary>
		List<byte> _waitProtocolList = new List<byte>();

		public enum E_CONNECT
		{
			E_CONNECT_LOBBY,
			E_CONNECT_GAMESERVER,
		}

		public delegate void WaitConnectCallback();

		Coroutine runWaiting;
		Param runWaitingParam;

		public class Param
		{
			public byte protocol;
			public Connector.ProcessCommandEnd callback;
			public bool isAsync = true;
		}

		void Start()
		{
		}

		public override void Init()
		{
			DontDestroyOnLoad(gameObject);
		}

		void Update()
		{
			if (Connector.Instance == null)
				return;

			_recvProtocol.Clear();

			// Receive handling runs even while paused; only the execution step below is skipped
			// when isPause is set.
			Connector.Instance.UpdateRecvProcs(ref _waitProtocolList);

			if(isPause == true)
				return;

			Connector.Instance.ExcuteRecvProcs(ref _waitProtocolList);
		}

		/// <summary>
		/// Coroutines are started by name, so the strings must match the method names exactly. An
		/// unlisted enum value starts nothing, yet the method still returns true.
		/// </summary>
		public bool Connect(E_CONNECT eConnect, WaitConnectCallback callback)
		{
			
			switch(eConnect)
			{
			case E_CONNECT.E_CONNECT_LOBBY: // 로비 서버 접속
				StartCoroutine("CoroutineWaitConnect", callback);
				break;
			case E_CONNECT.E_CONNECT_GAMESERVER: // 게임 서버 접속
				StartCoroutine("CoroutineWaitConnectGame", callback);
				break;
			}

			return true;
		}

		/// <summary>
		/// Returns false for protocols with no case below, without sending or waiting. recvProtocol
		/// defaults to G2C_END, so a synchronous call that omits it waits on that byte.
		/// </summary>
		public bool SendProtocol(C2G_PROTOCOL protocol, bool isAsync, Connector.ProcessCommandEnd callback = null, G2C_PROTOCOL recvProtocol = G2C_PROTOCOL.G2C_END)
		{
			switch (protocol)
			{
			case C2G_PROTOCOL.C2L_ENTERLOBBY:
				Network_Send.Instance.C2L_EnterLobby_Packet();
				break;

			case C2G_PROTOCOL.C2G_LOGIN_EX:
				Network_Send.Instance.C2G_Login_Packet();
				break;

			case C2G_PROTOCOL.C2G_NEWPC:
				Network_Send.Instance.C2G_NewPc_Packet();
				break;

			case C2G_PROTOCOL.C2G_LOADPC:	// 게임 시작
				Network_Send.Instance.C2G_LoadPc_Packet();
				break;

			case C2G_PROTOCOL.C2G_START:
				Network_Send.Instance.C2G_Start_Packet();
				break;

			case C2G_PROTOCOL.C2G_RESTART:
				Network_Send.Instance.C2G_RESTART_Packet();
				break;
			
			case C2G_PROTOCOL.C2G_ETC:
				Network_Send.Instance.C2G_Enter_GoldDungeon_Packet(GOLD_DUNGEON_DIFFICULY.GDD_0);
				break;
			default:
				{
					return false;
				}
			}

			Param param = new Param();
			
			param.protocol = (byte)recvProtocol;
			param.callback = callback;
			param.isAsync = isAsync;

			// Stopping the previous wait without removing its byte would leave a stale entry in
			// the list. A later wait on the same reply could then end early or hang.
			if (runWaiting != null)
			{
				if (runWaitingParam != null && runWaitingParam.isAsync == false)
					_waitProtocolList.Remove(runWaitingParam.protocol);
				StopCoroutine(runWaiting);
				runWaiting = null;
			}

			runWaitingParam = param;
			runWaiting = StartCoroutine("CoroutineProcess", param);
			
			return true;
		}

		/// <summary>
		/// An async request runs its callback at once, within the StartCoroutine call. A
		/// synchronous one yields each frame until its byte leaves _waitProtocolList.
		/// </summary>
		IEnumerator CoroutineProcess(Param param)
		{
			if (param.isAsync == false)
			{
				_waitProtocolList.Add(param.protocol);

				while (_waitProtocolList.Contains(param.protocol))
					yield return null;

				if (param.callback != null)
					param.callback();
			}
			else
			{
				if (param.callback != null)
					param.callback();
			}

			runWaiting = null;
		}

		/// <summary>
		/// Disconnects any current connection and waits until it is fully down before connecting to
		/// the lobby. It has no timeout, so the callback runs only once a connection succeeds.
		/// </summary>
		IEnumerator CoroutineWaitConnect(WaitConnectCallback callback)
		{
			if (Connector.Instance != null)
			{
				Connector.Instance.Disconnect();

				while (Connector.Instance.IsConnected)
					yield return null;
			}

			Connector.ConnectLobby();

			while (Connector.Instance.IsConnected == false)
				yield return null;

			callback();
		}

		IEnumerator CoroutineWaitConnectGame(WaitConnectCallback callback)
		{
			// Lobby
			if (Connector.Instance != null)
			{
				Connector.Instance.Disconnect();

				while (Connector.Instance.IsConnected)
                {
                    Debug.Log("디스커넥트처리확인");
                    yield return null;

                }
			}

            connectWaitTime = 0;
            Connector.ConnectGame();

            // If no connection comes within 10 seconds of accumulated frame time, this shows the
            // server select connect page and ends the coroutine without calling the callback.
            while (Connector.Instance.IsConnected == false)
            {
                connectWaitTime += Time.deltaTime;
                if (connectWaitTime >= 10.0f)
                {
                    UIServerSelect_mobile.instance.connectPage.SetActive(true);
                    connectWaitTime = 0;
                    Debug.Log("Server Disconnect");
                    Debug.Log("Server Connect Time : " + connectWaitTime);

                    yield break;
                    
                }

                yield return null;
            }


            callback();
		}

		protected void OnApplicationQuit()
		{
			if (Connector.Instance != null)
				Connector.Instance.Disconnect();
		}
		
		/// <summary>
		/// This wait is not stored in runWaiting, so SendProtocol does not cancel it. Its byte
		/// stays in the wait list until something removes it.
		/// </summary>
		public void CharDelete(int pID, Connector.ProcessCommandEnd callback = null, G2C_PROTOCOL recvProtocol = G2C_PROTOCOL.G2C_END)
		{
			Network_Send.Instance.C2G_DELETEPC_Packet(pID);

			Param param = new Param();
			
			param.protocol = (byte)recvProtocol;
			param.callback = callback;
			param.isAsync = false;

			StartCoroutine("CoroutineProcess", param);
		}
	}
}
