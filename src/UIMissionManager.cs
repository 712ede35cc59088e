/*
 * Each time it is enabled, shows the quest panel and hides the party panel; ClickQuest makes the
 * same switch on demand.
 */
using UnityEngine;
using VelveVio;

public class UIMissionManager : MonoBehaviour {
	public GameObject go_quest;
	public GameObject go_party;

	public UIButton Btn_Quest;
	public UIButton Btn_Party;

	public UISprite spr_check_quest;
	public UISprite spr_check_party;

	#region Base

	void OnEnable()
	{
		ClickQuest();
	}

	
	#endregion

	public void ClickQuest()
	{
		go_party.gameObject.SetActive(false);
		go_quest.gameObject.SetActive(true);
	}
}
