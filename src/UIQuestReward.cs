/*
 * Shows the reward screen for a completed quest. Setting quest fills in the name, exp, money and
 * up to three reward item icons. ClickReward hands the quest back to QuestManager and destroys the
 * screen. The UIGame object is hidden in Awake and shown again in ClickReward. The icon and effect
 * prefabs are loaded once in Awake and cloned for each item slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIQuestReward : MonoBehaviour {

	static UIQuestReward _instance = null;

	public static UIQuestReward instance
	{
		get
		{
			return _instance;
		}
	}

	private QuestManager.QuestData _quest;
	/// <summary>
	/// Assigning quest rebuilds the display at once; assigning null leaves the labels and icons as
	/// they were.
	/// </summary>
	public QuestManager.QuestData quest{
		get{ 
			return _quest; 
		}
		set{ 
			_quest = value;
			resetInfo ();
		}
	}

	public UILabel questNameLabel;
	public UILabel expLabel;
	public UILabel moneyLabel;
	public UIGrid ItemIconGrid;

	private GameObject cashingObj;
	private GameObject effectObj;
	private int checkCount;
	void Awake()
	{
		_instance = this;

		if (UIGame.instance != null) {	//UIGame obj OFF
			UIGame.instance.gameObject.SetActive (false);
		}

		cashingObj = MonoSingleton<ResourceManager>.instance.LoadUI ("UI/UIItem/UIItemIcon") as GameObject;
		effectObj = MonoSingleton<ResourceManager>.instance.LoadEffect("Assets/Design/Fx/Prefabs/UI_Eff/Item_result.prefab") as GameObject;

		// While UITutorialBase.instance exists, the screen deactivates itself right away, which
		// also runs OnDisable.
		if (UITutorialBase.instance != null) {
			gameObject.SetActive (false);
		}

		checkCount = 0;
	}

	void resetInfo()
	{
		GameObject objicon = null;
		GameObject objEffect = null;

		if (_quest != null) {
			questNameLabel.text = ObjectManager.instance.getText (_quest.questInfo.namestring);

			// Only the first reward entry is read; exp and money come from it, and a gold item in
			// any slot replaces the money text with that item's count.
			if (_quest.questInfo.reward [0].reward.Count > 0) {
				expLabel.text = string.Format ("{0:n0}", _quest.questInfo.reward [0].reward [0].exp);
				moneyLabel.text = string.Format ("{0:n0}", _quest.questInfo.reward [0].reward [0].money);

				LantaRex.XML_Item_Table itemTable = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Item_Table>() as LantaRex.XML_Item_Table;
				LantaRex.XML_Item itemInfo = null;

				// Slots 01 to 03 go through the same steps. A gold money item only changes the
				// money text, and other money sub types or unknown indexes show nothing. Every
				// other item gets an icon with its count, a visible name label and, when loaded,
				// the effect as a child.
				if (_quest.questInfo.reward [0].reward [0].item_index_01 != 0) {					
					itemInfo = itemTable.item.Find (s=>s.index == _quest.questInfo.reward [0].reward [0].item_index_01);
					if (itemInfo != null) {
						if (itemInfo.main_type == "ic_money") {
							if (itemInfo.sub_type == "isc_gold") {
								moneyLabel.text = CommonUtil.ConvertValueStringFormat(_quest.questInfo.reward [0].reward [0].item_num_01, VelveVio.STRINGFORMATTYPE.NUMBERING);
							}
						}
						else {
							objicon = Instantiate (cashingObj) as GameObject;
							objicon.transform.parent = ItemIconGrid.transform;
							CommonUtil.InitTransform (objicon.transform);

							ItemData item = new ItemData ();
							UIItemIcon icon = objicon.GetComponent<UIItemIcon> ();
							item.index = itemInfo.index;
							item.itemCount = _quest.questInfo.reward [0].reward [0].item_num_01;							
							icon.nameLabel.gameObject.SetActive (true);
							icon.SetItemData (item);

							if (effectObj != null) {
								objEffect = Instantiate (effectObj) as GameObject;
								objEffect.transform.parent = objicon.transform;
								CommonUtil.InitTransform (objEffect.transform);
							}

							checkCount++;
						}
					}
				}

				if (_quest.questInfo.reward [0].reward [0].item_index_02 != 0) {
					itemInfo = itemTable.item.Find (s=>s.index == _quest.questInfo.reward [0].reward [0].item_index_02);
					if (itemInfo != null) {
						if (itemInfo.main_type == "ic_money") {
							if (itemInfo.sub_type == "isc_gold") {
								moneyLabel.text = CommonUtil.ConvertValueStringFormat(_quest.questInfo.reward [0].reward [0].item_num_02, VelveVio.STRINGFORMATTYPE.NUMBERING);
							}
						}
						else {
							objicon = Instantiate (cashingObj) as GameObject;
							objicon.transform.parent = ItemIconGrid.transform;
							CommonUtil.InitTransform (objicon.transform);
							ItemData item = new ItemData ();
							UIItemIcon icon = objicon.GetComponent<UIItemIcon> ();
							item.index = itemInfo.index;
							item.itemCount = _quest.questInfo.reward [0].reward [0].item_num_02;
							icon.nameLabel.gameObject.SetActive (true);
							icon.SetItemData (item);

							if (effectObj != null) {
								objEffect = Instantiate (effectObj) as GameObject;
								objEffect.transform.parent = objicon.transform;
								CommonUtil.InitTransform (objEffect.transform);
							}

							checkCount++;
						}
					}
				}

				if (_quest.questInfo.reward [0].reward [0].item_index_03 != 0) {
					itemInfo = itemTable.item.Find (s=>s.index == _quest.questInfo.reward [0].reward [0].item_index_03);
					if (itemInfo != null) {
						if (itemInfo.main_type == "ic_money") {
							if (itemInfo.sub_type == "isc_gold") {
								moneyLabel.text = CommonUtil.ConvertValueStringFormat(_quest.questInfo.reward [0].reward [0].item_num_03, VelveVio.STRINGFORMATTYPE.NUMBERING);
							}
						}
						else {
							objicon = Instantiate (cashingObj) as GameObject;
							objicon.transform.parent = ItemIconGrid.transform;
							CommonUtil.InitTransform (objicon.transform);
							ItemData item = new ItemData ();
							UIItemIcon icon = objicon.GetComponent<UIItemIcon> ();
							item.index = itemInfo.index;
							item.itemCount = _quest.questInfo.reward [0].reward [0].item_num_03;
							icon.nameLabel.gameObject.SetActive (true);
							icon.SetItemData (item);

							if (effectObj != null) {
								objEffect = Instantiate (effectObj) as GameObject;
								objEffect.transform.parent = objicon.transform;
								CommonUtil.InitTransform (objEffect.transform);
							}

							checkCount++;
						}
					}
				}

				// Lays out only the icons added above, so slots that produced no icon leave no
				// gap.
				ItemIconGrid.Reposition ();	
			}

		}
	}

	void OnDisable()
	{
		// Each DestroyImmediate detaches child 0 at once and moves the next child to index 0, so a
		// re-enabled screen starts from an empty grid.
		int childCnt = ItemIconGrid.transform.childCount;
		for (int i = 0; i < childCnt; i++) {
			DestroyImmediate (ItemIconGrid.transform.GetChild (0).gameObject);
		}
	}

	public void ClickReward()
	{
		bool isPopup = false;

		if (!isPopup) {
			// If the quest triggers a system guide, the quest is stored in SaveQuestData and the
			// guide opens instead of the quest being finished here.
			isPopup = ObjectManager.instance.CheckSystemGuideQuest(quest.questInfo.index);
		}
		
		if (isPopup) {
			MonoSingleton<QuestManager>.instance.SaveQuestData = quest;
			ObjectManager.instance.CheckSystemGuideOpen ();
		} else {
			// When NextQuestCheck returns false, the quest is dropped. It stops being currentQuest
			// if it was, it is removed from runningQuestInfo under its questNum, and a
			// SetQuestList message is sent through CommonUtil.SendMSG.
			if (!MonoSingleton<QuestManager> .instance.NextQuestCheck (quest)) {
				if (MonoSingleton<QuestManager>.instance.currentQuest == quest) {
					MonoSingleton<QuestManager>.instance.currentQuest = null;
				}

				MonoSingleton<QuestManager>.instance.runningQuestInfo.Remove(quest.questNum);

				CommonUtil.SendMSG ("SetQuestList", new object[0]);
			}
		}

		if (UIGame.instance != null) {	//UIGame OBj ON
			UIGame.instance.gameObject.SetActive (true);
		}

		// Runs on every path, so the screen is destroyed after the click whether or not a guide
		// opened.
		Destroy (gameObject);
	}
}
