using UnityEngine;
/// <summary>
/// PC lobby screen: enter a user ID and lobby address, connect, then press start once a game server
/// list has arrived.
/// </summary>
public class UIServerSelect : MonoBehaviour
{

	private static UIServerSelect _instance = null;
	public static UIServerSelect instance { get { return _instance; } }

	public GameObject connectPage;
	public UIButton connectBtn;

	public UILabel idLabel;

	public UILabel ipLabel;

	public GameObject selectPage;

	public GameObject startBtn;
	public GameObject severBtnBox;

	public GameObject reconnectServer;
	
	public UILabel selectServerLabel;

	private string _userID = string.Empty;
	public string userID
	{
		get { return _userID; }
		set{ _userID = value;}
	}

	private string _userIP = string.Empty;
	public string userIP
	{
		get { return _userIP; }
		set{ _userIP = value;}
	}
	bool check;
	private int _selectSeverNum;

	void Awake()
	{
		_instance = this;

		// Both values are remembered between runs by ClickConnect under these keys.
		_userID = PlayerPrefs.GetString("USERID");
		_userIP = PlayerPrefs.GetString("USERIP");

		if (string.IsNullOrEmpty(_userIP))
		{ _userIP = "203.0.113.10"; }

		idLabel.text = _userID;
		ipLabel.text = _userIP;

		// The connect button stays hidden until Update has counted more than 3 seconds.
		connectBtn.gameObject.SetActive(false);
	}

	void Start()
	{
		connectPage.SetActive(true);
		
		selectPage.SetActive(false);
	}

	float waitTime;
	void Update()
	{
		waitTime += Time.deltaTime;
		if (waitTime > 3.0f)
		{
			connectBtn.gameObject.SetActive(true);
		}

		// Connecting is only allowed with a non-empty user ID.
		if (_userID.Length > 0)
		{
			connectBtn.isEnabled = true;
		}
		else
		{
			connectBtn.isEnabled = false;
		}

		if (SelsaLia.AccountManager.instance.gameserverList.Count > 0)
		{

			// check is set by ClickStart and cleared by ConnectFail, so the start button does not
			// come back while a game login is pending.
			if (check == false)
			{
				startBtn.SetActive(true);
			}
		}
		else
		{
			startBtn.SetActive(false);
		}

	}

	public void ClickConnect()
	{
		SoundManager.instance.RunSound(1);

	    // Saved before connecting so the next launch refills the labels even if the connection
	    // fails.
	    PlayerPrefs.SetString("USERID", _userID);
		PlayerPrefs.SetString("USERIP", _userIP);

		SelsaLia.AccountManager.instance.userID = _userID;

		// The lobby address must be set here, before SendLobbyConnect reads the connection info.
		MiroZa.ConnectInfo.s_szLobbyServerIP = _userIP;
		
	StarGateManager.SaveUsedSkill();
	StarGateManager.instance.SendLobbyConnect();

		connectPage.SetActive(false);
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
		selectPage.SetActive(true);
	}
	public void ClickSever(GameObject obj)
	{
	}
	
	public void ClickStart()
	{
		if (SelsaLia.AccountManager.instance.gameserverList.Count > 0)
		{
			check = true;		

			SoundManager.instance.RunSound(1);
			StarGateManager.instance.SendGameLogin();

			startBtn.SetActive(false);
			reconnectServer.SetActive(false);
		}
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
		Debug.Log(string.Format("접속실패입니다."));
		check = false;
	}

}
