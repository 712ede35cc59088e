using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Party invite prompt. If it is not answered it answers No by itself after 60 seconds.
/// </summary>
public class UIMessageBox_Party : MonoBehaviour
{
    private static GameObject goUIPopWnd;
    /// <summary>
    /// The target name is static, so a newer invite replaces the name that an older open box will
    /// answer to.
    /// </summary>
    private static string _strTargetName = string.Empty;
    private static UILabel label_Title;
    private static UILabel label_Text;

    private Coroutine currRoutine;

    public static void Open(string strName="")
    {
        goUIPopWnd = NGUITools.AddChild(UIGameMenu.instance.goMenuRoot.gameObject, MonoSingleton<ResourceManager>.instance.LoadUI("UI/Main/UIMessageBox_Party") as GameObject);
        UIGameMenu.instance.messageBoxList.Add(goUIPopWnd);

        if (label_Text == null)
            label_Text = goUIPopWnd.transform.Find("Popup").Find("Label_Text").GetComponent<UILabel>();

        _strTargetName = strName;
        // Reads as "Join [name]'s party?"
        string strText = "[ "+_strTargetName+" ] 님의 파티에 참여하시겠습니까?";

        label_Text.text = strText;
    }

    private void Awake()
    {
        currRoutine = this.StartCoroutine("TimeCount", 60f);
    }

    private void OnDestroy()
    {
        if(currRoutine != null)
            this.StopCoroutine("TimeCount");
    }

    public void AnswerNo()
    {
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
        byte answer = 0;
        MiroZa.Network_Send.Instance.C2G_Party_InviteAnswer(_strTargetName, answer);
        if (currRoutine != null)
            this.StopCoroutine("TimeCount");

        Destroy(this.gameObject);
    }

    public void AnswerYes()
    {
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
        byte answer = 1;

        // While a raid search is running, Yes is refused: a warning shows and a No answer is sent,
        // but the box stays open.
        if (UIRaidSearchingBtn.instance != null && UIRaidSearchingBtn.instance.isSearching)
        {
            CommonUtil.OpenWarningMsg(20073, false);
            MiroZa.Network_Send.Instance.C2G_Party_InviteAnswer(_strTargetName, 0);
            return;
        }

        // If the player is already in a party, that party is disbanded before the acceptance is
        // sent.
        if (ObjectManager.instance.playerData.List_PartyMembers.Count > 0)
        {
            MiroZa.Network_Send.Instance.C2G_Party_Disband();
            MiroZa.Network_Send.Instance.C2G_Party_InviteAnswer(_strTargetName, answer);
        }
        else
        {
            MiroZa.Network_Send.Instance.C2G_Party_InviteAnswer(_strTargetName, answer);
        }

        MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.PARTY, (int)NEED_CONDITION.PARTY_ACCEPT_INVITEE, 1);
        // ClearMessageBox is expected to close this box along with the others in messageBoxList.
        if (UIGameMenu.instance != null)
            UIGameMenu.instance.ClearMessageBox();
        else
        {
            if (currRoutine != null)
                this.StopCoroutine("TimeCount");
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Answers No, which itself destroys the box, so the timeout also sends a refusal.
    /// </summary>
    public void ClickClose()
    {
        if (currRoutine != null)
            this.StopCoroutine("TimeCount");

        AnswerNo();
        Destroy(this.gameObject);
    }

    IEnumerator TimeCount(float time)
    {
        yield return new WaitForSeconds(time);
        ClickClose();
    }

    void OnEnable()
    {
        UIGameMenu.instance.uiPopupObjList.Add(this.gameObject);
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
