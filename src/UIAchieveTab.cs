/*
 * Achievement tab that shows currCount / MaxCount in a label and a fill bar; NewInfoCount clamps
 * negative values to zero, and NonActive resets all three counters.
 */
using UnityEngine;

public class UIAchieveTab : UITabBase {
	public int currCount = 0;
	public int MaxCount = 0;

	public UISprite progressBar;
	public UILabel progressLabel;

	public int _NewInfoCount = 0;

	public int NewInfoCount{
		get{
			return _NewInfoCount;
		}
		set{
			_NewInfoCount = value;

			if (_NewInfoCount < 0) {
				_NewInfoCount = 0;
			}
		}
	}


	public override void NonActive(){
		base.NonActive ();

		currCount = 0;
		MaxCount = 0;
		NewInfoCount = 0;
	}

	public void SetProgressBar()
	{
		progressLabel.text = CommonUtil.ConvertValueStringFormat(currCount, VelveVio.STRINGFORMATTYPE.NUMBERING) + " / " + CommonUtil.ConvertValueStringFormat(MaxCount, VelveVio.STRINGFORMATTYPE.NUMBERING);
		// This is float division, so a MaxCount of 0 gives NaN or infinity instead of throwing.
		float per = (float)currCount / (float)MaxCount;
		progressBar.fillAmount = per;
	}
}
