/*
 * Top of the quest window, switching between the quest list on tab 0 and the achievement sub-menu
 * on every other tab. OnEnable turns all tabs off, rebuilds achievement data through
 * subMenu.DataLoading, selects tab 0 and loads the quest list. ClicTypeTab parses the tab index
 * from the button name, toggles the old and new tabs, and shows and loads the matching menu.
 */
using UnityEngine;

public class UIQuestTop : MonoBehaviour
{
	public UIQuestMenu mainMenu;
	public UIQuestSubMenu subMenu;
	public UITabBase[] typeTab;
	/// <summary>
	/// The sub-menu reads this plus one as the achievement main type, so it must be updated before
	/// subMenu.LoadList runs.
	/// </summary>
	public int currTypeTab = 0;
	private static UIQuestTop _instance = null;
	public static UIQuestTop instance
	{
		get
		{
			return _instance;
		}
	}
	void Awake()
	{
		_instance = this;
	}
	void OnEnable()
	{
		//탭 UI 리셋 첫번째 매인 탭으로 활성화.
		for(int i = 0; i < typeTab.Length; ++i)
		{
		   typeTab[i].NonActive();
		}
		subMenu.DataLoading();
		currTypeTab = 0;
		typeTab[currTypeTab].Active();
		mainMenu.gameObject.SetActive(true);
		mainMenu.LoadList();
		subMenu.gameObject.SetActive(false);
	}
	public void ClicTypeTab(string name) //탭 클릭 처리.
	{
		// The button name must be a plain integer that indexes typeTab; otherwise int.Parse or the
		// array access throws.
		int temp = int.Parse(name); //누른 버튼의 인덱스.
		if (currTypeTab == temp) //현재 탭과 같은 탭 버튼을 누를 경우.
		{
			return;
		}
		// The old tab and then the new tab each get CheckTab, so both visual states change.
		typeTab[currTypeTab].CheckTab();
		currTypeTab = temp;
		typeTab[currTypeTab].CheckTab();
		if (currTypeTab > 0) //업적 탭.
		{
			mainMenu.gameObject.SetActive(false);
			subMenu.gameObject.SetActive(true);
			subMenu.LoadList();
		}
		else//퀘스트 탭.
		{
			mainMenu.gameObject.SetActive(true);
			mainMenu.LoadList();
			subMenu.gameObject.SetActive(false);
		}
	}
	public void BtnEffectTab(GameObject obj) //탭 버튼 눌렀을 시 효과.
	{
		var eff = UIGameMenu.instance.uiEffectList.Find(s => s.name == "UI_Tab_EFF");
		if (eff != null)
		{
			eff.transform.position = obj.transform.position;
			eff.transform.GetChild(0).transform.localPosition = new Vector3(0, 32, 0);
			eff.transform.GetChild(0).transform.localScale = new Vector3(0.9f, 1, 1);
			eff.transform.GetChild(1).transform.localPosition = new Vector3(0, 0, 0);
			eff.transform.GetChild(1).transform.localScale = new Vector3(1, 1, 1);
			// Turning the effect off and on again restarts it even when it is already showing.
			eff.SetActive(false);
			eff.SetActive(true);
		}

	}
}
