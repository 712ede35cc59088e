/*
 * Account page of the options UI. Awake fills in the account ID and the creation and last sign-in
 * times, and swaps the Google and Facebook object pairs by the stored login type. Open hides the
 * coupon popup and syncs the push tab with Firebase's token-registration flag, and
 * SetGamePushOption writes the tab back to that flag. Other handlers open external pages, start
 * the restart or logout flow, or send the escape teleport, whose cooldown Update shows on the
 * escape label every frame.
 */
using UnityEngine;


public class UIOption_Account :  UIOptionBase
{
	static private UIOption_Account _instance = null;

	public UILabel					AccountLabel;
	public GameObject[]				GoogleObj;
	public GameObject[]				FacebookObj;
	public UILabel					CreationLabel;
	public UILabel					LastJoingLabel;
	public GameObject				couponPopupWindow;
	public UITabBase                GamePushTab;
	public UILabel					escapeLabel;

	static public UIOption_Account instance
	{
		get
		{
			return _instance;
		}
	}

	void Awake()
	{
		AccountLabel.text = SelsaLia.AccountManager.instance.userID;

		string loginType = PlayerPrefs.GetString("LOGIN_TYPE");
		
		// Index 0 of each pair is shown by default and index 1 replaces it for the matching login
		// type; an unknown or missing type leaves both pairs on index 0.
		GoogleObj[0].SetActive(true);
		GoogleObj[1].SetActive(false);

		FacebookObj[0].SetActive(true);
		FacebookObj[1].SetActive(false);
		
		if (loginType == "GOOGLE")
		{
			GoogleObj[0].SetActive(false);
			GoogleObj[1].SetActive(true);
		}
		else if (loginType == "FACEBOOK")
		{
			FacebookObj[0].SetActive(false);
			FacebookObj[1].SetActive(true);
		}

		// H has no leading zero, so 9:05 in the morning shows as 9:05 and in the evening as 21:05.
		CreationLabel.text = SelsaLia.AccountManager.instance.CreationTime.ToString("yyyy/MM/dd H:mm");
		LastJoingLabel.text = SelsaLia.AccountManager.instance.LastSignInTime.ToString("yyyy/MM/dd H:mm");
	}

    public override void Open()
    {
        base.Open();
		couponPopupWindow.SetActive(false);

        // 알람 켜짐 체크.
        if (Firebase.Messaging.FirebaseMessaging.TokenRegistrationOnInitEnabled)
        {
            GamePushTab.Active();
        }
        else
        {
            GamePushTab.NonActive();
        }
    }

    public override void OnClose()
    {
        base.OnClose();
    }

	public void GotoCharSelect()
	{
		// 퀘스트 랩을 도는 중이면 멈추고 넘어가야 함
		if(ObjectManager.instance.playerObject != null 
	 		&& ObjectManager.instance.playerObject.animator != null)
		{
		    ObjectManager.instance.playerObject.animator.StopQuest();
		}

		StarGateManager.instance.SendReStart();
	}

	public void OpenCouponPopup()
	{
		couponPopupWindow.SetActive(true);
		// The tween is enabled and reset so the scale animation replays each time the popup opens.
		couponPopupWindow.GetComponentInChildren<TweenScale>().enabled = true;
		couponPopupWindow.GetComponentInChildren<TweenScale>().ResetToBeginning();
	}

	public void OpenCSPage()
	{
		// The consult user field joins the server index and player UID with an underscore, for
		// example server 3 and player 1001 give 3_1001; the OS type is fixed to Android.
		string url = string.Format("http://203.0.113.10/support/consult?gameCode=nowremeert&consultCn={0}&consultUserPinId={1}&device={2}&osType={3}&osVersion={4}&gameVersion={5}",
			SelsaLia.AccountManager.instance.userUID,
			SelsaLia.AccountManager.instance.currentGameServerIdx.ToString() + "_" + ObjectManager.instance.playerUID.ToString(),
			SystemInfo.deviceModel,
			"Android",
			SystemInfo.operatingSystem,
			Application.version
		);

		Application.OpenURL(url);
	}

	public void LogOut()
	{
		StarGateManager.instance.LogOut();
	}

	public void SetGamePushOption()
	{
        GamePushTab.CheckTab();

        // After CheckTab toggles the tab, its check image decides the new flag, so the tab and the
        // registration flag stay matched.
        if (GamePushTab.CheckImage.gameObject.activeSelf)
        {
            Firebase.Messaging.FirebaseMessaging.TokenRegistrationOnInitEnabled = true;
        }
        else
        {
            Firebase.Messaging.FirebaseMessaging.TokenRegistrationOnInitEnabled = false;
        }
    }

	public void OpenAccessTerms()
	{
		Application.OpenURL("http://admin.example/Policy/Service.html");
	}

	public void OpenPrivacyPolicy()
	{
		Application.OpenURL("http://admin.example/Policy/Privacy.html");
	}

	public void OpenCafe()
	{
		GLink.sharedInstance().setWidgetStartPosition(false, 60);
		GLink.sharedInstance().executeHome();
	}

	// 마을 귀환
	public void EscapeMap()
	{
		// The remaining time is rounded up, so 2.1 seconds shows as 3.
		if(ObjectManager.instance.playerData.currEscapeTime > 0)
		{
			// X초 후 마을 귀환이 가능합니다
			CommonUtil.OpenWarningMsg(20079, Mathf.CeilToInt(ObjectManager.instance.playerData.currEscapeTime).ToString());
			return;
		}

		LantaRex.XML_Map_Table xmlPlayerTable = (LantaRex.XML_Map_Table)MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Map_Table>();
		LantaRex.XML_Map map = xmlPlayerTable.smap.Find(s => s.index == ObjectManager.instance.playerData.nMapID);
		
		// With no map record, no teleport is sent and no cooldown starts, but the quest area is
		// still hidden.
		if (map != null)
		{
			// Starting the cooldown here sends a second press within the cooldown to the warning
			// branch above.
			ObjectManager.instance.playerData.currEscapeTime = StarGateManager.instance.gameData.EscapeCooltime;

			MiroZa.Network_Send.Instance.C2G_Teleport (map.dead_tel_index);

			ObjectManager.instance.playerObject.animator.isUsePad = true;
		}
		
		if (MonoSingleton<QuestManager>.instance.questArea != null)
		{
			MonoSingleton<QuestManager>.instance.questArea.SetActive(false);
		}
	}

	void Update()
	{
		if(ObjectManager.instance.playerData == null)
		{
			return;
		}

		if(ObjectManager.instance.playerData.currEscapeTime > 0)
		{
			// Rounds up the same way as the warning, so the label and the message show the same
			// number.
			escapeLabel.text = "탈출 " + Mathf.CeilToInt(ObjectManager.instance.playerData.currEscapeTime).ToString();
		}
		else
		{
			escapeLabel.text = "탈출";
		}
	}
}
