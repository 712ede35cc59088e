/*
 * Fills in one entry of the server selection list. The GameObject's name is parsed as a server
 * number and matched against serverIdx in the account manager's game server list. The match
 * supplies the name label, a status label with its colour, and whether the entry's collider
 * accepts clicks. Matched entries are moved under the mobile select screen's grid. Clicking an
 * entry stores it as the current game server and saves it in PlayerPrefs.
 */
using UnityEngine;

public class UIServerSelectItem : MonoBehaviour
{
	private string[] serverSatatus = { "원활", "보통", "혼잡", "불가", "점검" };

	public UILabel serverNameLabel;
	public UILabel conditionLabel;
	BoxCollider serverExist;
	UIToggle selectToggle;

	int myServerNum;

	public UILabel mainGameServerLabel;

	void Awake()
	{
		if (SelsaLia.AccountManager.instance == null)
			return;

		// A name that is not a number leaves myServerNum at 0.
		int.TryParse(gameObject.name,out myServerNum);

		serverExist = this.gameObject.GetComponent<BoxCollider>();
		selectToggle = this.gameObject.GetComponent<UIToggle>();

		///서버 리스트 오브젝트 값을 설정
		for (int i = 0; i < SelsaLia.AccountManager.instance.gameserverList.Count; ++i)
		{
			if( SelsaLia.AccountManager.instance.gameserverList[i].serverIdx == myServerNum )
			{
				UIServerSelect_mobile.instance.AddServerListObj(gameObject);

				serverNameLabel.text = SelsaLia.AccountManager.instance.gameserverList[i].svrName;
				serverExist.enabled = true;

				// The loop finds j equal to busyState, so only states 0 to 4 get a label from
				// serverSatatus. States at or above SVR_BUSY_STATE_CANT also disable the collider,
				// so those servers cannot be picked.
				for (int j = 0; j < 5; ++j)
				{
					if ((int)SelsaLia.AccountManager.instance.gameserverList[i].busyState == j)
					{
						conditionLabel.text = serverSatatus[j];
						switch ((SVR_BUSY_STATE)SelsaLia.AccountManager.instance.gameserverList[i].busyState)
						{
							case SVR_BUSY_STATE.SVR_BUSY_STATE_LOW: conditionLabel.color = Color.green; break;
							case SVR_BUSY_STATE.SVR_BUSY_STATE_MIDDLE: break;
							case SVR_BUSY_STATE.SVR_BUSY_STATE_HIGH: conditionLabel.color = new Color32(248, 130, 24, 255); break;
							case SVR_BUSY_STATE.SVR_BUSY_STATE_CANT: conditionLabel.color = Color.red; break;
							case SVR_BUSY_STATE.SVR_BUSY_STATE_CHECK: conditionLabel.color = Color.red; break;

						}
						//서버 점검 중일 경우 비활성화 처리	
						//서버 상태 점검 중일 때
						if (j >= (int)SVR_BUSY_STATE.SVR_BUSY_STATE_CANT)
						{
							//서버선택창 비활성화
							serverExist.enabled = false;
						}
						break;
					}
				}
			}
		}
		int nSavedGameNum = 0;
		nSavedGameNum = PlayerPrefs.GetInt("currentGameServerIndex");
		// The saved value is a zero-based position, so it is compared with myServerNum minus one.
		// For example, an object named 2 is toggled on when 1 was saved, and with nothing saved
		// GetInt returns 0, which selects the object named 1.
		if(nSavedGameNum == myServerNum-1)
		{
			selectToggle.value = true;
		}

		if ( SelsaLia.AccountManager.instance.gameserverList.Count  < myServerNum)
		{
			gameObject.SetActive(false);
			serverNameLabel.text = "준비중입니다.";
			serverExist.enabled = false;
			conditionLabel.text = string.Empty;
		}
	}
	public void OnClickServerList()
	{
		//클릭하면 처리
		
		if (SelsaLia.AccountManager.instance.gameserverList.Count >= myServerNum)
		{
			// The list is read at position myServerNum - 1. For example, object 3 reads entry 2
			// and stores that entry's serverIdx minus one as the current index.
			SelsaLia.AccountManager.instance.currentGameServerIndex = SelsaLia.AccountManager.instance.gameserverList[myServerNum - 1].serverIdx - 1;
			mainGameServerLabel.text = SelsaLia.AccountManager.instance.gameserverList[myServerNum - 1].svrName;
			PlayerPrefs.SetInt("currentGameServerIndex", (myServerNum - 1));
			PlayerPrefs.SetString("strMainServerShow", mainGameServerLabel.text);
		}
	}
}
