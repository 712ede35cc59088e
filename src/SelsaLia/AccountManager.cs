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

		private string _userID = string.Empty;

		/// <summary>
		/// The account ID. Setting it marks a sign-in: LastSignInTime becomes now, and the first
		/// time an ID is seen on this device its CreationTime is stored in PlayerPrefs.
		/// </summary>
		public string userID
		{
			get
			{
				return _userID;
			}
			set
			{
				_userID = value;
				LastSignInTime = DateTime.Now;
				string key = "ACCOUNT_CREATION_" + _userID;
				long ticks;
				if (!long.TryParse(PlayerPrefs.GetString(key, string.Empty), out ticks))
				{
					ticks = LastSignInTime.Ticks;
					PlayerPrefs.SetString(key, ticks.ToString());
				}
				CreationTime = new DateTime(ticks);
			}
		}

		public string userPassWord = string.Empty;

		public ACCOUNT_LOGIN_TYPE loginType = ACCOUNT_LOGIN_TYPE.ALT_LOCAL;

		public ACCOUNT_AGE_TYPE ageType = ACCOUNT_AGE_TYPE.AAT_NONE;

		public DateTime CreationTime { get; private set; }

		public DateTime LastSignInTime { get; private set; }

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
