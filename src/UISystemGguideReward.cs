/*
 * Shows the reward popup for a finished system guide. Assigning systemguideIndex fills the name
 * and count labels from the matching guide entry, and the message label from system string 15.
 * Close restores the talk camera and game UI, removes any remaining tutorial, refreshes the quest
 * list, and destroys the popup.
 */
using UnityEngine;
using LantaRex;

//시스템 가이드 보상 결과창
public class UISystemGguideReward : MonoBehaviour
{
    private int _systemguideIndex = 0;
    public int systemguideIndex
    {
        get
        {
            return _systemguideIndex;
        }
        set
        {
            _systemguideIndex = value;

            XML_GameData_Table a = MonoSingleton<TableManager>.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
            // Searches only the first table entry's first guide list for an item whose index
            // equals the new value.
            XML_GameData_System_Guide_Data itemData = a.tabledata[0].system_guide[0].system_guide.Find(s => s.index == this._systemguideIndex);
            nameLabel.text = itemData.name;
            // Shows the count as "x " followed by reward_item_num_1 run through CommonUtil's value
            // formatter.
            countLabel.text = "x " + CommonUtil.ConvertValueStringFormat(itemData.reward_item_num_1);

            XML_SystemString_Table strTable = MonoSingleton<TableManager>.instance.GetTable<XML_SystemString_Table>() as XML_SystemString_Table;
            XML_SystemString str = strTable.str.Find(s => s.index == 15);
            if(str != null)
            {
                // "#n" markers in table strings are turned into real line breaks. When string 15
                // is missing, the label is emptied.
                msgLabel.text = str.path.Replace("#n", "\n");
            }
            else
            {
                msgLabel.text = string.Empty;
            }
        }
    }

    public UILabel nameLabel;
    public UILabel countLabel;
    public UILabel msgLabel;

    public void Close()
    {
		//퀘스트 시네마때문에 GameTalkUI 비활성화 한 부분 수정
		if (MonoSingleton<GameTalkUI>.instance != null)
		{
			CommonUtil.FindChild(MonoSingleton<GameTalkUI>.instance.gameObject.transform, "Camera").GetComponent<Camera>().depth = 100;
			MonoSingleton<GameTalkUI>.instance.cinemaRoot.SetActive(false);
		}
		
		// UIGame is re-shown only when CheckSaveQuestData returns false.
		if (!MonoSingleton<QuestManager>.instance.CheckSaveQuestData())
        {
            if (!UIGame.instance.gameObject.activeSelf)
            {
                UIGame.instance.gameObject.SetActive(true);
            }
                
        }

        // Any tutorial still alive is destroyed so it cannot keep polling after its reward is
        // shown.
        if (UITutorialBase.instance != null)
        {
            GameObject.Destroy(UITutorialBase.instance.gameObject);
        }

        if (UIQuest.instance != null)
        {
            UIQuest.instance.SetQuestList();
        }

        GameObject.DestroyImmediate(this.gameObject);
    }
  
}
