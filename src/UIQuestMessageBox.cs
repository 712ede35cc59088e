/*
 * Shows a confirmation popup for the current quest. On enable it registers with UIGameMenu's popup
 * list and shows the recommended level, with an NGUI colour tag chosen by whether the player's
 * level reaches it, above a system string formatted with the quest name. ClickOk only sets
 * isClickOk. ClickCancel stops the player's quest and deactivates the box, which then destroys
 * itself in OnDisable.
 */
using UnityEngine;

public class UIQuestMessageBox : MonoBehaviour {

	public UILabel textLabel;
	public bool isClickOk;

	public void OnEnable()
	{
		UIGameMenu.instance.uiPopupObjList.Add (gameObject);

		isClickOk = false;
		LantaRex.XML_Quest2_Table table = MonoSingleton<TableManager>.instance.GetTable <LantaRex.XML_Quest2_Table>() as LantaRex.XML_Quest2_Table;
		LantaRex.XML_Quest2 questInfo = table.quest.Find (s => s.index == MonoSingleton<QuestManager>.instance.currQuestIndex);

		if (questInfo != null) {
			string lvText = "[ffffff]";
			if (questInfo.lv > ObjectManager.instance.playerObject.status.level) {
				lvText = "[F90D0D]";
			} else {
				lvText = "[00F616]";
			}

			string questName = ObjectManager.instance.getText (questInfo.namestring);
			LantaRex.XML_SystemString_Table ssTable = MonoSingleton<TableManager>.instance.GetTable <LantaRex.XML_SystemString_Table>() as LantaRex.XML_SystemString_Table;
			LantaRex.XML_SystemString ss = null;
			if (ssTable.mapStr.TryGetValue (20064, out ss)) {
				// "#n" in the stored string becomes a line break, and its {0} receives the quest
				// name; if the entry is missing, the label keeps its previous text.
				string resultOriginalText = ss.path.Replace ("#n","\n");
				textLabel.text = "권장 "+lvText+"Lv."+questInfo.lv+"[-]\n"+string.Format (resultOriginalText, questName);
			}

		}

	}

	void OnDisable()
	{
		Destroy (this.gameObject);
	}

	public void ClickOk()
	{
		isClickOk = true;
	}

	public void ClickCancel()
	{

		ObjectManager.instance.playerObject.animator.StopQuest ();
		this.gameObject.SetActive (false);
	}

	public void BtnEffectFunc_Blue(GameObject obj)
	{
		UIGameMenu.instance.PlayUIEffect("UI_touch2_Blue", obj);
	}

	public void BtnEffectFunc_Orange(GameObject obj)
	{
		UIGameMenu.instance.PlayUIEffect("UI_touch2_Orange", obj);
	}
}
