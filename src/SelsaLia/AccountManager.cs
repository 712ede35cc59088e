using System;
using System.Collections.Generic;
using UnityEngine;
using VelveVio;

namespace SelsaLia
{
	/// <summary>
	/// The signed-in account: the credentials sent to the lobby and the game server, what the lobby
	/// answers (user UID, auth key, game server list), the chosen game server and the character
	/// being created. One instance lives for the whole run, across scenes.
	/// </summary>
	public class AccountManager
	{
		private static AccountManager _instance = new AccountManager();

		public static AccountManager instance
		{
			get
			{
				return _instance;
			}
		}

		/// <summary>
		/// The account ID: the signed-in Firebase user's id.
		/// </summary>
		public string userID = string.Empty;

		public string userPassWord = string.Empty;

		public ACCOUNT_LOGIN_TYPE loginType = ACCOUNT_LOGIN_TYPE.ALT_LOCAL;

		public ACCOUNT_AGE_TYPE ageType = ACCOUNT_AGE_TYPE.AAT_NONE;

		/// <summary>
		/// When the signed-in account was made and last signed in, as the sign-in service gives them.
		/// </summary>
		public DateTime CreationTime { get; set; }

		public DateTime LastSignInTime { get; set; }

		/// <summary>
		/// Given by the lobby on a successful login.
		/// </summary>
		public int userUID;

		/// <summary>
		/// Given by the lobby; sent back to the game server with the login.
		/// </summary>
		public int authKey;

		/// <summary>
		/// The game servers the lobby lists, in list order.
		/// </summary>
		public List<sServerInfo> gameserverList = new List<sServerInfo>();

		/// <summary>
		/// The chosen game server: an index into gameserverList.
		/// </summary>
		public int currentGameServerIndex;

		/// <summary>
		/// The chosen game server's own index (serverIdx).
		/// </summary>
		public int currentGameServerIdx
		{
			get
			{
				return gameserverList[currentGameServerIndex].serverIdx;
			}
		}

		/// <summary>
		/// The chosen game server's address as a dotted quad.
		/// </summary>
		public string currentGameServer
		{
			get
			{
				return MiroZa.Connector.ToIPString(gameserverList[currentGameServerIndex].addr);
			}
		}

		public int currentGameServerPort
		{
			get
			{
				return gameserverList[currentGameServerIndex].port;
			}
		}

		/// <summary>
		/// The name and the look of the character being created, sent with the new-character
		/// request.
		/// </summary>
		public string createNickName = string.Empty;

		public CharType createCharType = new CharType();
	}
}
