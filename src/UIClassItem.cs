/*
 * Reacts to a tap on a numbered item: unless it is named "3" or "4", it grows the item and slides
 * it to the local origin, then passes the number and the item to UICharacterSelect.instance.
 * MovePostion sends the item off to one side.
 */
using UnityEngine;
using System;
using System.Collections;
using VelveVio;

public class UIClassItem : MonoBehaviour
{	
	/// <summary>
	/// Local positions 1300 units to the left and right of the parent's origin, used as
	/// MovePostion's targets.
	/// </summary>
	private Vector3 vLeft = new Vector3 (-1300.0f, 0f, 0f);
	private Vector3 vRight = new Vector3 (1300.0f, 0f, 0f);

	public void ClickItem(GameObject goItem)
	{
		// Check Null
		if (goItem != null)
		{
			// 추가 및 홈 버튼일때 처리하지 않는다.
			if ((goItem.name == "3") || (goItem.name == "4"))
				return;
			
			// Scale Change
			this.StartCoroutine ("C_ScaleToBig");

			// The item's name is read as a number, so any other tapped item must be named with
			// digits, or Convert.ToInt32 throws a FormatException.
			int nDiffClass = Convert.ToInt32 (goItem.name);

			// Move All Class Item
			UICharacterSelect.instance.MoveAllClassItem (nDiffClass, goItem);
			// Selected Class
			UICharacterSelect.instance.SelectedClass (nDiffClass);
		}
	}


	#region Move & Scale Animation
	/// <summary>
	/// Scales from 1 to 1.2 over 0.3 s at once, and slides to the origin after a 0.3 s delay. It
	/// ends at once because the tweens run without it.
	/// </summary>
	IEnumerator C_ScaleToBig()
	{
		TweenScale tween = gameObject.GetComponent<TweenScale> ();
		tween.enabled = true;

		tween.ResetToBeginning ();
		tween.duration = 0.3f;
		tween.from = Vector3.one;
		tween.to = new Vector3 (1.2f, 1.2f, 1.2f);

		// Position
		TweenPosition posTween = gameObject.GetComponent<TweenPosition> ();
		posTween.enabled = true;

		posTween.ResetToBeginning ();
		posTween.duration = 0.3f;
		posTween.delay = 0.3f;
		posTween.to = Vector3.zero;
		yield break;
	}

	IEnumerator C_ScaleToLittle(float fTime)
	{
		yield return new WaitForSeconds (fTime);

		TweenScale tween = gameObject.GetComponent<TweenScale> ();
		tween.enabled = true;

		tween.ResetToBeginning ();
		tween.duration = 0.3f;
		tween.from = new Vector3 (1.2f, 1.2f, 1.2f);
		tween.to = Vector3.one;
	}

	IEnumerator C_MoveLeft()
	{
		yield return new WaitForSeconds (0.3f);

		TweenPosition pos = gameObject.GetComponent<TweenPosition> ();
		pos.enabled = true;

		pos.ResetToBeginning ();
		pos.duration = 0.3f;
		pos.from = gameObject.transform.localPosition;
		pos.to = Vector3.zero;
	}

	public void MovePostion(Vector3 vControlPos)
	{
		TweenPosition tween = gameObject.GetComponent<TweenPosition> ();
		tween.enabled = true;
		tween.ResetToBeginning ();
		tween.duration = 0.2f;

		// An equal x counts as right: an item at x 0 with the control at 0 goes to +1300.
		if (gameObject.transform.localPosition.x < vControlPos.x)
			tween.to = vLeft;
		else
			tween.to = vRight;
	}

	#endregion
}
