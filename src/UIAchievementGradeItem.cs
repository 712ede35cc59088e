/*
 * Shows one achievement grade row from a level-up table entry: the medal, the level text, the
 * description and the attribute values.
 */
using UnityEngine;
using VelveVio;
using LantaRex;

public class UIAchievementGradeItem : MonoBehaviour {
	public UISprite gradeIcon;
	public UILabel LevelLabel;
	public UILabel descLabel;
	public UISprite activeSpr;
	public UILabel[] statusLabelArr;

	public int infoLevel;

	public void SetInfo(LantaRex.XML_GameData_achievement_levelup_info info)
	{
		gradeIcon.spriteName = "medal_" + info.level;
		gradeIcon.MakePixelPerfect ();

		LevelLabel.text = info.level + " 등급";
		descLabel.text = info.desc;

		infoLevel = info.level;

		// activeSpr is hidden only on the row for the player's current achievement level.
		if (ObjectManager.instance.playerData.achievement_level == infoLevel) {
			activeSpr.gameObject.SetActive (false);
		} else {
			activeSpr.gameObject.SetActive (true);
		}

		string attrExp = "attr_value_";
		for (int i = 0; i < statusLabelArr.Length; i++) {
			// Reads attr_value_1, attr_value_2 and so on by reflection, one field for each status
			// label.
			int attrValue = (int)info.GetType ().GetField (attrExp + (i+1)).GetValue (info);

			statusLabelArr[i].text = CommonUtil.ConvertValueStringFormat(attrValue, STRINGFORMATTYPE.NUMBERING);
		}
	}

	void OnEnable()
	{
		// Rechecked on every enable, so the row follows the player's level when it is shown again.
		if (ObjectManager.instance.playerData.achievement_level == infoLevel) {
			activeSpr.gameObject.SetActive (false);
		} else {
			activeSpr.gameObject.SetActive (true);
		}
	}
}
