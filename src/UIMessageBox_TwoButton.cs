/*
 * Confirmation popup driven by static state. Open instantiates the prefab under the menu root,
 * writes the message, remembers a receiver object and a method name and sets the button captions
 * for the chosen type. AnswerYes sends that method name to the receiver with SendMessage, while
 * AnswerNo only closes. Because the receiver and name are static, opening a second popup changes
 * what the first one's yes button calls.
 */
using UnityEngine;

public class UIMessageBox_TwoButton : MonoBehaviour
{
	static GameObject goUIPopWnd = null;
	static GameObject _Receiver = null;
	static string strFunctionName = string.Empty;

	static UILabel label_Text = null;

	public enum TwoButtonType
	{
		OK = 0,
		ACCEPT = 1,
	};

	public static void Open(string strText = "", string FunctionName = "", GameObject goReceiver = null, TwoButtonType type = TwoButtonType.OK)
	{
		if (UIGameMenu.instance != null)
		{
			goUIPopWnd = NGUITools.AddChild(UIGameMenu.instance.goMenuRoot, ((GameObject)MonoSingleton<ResourceManager>.instance.LoadUI("UI/Main/UIMessageBox_TwoButton")) as GameObject);
		}
		else
		{
			return;
		}

		// The cached label reference is refreshed whenever it does not belong to the popup just created,
		// so each popup writes its text into its own label.
		if (label_Text == null || !label_Text.transform.IsChildOf(goUIPopWnd.transform))
		{
			label_Text = goUIPopWnd.transform.Find("Popup").Find("Label_Text").GetComponent<UILabel>();
		}
		label_Text.text = strText;
		_Receiver = goReceiver;
		// With no receiver given, the message goes to the popup object itself.
		if (_Receiver == null)
		{
			_Receiver = goUIPopWnd;
		}
		strFunctionName = FunctionName;

		// Only the two enum values set captions; any other value keeps the prefab's caption text.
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
		ClickClose();
	}

	//////////////////////////////////////////////////////////////////////////
	public void AnswerYes()
	{
		if (_Receiver != null)
		{
			_Receiver.SendMessage(strFunctionName, SendMessageOptions.DontRequireReceiver);
		}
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

	/// <summary>
	/// Any deactivation, such as hiding a parent object, destroys the popup as well.
	/// </summary>
	private void OnDisable()
	{
		ClickClose();
	}

	public void BtnEffectFunc_Blue(GameObject obj)
	{
		UIGameMenu.instance.PlayUIEffect("UI_touch2_Blue", obj);
	}

	public void BtnEffectFunc_Orange(GameObject obj)
	{
		UIGameMenu.instance.PlayUIEffect("UI_touch2_Orange", obj);
	}
}
