/*
 * Fills a popup with one quest's details looked up by index in the Quest2 table: title,
 * recommended level, clear mark, exp and gold reward, up to three item rewards, and target and
 * description strings from the string table. Awake builds the three reusable item icons once, and
 * SetInfo reuses them on every call. OnClickMoveBtn uses the stored index to pick the matching
 * running quest as the quest to start, then closes the menu window.
 */
using UnityEngine;
using System.Collections.Generic;
using LantaRex;
using VelveVio;

public class UIQeustInfo : MonoBehaviour
{
	#region Variables
	public UILabel TitleLabel;
	public UILabel LelvelLabel;
	public UILabel DescLabel;
	public UILabel TargetLabel;
	
	public UILabel ExpValueLabel;
	public UILabel GoldValueLabel;
	
	public UIGrid itemGrid;
	public List<UIPopupItemIcon> itemIconList = new List<UIPopupItemIcon>();
	
	public UISprite ClearSpr;
	public TweenScale ClearTweenScale;
	public TweenAlpha ClearTweenAlpha;
	
	public GameObject MoveBtn;
	
	/// <summary>
	/// Stores the index given to SetInfo so the move button can find the quest later.
	/// </summary>
	private int QuestIndex = 0;
	#endregion

	#region Func
	void Awake () { 
		GameObject item = ResourceManager.instance.LoadUI("UI/UIItem/UIPopupItemIcon") as GameObject;
		
		// Creates exactly three icons, which limits SetInfo to item reward slots 1 to 3.
		for(int i = 0; i < 3; i++) {
			GameObject obj = (GameObject)Instantiate(item);
			obj.transform.parent = itemGrid.transform;
			CommonUtil.InitTransform(obj.transform);
			itemIconList.Add(obj.GetComponent<UIPopupItemIcon>());
			obj.gameObject.SetActive(false);
		}
		itemGrid.Reposition();	
		
		TargetLabel.text = string.Empty;
		DescLabel.text= string.Empty;
	}
	
	public void SetInfo(int index, int status) {
		gameObject.SetActive(true);
		TargetLabel.text = string.Empty;
		DescLabel.text= string.Empty;
		
		QuestIndex = index;
		
		// A nonzero status hides the move button; only status 0 shows it.
		if(status != 0)
			MoveBtn.SetActive(false);
		else
			MoveBtn.SetActive(true);
		
		XML_Quest2_Table table = TableManager.instance.GetTable<XML_Quest2_Table>() as XML_Quest2_Table;
		
		XML_Quest2 questInfo = table.quest.Find(s=>s.index == index);

		// If the index is not in the table, the method stops here with the target and description
		// cleared but the other labels left from the previous quest.
		if(questInfo == null) return;
		TitleLabel.text = ObjectManager.instance.getText(questInfo.namestring);
		LelvelLabel.text = "권장 Lv. "+questInfo.lv;
		
		int currQuest = 0;

		currQuest = QuestManager.instance.currQuestIndex;
		
		// The quest counts as cleared when the player's current quest index is past it, and the
		// clear mark's scale and alpha tweens replay from the start.
		if(currQuest > questInfo.index) {
			ClearSpr.gameObject.SetActive(true);
			ClearTweenScale.enabled = true;
			ClearTweenScale.ResetToBeginning();
			ClearTweenAlpha.enabled = true;
			ClearTweenAlpha.ResetToBeginning();
		}
		else {
			ClearSpr.gameObject.SetActive(false);
		}

		ExpValueLabel.text   = CommonUtil.ConvertValueStringFormat( questInfo.reward[0].reward[0].exp,   STRINGFORMATTYPE.NUMBERING);
		GoldValueLabel.text  = CommonUtil.ConvertValueStringFormat( questInfo.reward[0].reward[0].money, STRINGFORMATTYPE.NUMBERING);
		
		string strItemIndex = 	 "item_index_0";
		string strItemNum   = 	 "item_num_0";
		for(int i = 0; i < itemIconList.Count; i++) 
		{
			int _num = i + 1;
			// Reads reward fields by name through reflection: for i = 0, _num is 1 and the field
			// is "item_index_0" + 1 = "item_index_01", with count from "item_num_01".
			int _index = (int)questInfo.reward[0].reward[0].GetType().GetField(strItemIndex + _num).GetValue(questInfo.reward[0].reward[0]);
			int _count = (int)questInfo.reward[0].reward[0].GetType().GetField(strItemNum + _num).GetValue(questInfo.reward[0].reward[0]);
			
			// An item index of 0 means the slot is empty, so its icon is hidden.
			if(_index != 0) 
			{
				itemIconList[i].gameObject.SetActive(true);
				ItemData data = new ItemData();
				data.index = _index;
				data.itemCount = _count;
				
				itemIconList[i].SetIcon(data);
			}
			else {
				itemIconList[i].gameObject.SetActive(false);
			}
		}
		
		XML_String_Table str_table = TableManager.instance.GetTable<XML_String_Table>() as XML_String_Table;
		
		XML_String dummy = str_table.str.Find(s=>s.index == questInfo.task[0].task[0].taskstring);
		if(dummy != null)
			TargetLabel.text = dummy.path;
		
		dummy = str_table.str.Find(s=>s.index == questInfo.task[0].task[0].contents_string);
		if(dummy != null)
			DescLabel.text = dummy.path;
	}
	
	public void OnClickMoveBtn() {
		if(QuestManager.instance != null) {
			// Only quests in runningQuestInfo can be chosen; if none matches, startQuest is left
			// unchanged, and the window closes either way.
			Dictionary<int, QuestManager.QuestData>.Enumerator _enumerator = QuestManager.instance.runningQuestInfo.GetEnumerator();
			while(_enumerator.MoveNext()) {
				if(_enumerator.Current.Key == QuestIndex) {
					QuestManager.instance.startQuest = _enumerator.Current.Value;
					break;
				}
			}
		}
		
		UIGameMenu.instance.Close_Window();
	}
	#endregion
}
