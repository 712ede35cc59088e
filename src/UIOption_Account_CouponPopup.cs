using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VelveVio;
using LantaRex;

/// <summary>
/// Coupon entry popup that waits up to 10 seconds for a reply flagged through isRecv.
/// </summary>
public class UIOption_Account_CouponPopup : UIPopupBase
{
	static private UIOption_Account_CouponPopup _instance;

	static public UIOption_Account_CouponPopup instance
	{
		get
		{
			return _instance;
		}
	}

	public bool isRecv;
	Coroutine waitRoutine;

	void Awake()
	{
		_instance = this;
	}

	public void ClickCancel()
	{
		gameObject.SetActive(false);
	}

	void OnDisable()
	{
		waitRoutine = null;
	}

	public void SendCoupon(string msg)
	{
		// While a wait is already running, further submissions are ignored.
		if(waitRoutine == null)
		{
			StoreManager.instance.UseCoupon(msg);
			waitRoutine = StartCoroutine("CoWaitRecvCoupon");
		}
	}

	IEnumerator CoWaitRecvCoupon()
	{
		float waitTime = 0.0f;
		while(isRecv == false)
		{
			waitTime += Time.deltaTime;
			// After 10 seconds it warns and forces isRecv, which exits the loop on the next frame.
			if(waitTime >= 10.0f)
			{
				isRecv = true;
				CommonUtil.OpenWarningMsg(20016);
			}
			yield return null;
		}
		// isRecv is reset so the next coupon waits again. If the popup is deactivated early, the
		// coroutine stops and OnDisable clears waitRoutine so later sends still go through.
		isRecv = false;
		gameObject.SetActive(false);
		waitRoutine = null;
		yield break;
	}
}
