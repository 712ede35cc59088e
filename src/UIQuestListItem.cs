/*
 * Fills one row of the chapter quest list from the quest table and lets the player start that
 * quest. SetQuestInfo takes a quest index and a status value. The status chooses between the block
 * sprite, the move button and the clear sprite, and the player's level colours the
 * recommended-level label. Exp, gold and item icons come from the first reward entry. OnCenter
 * scrolls the enclosing list to this row.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIQuestListItem : MonoBehaviour {

	public UILabel TitleLabel;
	public UILabel DescLabel;
	public UILabel StatusLabel;
	public UISprite checkSpr;
	public UISprite BackSpr;
	public UISprite clearSpr;

	public int QuestIndex;

	public enum QUESTSTATUS{
		NONE = -1,
		CURRENT,
		COMPLETE
	}

	public int Status;

	public UISprite fieldNameSpr;
	public UISprite fieldNameBackSpr;
	public UIButton moveBtn;
	public UISprite BlockSpr;
	public UILabel expLabel;
	public UILabel goldLabel;
	public List<UIPopupItemIcon> itemIconList = new List<UIPopupItemIcon>();

	public void SetQuestInfo(int index, int status)
	{
		QuestIndex = index;

		LantaRex.XML_Quest2_Table table = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Quest2_Table> () as LantaRex.XML_Quest2_Table;
		// The index must exist in the table, and the quest needs a task[0].task[0] and a
		// reward[0].reward[0], because questInfo is used below without checks.
		LantaRex.XML_Quest2 questInfo = table.quest.Find(s => s.index == QuestIndex);	

		TitleLabel.text = "- "+ObjectManager.instance.getText (questInfo.namestring);

		DescLabel.text = ObjectManager.instance.getText (questInfo.task [0].task [0].taskstring);

		Status = status;

		// Every status and reward element is reset first, because UIQuestMenu reuses rows for
		// other quests and would otherwise show the previous quest's state.
		clearSpr.gameObject.SetActive (false);

		fieldNameSpr.spriteName = "field_name_0" + questInfo.quest_chapter;
		fieldNameBackSpr.spriteName = "field_image_0" + questInfo.quest_chapter;
		moveBtn.gameObject.SetActive (false);

		BlockSpr.gameObject.SetActive (false);
		checkSpr.gameObject.SetActive (false);
		expLabel.transform.parent.gameObject.SetActive(true);
		goldLabel.transform.parent.gameObject.SetActive(true);

		expLabel.text = string.Empty;
		goldLabel.text = string.Empty;

		for (int i = 0; i < itemIconList.Count; ++i) {
			itemIconList [i].gameObject.SetActive (false);
		}

		// The player's level below, equal to or above the recommended level questInfo.lv selects
		// one of three label colours.
		if (ObjectManager.instance.playerData.objectData.status.level < questInfo.lv) {
			StatusLabel.color = new Color (178 / 255f, 244 / 255f, 152 / 255f);
		}
		else if (ObjectManager.instance.playerData.objectData.status.level == questInfo.lv) {
			StatusLabel.color = new Color (60 / 255f, 198 / 255f, 232 / 255f);
		}
		else {
			StatusLabel.color = new Color (255 / 255f, 87 / 255f, 87 / 255f);
		}

		StatusLabel.text = "권장 Lv."+questInfo.lv;

		// A status other than -1, 0 or 1 matches no case and leaves all three indicators hidden.
		switch ((QUESTSTATUS)Status) {
		case QUESTSTATUS.NONE:
			{
				BlockSpr.gameObject.SetActive (true);
			}
			break;
		case QUESTSTATUS.CURRENT:
			{
				moveBtn.gameObject.SetActive (true);
			}
			break;
		case QUESTSTATUS.COMPLETE:
			{
				StatusLabel.text = string.Empty;
				clearSpr.gameObject.SetActive (true);
			}
			break;
		}

		if (questInfo.reward [0].reward [0].exp > 0) {
			expLabel.text = CommonUtil.ConvertValueStringFormat(questInfo.reward [0].reward [0].exp, VelveVio.STRINGFORMATTYPE.NUMBERING);
		}

		string rewardIndexName = "item_index_0";
		string rewardNumName = "item_num_0";
		int activeCnt = 0;
		// Reward slots are read by reflection from fields item_index_0N and item_num_0N for N from
		// 1 to itemIconList.Count, so slot i = 0 reads item_index_01 and item_num_01. The reward
		// row needs such fields for each icon slot. activeCnt packs non-gold items into the icons
		// in order, so an empty slot leaves no gap.
		for (int i = 0; i < itemIconList.Count; ++i) {			
			int nextIndex = i + 1;
			object indexResult = questInfo.reward [0].reward [0].GetType ().GetField (rewardIndexName+nextIndex.ToString()).GetValue (questInfo.reward [0].reward [0]);
			object numResult = questInfo.reward [0].reward [0].GetType ().GetField (rewardNumName+nextIndex.ToString()).GetValue (questInfo.reward [0].reward [0]);
			int itemIndex = (int)indexResult;
			int itemNum = (int)numResult;

			if (itemIndex != 0) {
				ItemData data = new ItemData ();
				data.index = itemIndex;
				data.itemCount = itemNum;

				if (data.sub_type == "isc_gold") {
					goldLabel.text = CommonUtil.ConvertValueStringFormat(data.itemCount, VelveVio.STRINGFORMATTYPE.NUMBERING);
				}
				else {
					itemIconList[activeCnt].gameObject.SetActive (true);
					itemIconList [activeCnt].SetIcon (data);

					activeCnt++;
				}


			}
		}

		// Hides the gold and exp blocks when nothing was written, such as zero exp or no gold
		// item.
		if (goldLabel.text.Length <= 0) {
			goldLabel.transform.parent.gameObject.SetActive(false);
		}

		if (expLabel.text.Length <= 0) {
			expLabel.transform.parent.gameObject.SetActive(false);
		}
	}

	public void OnClickQuestItem()
	{
		if (MonoSingleton<QuestManager>.instance != null) {

			// startQuest is set only when runningQuestInfo has a key equal to this row's index;
			// the window closes either way.
			foreach (KeyValuePair<int, QuestManager.QuestData> pair in MonoSingleton<QuestManager>.instance.runningQuestInfo) {
				if (pair.Key == QuestIndex) {
					MonoSingleton<QuestManager>.instance.startQuest = pair.Value;
					break;
				}
			}
		}

		UIGameMenu.instance.PlayUISound ("UI_Button_Click_01");
		UIGameMenu.instance.Close_Window ();
	}

	public void OnClear()
	{
		checkSpr.gameObject.SetActive (false);
	}

	public void OnCenter()
	{
		UICenterOnChild mCenterOnChild = NGUITools.FindInParents<UICenterOnChild>(gameObject);
		UIPanel mPanel = NGUITools.FindInParents<UIPanel>(gameObject);

		// Center on the child
		if (mCenterOnChild != null)
		{
			// A disabled UICenterOnChild still skips the panel fallback, so in that case nothing
			// moves.
			if (mCenterOnChild.enabled)
			{
				mCenterOnChild.CenterOn(transform);
			}
		}
		else if (mPanel != null)
		{
			if (mPanel.clipping != UIDrawCall.Clipping.None)
			{
				UIScrollView mUIScrollView = mPanel.GetComponent<UIScrollView>();

				// Negating the row's position in panel space gives the panel offset that brings
				// the row to the panel origin; axes that the scroll view cannot move keep the
				// panel's current coordinate.
				Vector3 pos = -mPanel.cachedTransform.InverseTransformPoint(transform.position);

				if (!mUIScrollView.canMoveHorizontally) pos.x = mPanel.cachedTransform.localPosition.x;
				if (!mUIScrollView.canMoveVertically) pos.y = mPanel.cachedTransform.localPosition.y;

				SpringPanel.Begin(mPanel.cachedGameObject, pos, 6f);
				return;
			}
		}
	}
}
