/*
 * Two-button popup built on the same static pattern as UIMessageBox_TwoButton, but it keeps a
 * separate method name for each answer. AnswerYes and AnswerNo each send their stored name to the
 * receiver with SendMessage before the popup destroys itself. Open must run first, since both
 * answers read the static receiver and names it sets.
 */
using UnityEngine;

public class UIMessageSmallBox_TwoButton : MonoBehaviour
{
	static GameObject goUIPopWnd = null;
	static GameObject _Receiver = null;
	static string strOkFunctionName = string.Empty;
    static string strCancelFunctionName = string.Empty;

	static UILabel label_Text = null;

	public enum TwoButtonType
	{
		OK = 0,
		ACCEPT = 1,
	};

	public static void Open(string strText = "", string OkFunctionName = "", string CancelFunctionName = "", GameObject goReceiver = null, TwoButtonType type = TwoButtonType.OK)
	{
		if (UIGameMenu.instance != null)
		{
			goUIPopWnd = NGUITools.AddChild(UIGameMenu.instance.goMenuRoot, ((GameObject)MonoSingleton<ResourceManager>.instance.LoadUI("UI/Main/UIMessageSmallBox_TwoButton")) as GameObject);
		}
		else
		{
			return;
		}

		// The label is cached and fetched again whenever the cached one is not part of the
		// newly opened popup.
		if (label_Text == null || !label_Text.transform.IsChildOf(goUIPopWnd.transform))
		{
			label_Text = goUIPopWnd.transform.Find("Popup").Find("Label_Text").GetComponent<UILabel>();
		}
		label_Text.text = strText;
		_Receiver = goReceiver;
		// When no receiver is passed, the new popup object receives both answer messages.
		if (_Receiver == null)
		{
			_Receiver = goUIPopWnd;
		}
		strOkFunctionName = OkFunctionName;
        strCancelFunctionName = CancelFunctionName;

		switch (type)
		{
		case TwoButtonType.OK:
			CommonUtil.FindChild(goUIPopWnd.transform, "YES_Btn").GetComponentInChildren<UILabel>().text = "확인";
			CommonUtil.FindChild(goUIPopWnd.transform, "NO_Btn").GetComponentInChildren<UILabel>().text = "취소";
			break;
			
		case TwoButtonType.ACCEPT:
			CommonUtil.FindChild(goUIPopWnd.transform, "YES_Btn").GetComponentInChildren<UILabel>().text = "수락";
			CommonUtil.FindChild(goUIPopWnd.transform, "NO_Btn").GetComponentInChildren<UILabel>().text = "거절";
			break;
		}
	}

	//////////////////////////////////////////////////////////////////////////
	public void AnswerNo()
	{
		// Reads the static receiver and cancel name from the most recent Open, so a later popup's
		// values replace this one's.
		_Receiver.SendMessage(strCancelFunctionName, SendMessageOptions.DontRequireReceiver);
		ClickClose();
	}

	//////////////////////////////////////////////////////////////////////////
	public void AnswerYes()
	{
		_Receiver.SendMessage(strOkFunctionName, SendMessageOptions.DontRequireReceiver);
		ClickClose();
	}

	public void ClickClose()
	{
		Destroy(this.gameObject);
	}

	private void OnEnable()
	{
		UIGameMenu.instance.uiPopupObjList.Add(this.gameObject);
	}

	private void OnDisable()
	{
		// Any deactivation also destroys the popup.
		ClickClose();
	}

	public void BtnEffectFunc_Blue(GameObject obj)
	{
		// The touch effect is skipped when no menu instance exists, so the button still answers
		// without the menu.
		if (UIGameMenu.instance != null)
		{
			UIGameMenu.instance.PlayUIEffect("UI_touch2_Blue", obj);
		}
	}

	public void BtnEffectFunc_Orange(GameObject obj)
	{
        if (UIGameMenu.instance != null)
        {
            UIGameMenu.instance.PlayUIEffect("UI_touch2_Orange", obj);
        }
	}
}
