/*
 * Routes incoming chat lines into a chat list and system messages into a separate list. It shows
 * or hides the chat panel and starts or stops an alpha tween on the chat button to flag unread
 * messages.
 */
using UnityEngine;

public class UIBottomChat : MonoSingleton<UIBottomChat>
{
	public UIChatTextList textList;
    public UITextList SystemTextList;
	public UISprite chatBtnSprite;
	public TweenAlpha btnTweenAlpha;


	public override void Init ()
	{

	}

	public void OpenChat ()
	{
		gameObject.SetActive (true);
		UIGame.instance.ClickOpenChat ();
	}

	/// <summary>
	/// isReverse selects ReverseAdd, which alone receives updateVisible; the normal Add path
	/// ignores that flag.
	/// </summary>
	public void OnRecvChat (string msg, bool isReverse = false, bool updateVisible = true)
	{
		if (isReverse == false) {
			textList.Add (msg);
		} else {
			textList.ReverseAdd (msg, updateVisible);
		}
	}

    public void OnRecvSystemMsg(string msg)
    {
        SystemTextList.Add(msg);
    }

	public void ClickLabel ()
	{
		MonoSingleton<ChatManager>.instance.ClickLabel (textList.textLabel);
	}

	public void RestBottomChat ()
	{
		gameObject.SetActive(false);
	}

	public void NewMsg()
	{
		btnTweenAlpha.enabled = true;
	}

	public void NewMsgCheck()
	{
		btnTweenAlpha.enabled = false;
	}
}
