/*
 * Runs the mobile sign-in and server choice flow. Start launches CheckLogin, which resumes the
 * sign-in method saved under LOGIN_TYPE or shows the method choices. LoginProcess signs in through
 * FireBaseManager and waits for it to finish. It then asks a web endpoint whether the user is
 * registered, and either connects to the lobby or shows the access terms. OnRecvServerList picks
 * the current game server from the saved index, ClickConnect sends the game login, and server
 * entries attach themselves to the grid through AddServerListObj.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Firebase.Auth;

public class UIServerSelect_mobile : MonoBehaviour
{

	private static UIServerSelect_mobile _instance = null;
	public static UIServerSelect_mobile instance { get { return _instance; } }

	public GameObject[] arrServerList;
	public GameObject connectPage;
	public UIButton connectBtn;

	public UILabel idLabel;

	public UILabel ipLabel;

	public GameObject selectPage;

	public GameObject startBtn;
	public GameObject severBtnBox;
	
	public UILabel selectServerLabel;

	public GameObject serverSelectPage;
	public UILabel mainGameServerLabel;
	public GameObject qaServerIP;

	public GameObject accessTermsObj;
	public GameObject backgroundObj;
	public GameObject serverListGrid;

	private GameObject accessTermsCheckObj;

	public GameObject serverIPPage;


	private string _userID = string.Empty;
	public string userID
	{
		get { return _userID; }
		set { _userID = value; }
	}

	private string _userIP = string.Empty;
	public string userIP
	{
		get { return _userIP; }
		set { _userIP = value; }
	}
	bool check;
	private int _selectSeverNum;

	/// <summary>
	/// Shape of the JSON reply from the user check; RegistUser holds the text true for a registered
	/// user.
	/// </summary>
	public class UserCheckResult
	{
		public string RegistUser;
	}

	private void OnRecvServerList()
	{
		selectServerLabel.text = string.Empty;
		connectPage.SetActive(true);
		string svrListShowName = null;
		int nCurrentGameSvr = 0;
		svrListShowName = PlayerPrefs.GetString("strMainServerShow");
		// A missing saved index reads as -1; both that case and an index past the end fall back to
		// the last server. For example, with three servers and nothing saved, entry 2 is chosen.
		nCurrentGameSvr = PlayerPrefs.GetInt("currentGameServerIndex",-1);
		if(nCurrentGameSvr == -1)
		{
			nCurrentGameSvr = SelsaLia.AccountManager.instance.gameserverList.Count - 1;
		}

		if(nCurrentGameSvr >= SelsaLia.AccountManager.instance.gameserverList.Count)
		{
			nCurrentGameSvr = SelsaLia.AccountManager.instance.gameserverList.Count - 1;
		}
		mainGameServerLabel.text = SelsaLia.AccountManager.instance.gameserverList[nCurrentGameSvr].svrName;

		SelsaLia.AccountManager.instance.currentGameServerIndex = nCurrentGameSvr;
		// The clamped index is written back, so an out-of-range saved value is corrected for the
		// next run.
		PlayerPrefs.SetInt("currentGameServerIndex", SelsaLia.AccountManager.instance.currentGameServerIndex);
	}

	public void AddServerListObj(GameObject obj)
	{
		// Called from the Awake of each server item whose number matches a listed server.
		obj.transform.parent = serverListGrid.transform;
	}

	void Awake()
	{
		_instance = this;

		// The lobby address is taken from the shared ConnectInfo, not from PlayerPrefs.
		_userIP = MiroZa.ConnectInfo.s_szLobbyServerIP;

		idLabel.text = _userID;
		ipLabel.text = _userIP;

		selectPage.SetActive(false);
		connectPage.SetActive(false);
		serverSelectPage.SetActive(false);
	}

	void Start()
	{
		accessTermsObj.SetActive(false);
		connectPage.SetActive(false);

		selectPage.SetActive(false);
		selectServerLabel.text = string.Empty;

		// Coroutines here are started by name, so CheckLogin and LoginProcess must keep their
		// names as spelled.
		StartCoroutine("CheckLogin");
	}
	IEnumerator CheckLogin()
	{
		// Only GOOGLE, FACEBOOK and ANONYMOUS resume a sign-in; the NULL default or any other
		// value shows the method choices.
		string loginType = PlayerPrefs.GetString("LOGIN_TYPE", "NULL");

		if (loginType == "GOOGLE")
		{
			StartCoroutine("LoginProcess",FireBaseManager.E_LOGIN_TYPE.E_GOOGLE);
		}
		else if (loginType == "FACEBOOK")
		{
			StartCoroutine("LoginProcess", FireBaseManager.E_LOGIN_TYPE.E_FACEBOOK);
		}
		else if (loginType == "ANONYMOUS")
		{
			StartCoroutine("LoginProcess", FireBaseManager.E_LOGIN_TYPE.E_ANONYMOUS);
		}
		else
		{
			selectPage.SetActive(true);
			selectServerLabel.text = string.Empty;
		}
		yield break;
	}

	public void ConnectLobby()
	{
		// With no lobby address, nothing is sent and the status label is left as it was.
		if (string.IsNullOrEmpty(_userIP))
		{ return; }
		selectServerLabel.text = "접속중입니다.";
		StarGateManager.instance.SendLobbyConnect();
	}

	public void ChangeLobbyip(string strIP)
	{
		userIP = strIP;
	}
	public void ChangeUserID(string strID)
	{
		userID = strID;
	}

	IEnumerator LoginProcess(FireBaseManager.E_LOGIN_TYPE loginType)
	{
		selectServerLabel.text = "로그인처리중";
		if (loginType == FireBaseManager.E_LOGIN_TYPE.E_GOOGLE)
		{
			FireBaseManager.instance.SignIn(FireBaseManager.E_LOGIN_TYPE.E_GOOGLE);
		}
		else if (loginType == FireBaseManager.E_LOGIN_TYPE.E_FACEBOOK)
		{
			FireBaseManager.instance.SignIn(FireBaseManager.E_LOGIN_TYPE.E_FACEBOOK);
		}
		else if(loginType == FireBaseManager.E_LOGIN_TYPE.E_ANONYMOUS)
		{
			FireBaseManager.instance.SignIn(FireBaseManager.E_LOGIN_TYPE.E_ANONYMOUS);
		}

		// isRunningLogin is polled once per frame, and the code below runs only after it turns
		// false.
		while (FireBaseManager.instance.isRunningLogin)
		{
			yield return null;
		}

		// An empty userID after sign-in counts as a failure and returns the user to the method
		// choices.
		if (string.IsNullOrEmpty(FireBaseManager.instance.userID) == false)
		{
			SelsaLia.AccountManager.instance.userID = FireBaseManager.instance.userID;

			// The signed-in user ID is sent as the uid query parameter of the user check request.
			string protocolMsg = string.Format("http://shop.example:8080/shop/UserCheck/?uid={0}", FireBaseManager.instance.userID);
			using (UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Get(protocolMsg))
			{
				yield return www.SendWebRequest();

				// Network errors and HTTP error statuses are logged and the method choices are
				// shown again.
				if (www.isNetworkError || www.isHttpError)
				{
					Debug.Log("[Error]User Check Protocol:" + www.error);
					selectPage.SetActive(true);
					selectServerLabel.text = string.Empty;
				}
				else
				{
					// An empty successful reply does nothing and leaves the status label on its
					// in-progress text.
					if (www.downloadHandler != null && string.IsNullOrEmpty(www.downloadHandler.text) == false)
					{
						Debug.Log(www.downloadHandler.text);
						UserCheckResult userResult = LitJson.JsonMapper.ToObject<UserCheckResult>(www.downloadHandler.text);
						// Only the exact string true counts as registered; any other value hides
						// the background and connect page and shows the access terms.
						if (userResult.RegistUser == "true")
						{
							ConnectLobby();
						}
						else
						{
							backgroundObj.SetActive(false);
							connectPage.SetActive(false);
							accessTermsObj.SetActive(true);
						}
					}
				}
			}
		}
		else
		{
			selectPage.SetActive(true);
			selectServerLabel.text = string.Empty;
		}

		yield break;

	}

	public void ClickConnect()
	{
		if (accessTermsCheckObj == null)
		{
			connectPage.SetActive(false);
			StarGateManager.instance.SendGameLogin();
		}
	}

	public void ClickDisconnect()
	{
		if( Application.platform == RuntimePlatform.Android )
		{
			Application.Quit();
		}
		else if( Application.platform == RuntimePlatform.WindowsEditor )
		{
		}
	}

	public void SuccessConnect()
	{
	}
	public void ClickSever(GameObject obj)
	{
	}
	
	public void ClickStart()
	{
	}

	public void OnChangeID(string id)
	{
		_userID = id;
	}

	public void OnChangeIP(string id)
	{
		_userIP = id;
	}

	public void ConnectFail()
	{
		Debug.Log(string.Format("게임 서버 접속실패입니다."));
	}

	public void OnClickLoginAnonymous()
	{
		// Each login button hides the method choices before starting LoginProcess with its own
		// type.
		selectPage.SetActive(false);
		StartCoroutine("LoginProcess", FireBaseManager.E_LOGIN_TYPE.E_ANONYMOUS);
	}
	public void OnClickGoogleLogin()
	{
		selectPage.SetActive(false);
		StartCoroutine("LoginProcess", FireBaseManager.E_LOGIN_TYPE.E_GOOGLE);
	}
	public void OnClickFaceBookLogin()
	{
		selectPage.SetActive(false);
		StartCoroutine("LoginProcess", FireBaseManager.E_LOGIN_TYPE.E_FACEBOOK);
	}

	public void OnClickServerSelect()
	{
		// The server picker opens only when at least one game server is known.
		if (SelsaLia.AccountManager.instance.gameserverList.Count > 0)
		{
			serverSelectPage.SetActive(true);
		}
	}

	public void OnClickServerSelectClose()
	{
		serverSelectPage.SetActive(false);
	}
}
