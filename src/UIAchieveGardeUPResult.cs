/*
 * Fills a grade-up result popup from the achievement level-up table when currGrade is set. For
 * grade 1 it shows that level's attribute values; for higher grades it shows the previous level,
 * the new level and their difference for each attribute. Setting currGrade also blocks Close for
 * 0.6 seconds of real time, then shows the close prompt. The popup adds itself to UIGameMenu's
 * popup list on Awake and destroys its GameObject when disabled.
 */
using UnityEngine;
using System.Collections;
using VelveVio;
using LantaRex;

public class UIAchieveGardeUPResult : MonoBehaviour {
	public UISprite gradeIcon;
	public UILabel infoLabel;
	public UILabel[] currGradeAttrLabels;
	public UILabel[] nextGradeAttrLabels;
	public UILabel[] GradeAttrGapLabels;
	public GameObject CloseLabelObj;

	private int _currGrade;
	private bool isClose = false;

	public int currGrade{
		get{
			return _currGrade;
		}

		set{
			_currGrade = value;
			LantaRex.XML_GameData_Table xml_gamedata_table = (MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_GameData_Table>() as LantaRex.XML_GameData_Table);
			// Grade 1 has no earlier level to compare, so the current and gap labels both show
			// level 1's values and the next-grade labels are cleared.
			if ( (_currGrade - 1) == 0) {
				XML_GameData_achievement_levelup_info data = xml_gamedata_table.tabledata [0].achievement_levelup_info [0].achievement_levelup.Find (s => s.level == _currGrade);
				string attrStr = "attr_type_";
				string attrValue = "attr_value_";
				for (int j = 0; j < nextGradeAttrLabels.Length; j++) {
					nextGradeAttrLabels[j].text = string.Empty;

					// Fields are read by reflection from attr_type_N and attr_value_N with N from
					// 1, so j=0 reads attr_type_1 and attr_value_1.
					string attrStr1 = data.GetType().GetField (attrStr + (j+1)).GetValue (data) as string;
					int attrValue1 = (int)data.GetType().GetField (attrValue + (j+1)).GetValue (data);

					currGradeAttrLabels[j].text = CommonUtil.ConvertValueStringFormat(attrValue1, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(attrStr1)));

					GradeAttrGapLabels[j].text = currGradeAttrLabels[j].text;
				}
			} else {
				XML_GameData_achievement_levelup_info data1 = xml_gamedata_table.tabledata [0].achievement_levelup_info [0].achievement_levelup.Find (s => s.level == _currGrade-1);
				XML_GameData_achievement_levelup_info data2 = xml_gamedata_table.tabledata [0].achievement_levelup_info [0].achievement_levelup.Find (s => s.level == _currGrade);

				// If either level is missing, hiding the popup triggers OnDisable, which destroys
				// it, and nothing below runs.
				if (data1 == null || data2 == null) {
					this.gameObject.SetActive(false);
					return;
				}

				string attrStr = "attr_type_";
				string attrValue = "attr_value_";
				for (int j = 0; j < nextGradeAttrLabels.Length; j++) {
					string attrStr1 = data1.GetType().GetField (attrStr + (j+1)).GetValue (data1) as string;
					int attrValue1 = (int)data1.GetType().GetField (attrValue + (j+1)).GetValue (data1);

					currGradeAttrLabels[j].text = CommonUtil.ConvertValueStringFormat(attrValue1, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(attrStr1)));


					string attrStr2 = data2.GetType().GetField (attrStr + (j+1)).GetValue (data2) as string;
					int attrValue2 = (int)data2.GetType().GetField (attrValue + (j+1)).GetValue (data2);

					nextGradeAttrLabels[j].text = CommonUtil.ConvertValueStringFormat(attrValue2, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(attrStr2)));

					// The gap is the new value minus the old, formatted with the new level's
					// attribute type; 120 at the old level and 150 at the new one shows 30.
					GradeAttrGapLabels[j].text = CommonUtil.ConvertValueStringFormat(attrValue2 - attrValue1, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(attrStr2)));
				}
			}

			// Grade 3 gives the sprite name Grade_03.
			gradeIcon.spriteName = string.Format("Grade_{0:D2}", _currGrade);
			infoLabel.text = string.Format("{0} 등급이 되었습니다.", _currGrade);

			// The close prompt stays hidden and Close is ignored until CloseEnable finishes.
			CloseLabelObj.SetActive(false);
			isClose = false;
			base.StartCoroutine("CloseEnable");
		}
	}

	// Use this for initialization
	void Awake () {
		UIGameMenu.instance.uiPopupObjList.Add (this.gameObject);
	}

	void OnDisable(){
		Destroy (gameObject);
	}

	/// <summary>
	/// WaitForSecondsRealtime lets the delay finish even when Time.timeScale is zero.
	/// </summary>
	IEnumerator CloseEnable(){
		yield return new WaitForSecondsRealtime (0.6f);
		CloseLabelObj.SetActive(true);
		isClose = true;
	}

	/// <summary>
	/// Once isClose is set, hiding the object destroys it through OnDisable.
	/// </summary>
	public void Close(){
		if (!isClose) {
			return;
		}

		this.gameObject.SetActive(false);
	}
}
