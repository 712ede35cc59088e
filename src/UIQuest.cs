/*
 * Shows the player's running quests as rows in a UI grid and, when a system guide step is active,
 * one extra guide row. SetQuestList rebuilds every row from QuestManager.runningQuestInfo each
 * time the panel is enabled. AddGuide adds or updates only the guide row and leaves the quest rows
 * alone. Both methods parent rows under QuestList and call UIGrid.Reposition so that new children
 * are laid out.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIQuest : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so instance stays null until a UIQuest has awoken, and the most recently
	/// awoken one wins.
	/// </summary>
	static UIQuest _instance = null;
	public static UIQuest instance
	{
		get
		{
			return _instance;
		}
	}

	public Transform QuestList;
	public SystemGuideItem systemGuideItem = null;

	// Use this for initialization
	void Awake ()
	{
		_instance = this;
	}

	void OnEnable()
	{
		SetQuestList ();
	}

	public void SetQuestList()
	{
		// These guards let the method be called before player data exists; in that case the list
		// keeps its current rows.
		if (ObjectManager.instance == null) {
			return;
		}

		if (ObjectManager.instance.playerData == null) {
			return;
		}

		int childCnt = QuestList.childCount;
		// DestroyImmediate removes the child at once, so index 0 is always the next remaining
		// child; childCnt is read first because childCount shrinks on each pass.
		for (int i = 0; i < childCnt; i++) {
			DestroyImmediate (QuestList.GetChild (0).gameObject);
		}

		GameObject questItemObj = MonoSingleton<ResourceManager>.instance.LoadUI ("UI/UIItem/QuestItem") as GameObject;

		if (questItemObj != null) {

			foreach (KeyValuePair<int, QuestManager.QuestData> pair in MonoSingleton<QuestManager>.instance.runningQuestInfo) {
				questItemObj = Instantiate (questItemObj) as GameObject;
				questItemObj.transform.parent = QuestList;
				questItemObj.transform.localPosition = Vector3.zero;
				questItemObj.transform.localScale = Vector3.one;
				questItemObj.transform.localRotation = Quaternion.identity;
				QuestItem questItem = questItemObj.GetComponent<QuestItem> ();
				questItem.questData = pair.Value;
			}
		}

		// A nonzero step from GetSystemguideStep(0) adds a guide row, and zero leaves only the
		// quest rows.
		int systemGuideIndex = ObjectManager.instance.GetSystemguideStep(0);
		if (systemGuideIndex != 0) {
			GameObject systemGuideItemObj = MonoSingleton<ResourceManager>.instance.LoadUI ("UI/UIItem/SystemGuideItem") as GameObject;
			GameObject sysItem = Instantiate (systemGuideItemObj) as GameObject;
			sysItem.transform.parent = QuestList;
			CommonUtil.InitTransform (sysItem.transform);
			systemGuideItem = sysItem.GetComponent<SystemGuideItem> ();
			systemGuideItem.systemGuideIndex = systemGuideIndex;
		}


		QuestList.GetComponent<UIGrid> ().Reposition ();
	}

	public void AddGuide()
	{
		int systemGuideIndex = ObjectManager.instance.GetSystemguideStep(0);
		if (systemGuideIndex != 0) {
			// The guide row created by SetQuestList is reused when it exists, and only its index
			// changes; the grid is repositioned only when a new row is created.
			if (systemGuideItem != null) {
				systemGuideItem.systemGuideIndex = systemGuideIndex;
			}
			else {
				GameObject systemGuideItemObj = MonoSingleton<ResourceManager>.instance.LoadUI ("UI/UIItem/SystemGuideItem") as GameObject;
				GameObject sysItem = Instantiate (systemGuideItemObj) as GameObject;
				sysItem.transform.parent = QuestList;
				CommonUtil.InitTransform (sysItem.transform);
				systemGuideItem = sysItem.GetComponent<SystemGuideItem> ();
				systemGuideItem.systemGuideIndex = systemGuideIndex;

				QuestList.GetComponent<UIGrid> ().Reposition ();
			}
		}
	}
}
