/*
 * Lists main quests by chapter tab. LoadList selects the chapter of the current quest,
 * ClickFieldTab switches chapters, and SetChapterQuestList fills the grid. Row objects are pooled
 * in QuestItemList: they are reused in order and parked under HideObj when not needed, never
 * destroyed. After each fill the list is scrolled so that the current quest is in view, directly
 * on the first fill and by centering on later fills.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIQuestMenu : MonoBehaviour {

	List<UIQuestListItem> QuestItemList = new List<UIQuestListItem>();
	public UITabBase[] ChapterTabs;
	int currChapter = 0;

	public GameObject HideObj;
	public UIGrid ListGrid;
	public UIScrollView ListScrollView;

	bool isFirst = true;
	int curr = 0;

	void Awake()
	{
		isFirst = true;
	}

	public void LoadList()
	{
		for (int i = 0; i < ChapterTabs.Length; ++i)
		{
			ChapterTabs[i].AlphaActive(false);			
		}

		LantaRex.XML_Quest2_Table table = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Quest2_Table> () as LantaRex.XML_Quest2_Table;
		LantaRex.XML_Quest2 questInfo = null;
		questInfo = table.quest.Find (s => s.index == MonoSingleton<QuestManager>.instance.currQuestIndex);
		if (questInfo != null) {
			// quest_chapter counts from 1 and the tabs count from 0; when the current quest is not
			// in the table, the first tab is used.
			currChapter = questInfo.quest_chapter - 1;
		} else {
			currChapter = 0;
		}


		ChapterTabs[currChapter].AlphaActive(true);

		SetChapterQuestList ();
	}

	public void ClickFieldTab(string name)
	{
		// The tab's name is parsed as its 0-based chapter index, so tab objects must be named "0",
		// "1" and so on.
		int tabIndex = int.Parse (name);

		if (tabIndex == currChapter)
			return;

		ChapterTabs [currChapter].AlphaToggle ();
		currChapter = tabIndex;
		ChapterTabs [currChapter].AlphaToggle ();
				
		SetChapterQuestList ();
	}

	public void SetChapterQuestList()
	{
		curr = 0;

		int itemListCount = QuestItemList.Count;

		GameObject objItem = MonoSingleton<ResourceManager>.instance.LoadUI ("UI/UIItem/UIQuestListItem") as GameObject;

		LantaRex.XML_Quest2_Table table = MonoSingleton<TableManager>.instance.GetTable <LantaRex.XML_Quest2_Table>() as LantaRex.XML_Quest2_Table;
		int eventTabInx = 0;
		for (int i = 0; i < table.quest.Count; ++i) {
			if (table.quest [i].quest_type == LantaRex.E_QUEST_TYPE.qt_main) {
				if (table.quest [i].quest_chapter - 1 == currChapter) {
					int stat = 0;
					if (table.quest[i].index == MonoSingleton<QuestManager>.instance.currQuestIndex) {
						stat = 0;
					} else {
						// For ints, CompareTo gives 1 when the current quest index is greater, so
						// earlier quests become COMPLETE, and -1 for later quests, which become
						// NONE; for example, current 105 against row 103 gives 1.
						stat = MonoSingleton<QuestManager>.instance.currQuestIndex.CompareTo (table.quest[i].index);
					}


					if (eventTabInx < itemListCount) {
						QuestItemList [eventTabInx].transform.parent = ListGrid.gameObject.transform;
						QuestItemList [eventTabInx].SetQuestInfo (table.quest [i].index, stat);

						if (QuestItemList[eventTabInx].Status == (int)UIQuestListItem.QUESTSTATUS.CURRENT)
						{
							curr = eventTabInx;
						}
					} else {
						GameObject questItemObj = Instantiate (objItem) as GameObject;
						questItemObj.transform.parent = ListGrid.gameObject.transform;
						CommonUtil.InitTransform (questItemObj.transform);

						UIQuestListItem item = questItemObj.GetComponent<UIQuestListItem> ();
						item.SetQuestInfo (table.quest [i].index, stat);
						QuestItemList.Add (item);

						if (item.Status == (int)UIQuestListItem.QUESTSTATUS.CURRENT)
						{
							curr = eventTabInx;
						}
					}

					eventTabInx++;
				}
			}
		}

		if (eventTabInx < itemListCount) {			
			int cnt = itemListCount - eventTabInx;
			for (int i = 0; i < cnt; ++i) {
				QuestItemList [itemListCount - 1 - i].gameObject.transform.parent = HideObj.transform;
			}
		}

		if (QuestItemList.Count > 0) {
			ListGrid.GetComponent<UICenterOnChild> ().enabled = false;
			ListGrid.Reposition ();
			UIPanel panel = ListScrollView.gameObject.GetComponent<UIPanel> ();
			if (isFirst) {
				// Beyond the fourth row, the view is offset so that the current row sits
				// mid-panel: mover = cellHeight*curr - viewHeight/2 + cellHeight/2, for example
				// 100*5 - 400/2 + 50 = 350. clipOffset and localPosition move by opposite amounts,
				// so the content shifts while the clip area stays in place.
				if (curr > 3) {
					float mover = ListGrid.cellHeight * curr;

					Vector3 loc = Vector3.zero;
					mover -= panel.GetViewSize ().y / 2f;
					mover += ListGrid.cellHeight / 2f;
					panel.clipOffset = new Vector2(0,   -1f * mover);
					ListScrollView.gameObject.transform.localPosition = new Vector3 (loc.x, loc.y + mover, 0);
				} else {
					panel.clipOffset = Vector2.zero;
					ListScrollView.gameObject.transform.localPosition = Vector3.zero;
				}
				isFirst = false;
			}
			else {
				// Later fills center on the current row through UICenterOnChild, which stays
				// enabled until the next fill turns it off before Reposition.
				if (curr > 3) {
					ListGrid.GetComponent<UICenterOnChild> ().enabled = true;
					QuestItemList [curr].OnCenter ();
				} 
				else {
					panel.clipOffset = Vector2.zero;
					ListScrollView.gameObject.transform.localPosition = Vector3.zero;
				}
			}
		}
	}	
}
