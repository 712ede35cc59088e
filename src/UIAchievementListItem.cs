/*
 * Renders one achievement step row. SetData finds the achievement and its step in the achievement
 * table, fills in the text, points and reward icons, and picks the progress target and count for
 * the achievement type. For level, battle power and grade types, LateUpdate reads the player's
 * values again every frame through currCount. OnClickItem requests the reward for the matching
 * client-side achievement.
 */
using UnityEngine;
using VelveVio;

public class UIAchievementListItem : MonoBehaviour {
	public UILabel titleLabel;
	public UILabel descLabel;
	public UILabel countLabel;
	public UISprite progressBar;
	public GameObject completeObj;
	public UISprite currStatusSpr;

	public UILabel pointLabel;
	public UIPopupItemIcon[] itemIconArr;

	private int achieveType;

	private int maxCount;

	private int _currCount;


	public UIAchievement.UIAchievementData uiachieveData;

	public int currCount{
		get{
			return _currCount;
		}

		// The label and bar are rewritten on every assignment, even when the value is unchanged,
		// so maxCount must be set first, as SetData does.
		set{
			if (_currCount != value) {
				_currCount = value;
			}

			countLabel.text = CommonUtil.ConvertValueStringFormat(currCount, STRINGFORMATTYPE.NUMBERING) + " / " + CommonUtil.ConvertValueStringFormat(maxCount, STRINGFORMATTYPE.NUMBERING);
			progressBar.fillAmount = (float)currCount / (float)maxCount;
		}
	}

	public void SetData(UIAchievement.UIAchievementData data)
	{
		LantaRex.XML_Achievement_Table xml_achievement_table = (MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Achievement_Table>() as LantaRex.XML_Achievement_Table);

		LantaRex.XML_Achievement achievement = xml_achievement_table.achievement.Find (s => s.index == data.index);
		LantaRex.XML_Achievement_Step_info achievementStepInfo = achievement.achievement_step_info[0].step.Find (s => s.step == data.step);

		uiachieveData = data;
		titleLabel.text = achievementStepInfo.name;
		descLabel.text = achievementStepInfo.desc;
		achieveType = achievement.achievement_type;

		// For these three types the target is need_index and the count is the player's current
		// value; a level target of 30 at level 12 shows 12 / 30.
		if (achieveType == (int)ACHIEVEMENT_TYPE.CH_LEVEL) {
			maxCount = achievementStepInfo.need_index;
			currCount = ObjectManager.instance.playerData.objectData.status.level;
		} else if (achieveType == (int)ACHIEVEMENT_TYPE.CH_BATTLEPOWER) {
			maxCount = achievementStepInfo.need_index;
			currCount = (int)CommonUtil.GetBattlePoint (ObjectManager.instance.playerData);
		} else if (achieveType == (int)ACHIEVEMENT_TYPE.ACHIEVEMENT_GRADEUP) {
			maxCount = achievementStepInfo.need_index;
			currCount = ObjectManager.instance.playerData.achievement_level;
		} else {
			// Other types use complete_count as the target and the count held in data.
			maxCount = achievementStepInfo.complete_count;
			currCount = data.count;
		}

		if (pointLabel != null) {
			pointLabel.text = CommonUtil.ConvertValueStringFormat(achievementStepInfo.complete_exp, STRINGFORMATTYPE.NUMBERING) + "pt";
		}

		currStatusSpr.gameObject.SetActive (true);
		completeObj.SetActive(false);
		// A completed and rewarded row hides the status sprite unless this is the last step, which
		// shows font_complete; a completed but unrewarded row shows completeObj.
		if (data.isComplete) {
			progressBar.spriteName = "achieve_progress_01";
			progressBar.fillAmount = 1f;
			currStatusSpr.gameObject.SetActive (false);
			if (data.isReward) {
				if (data.step == achievement.achievement_step_info [0].step.Count) {
					currStatusSpr.gameObject.SetActive (true);
					currStatusSpr.spriteName = "font_complete";
				}
			} else {
				completeObj.gameObject.SetActive (true);
			}
		} else {
			progressBar.spriteName = "achieve_progress_02";
			progressBar.fillAmount = (float)currCount / (float)maxCount;
			currStatusSpr.spriteName = "font_progress";
		}

		string reward_item_index = "reward_item_index_";
		string reward_item_num = "reward_item_num_";
		for (int i = 0; i < itemIconArr.Length; i++) {
			// Reward slots come by reflection from reward_item_index_N and reward_item_num_N; a
			// slot is hidden when its field is absent or its index is 0.
			if (achievementStepInfo.GetType ().GetField (reward_item_index + (i+1)) != null) {
				int itemIndex = (int)achievementStepInfo.GetType ().GetField (reward_item_index + (i + 1)).GetValue (achievementStepInfo);
				if (itemIndex == 0) {
					itemIconArr [i].gameObject.SetActive (false);
				} else {
					itemIconArr [i].gameObject.SetActive (true);

					int itemNum = (int)achievementStepInfo.GetType ().GetField (reward_item_num + (i + 1)).GetValue (achievementStepInfo);

					ItemData tmpItemData = new ItemData ();
					tmpItemData.index = itemIndex;
					tmpItemData.itemCount = itemNum;
					itemIconArr [i].SetIcon (tmpItemData);
				}
			} else {
				itemIconArr [i].gameObject.SetActive (false);
			}
		}


	}

	/// <summary>
	/// Only the live-value types are refreshed; the other types keep the count given to SetData.
	/// </summary>
	void LateUpdate()
	{
		//currCount update
		if (achieveType == (int)ACHIEVEMENT_TYPE.CH_LEVEL) {
			currCount = ObjectManager.instance.playerData.objectData.status.level;
		} else if (achieveType == (int)ACHIEVEMENT_TYPE.CH_BATTLEPOWER) {
			currCount = (int)CommonUtil.GetBattlePoint (ObjectManager.instance.playerData);
		} else if (achieveType == (int)ACHIEVEMENT_TYPE.ACHIEVEMENT_GRADEUP) {
			currCount = ObjectManager.instance.playerData.achievement_level;
		}
	}

	public void OnClickItem(bool MsgOff = false)
	{
		AchievementData tmpAchieveData = null;
		// Sends only when the client manager holds this index; MsgOff skips the warning message.
		if (MonoSingleton<ClientAchievementManager>.instance.AchievementList.TryGetValue (uiachieveData.index, out tmpAchieveData)) {
			if (!MsgOff) {
				CommonUtil.OpenWarningMsg (15, false);
			}
			MiroZa.Network_Send.Instance.C2G_Achievement_Reward (tmpAchieveData);
		}
	}
}
