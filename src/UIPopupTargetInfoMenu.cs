/*
 * Handles a popup menu of actions on the player's current target, read from the player animator's
 * _targetData. Whisper, party invite, friend request and trade each either act or show a warning
 * string and refuse. Every path except the matching refusal in the party invite ends by hiding the
 * popup.
 */
using UnityEngine;
using VelveVio;
using LantaRex;
using MiroZa;

public class UIPopupTargetInfoMenu : UIPopupBase
{
    /// <summary>
    /// 캐릭터 정보
    /// </summary>
    public void ClickChInfo()
    {
		// Character info only opens a message box before hiding the popup.
		UIMessageBox_NonBtn.Open("준비중입니다");
        gameObject.SetActive(false);
	}

    /// <summary>
    /// 귓속말하기
    /// </summary>
    public void ClickWisper()
    {
        // Builds a chat member from the target's name and PID, marked connected, so the chat
        // window opens addressed to the target.
        BaseMember newTarget = new BaseMember();
        newTarget.isConnect = true;
		newTarget.Name = ObjectManager.instance.playerData.objectData.animator._targetData.szName;
		newTarget.PID = ObjectManager.instance.playerData.objectData.animator._targetData.nPID;
        MonoSingleton<ChatManager>.instance.WisperTarget = newTarget;
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.CHAT);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 파티 초대
    /// </summary>
    public void ClickPartyInvite()
    {
        // Unlike the other refusals, this one returns without hiding the popup.
        if(UIRaidSearchingBtn.instance != null && UIRaidSearchingBtn.instance.isSearching == true)
        {
            CommonUtil.OpenWarningMsg(SystemStr_Index.SystemStr_Index_20073);// "매칭 신청중에는 파티를 초대하거나 신청할 수 없습니다."
            return;
        }

        if (ObjectManager.instance.playerData.List_PartyMembers.Count >= 5)
        {
            CommonUtil.OpenWarningMsg(SystemStr_Index.SystemStr_Index_5116);// "파티 인원이 가득 찼습니다."
            gameObject.SetActive(false);
            return;
        }

        // Achievement progress is recorded when the invite is sent, not when anyone answers it.
        MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.PARTY, 1, 1);
        Network_Send.Instance.C2G_Party_Invite(ObjectManager.instance.playerData.objectData.animator._targetData.szName);
        CommonUtil.OpenWarningMsg(SystemStr_Index.SystemStr_Index_5115, ObjectManager.instance.playerData.objectData.animator._targetData.szName);// "{0}님을 초대합니다."
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 친구 추가
    /// </summary>
    public void ClickRequestFriend()
    {
        // A request is sent only while fewer than 30 are pending and none already names this
        // target. With no Network_Send instance, nothing is sent or shown, but the popup still
        // hides.
        if (ObjectManager.instance.playerData.FriendRequestList.Count < 30)
        {
            FriendMember member = ObjectManager.instance.playerData.FriendRequestList.Find(s => s.Name == ObjectManager.instance.playerData.objectData.animator._targetData.szName);
            if (member != null)
            {
                CommonUtil.OpenWarningMsg(SystemStr_Index.SystemStr_Index_6111);// "친구추가 요청 메세지는 한번만 보낼 수 있습니다"
                gameObject.SetActive(false);
                return;
            }

            if (Network_Send.Instance != null)
            {
                Network_Send.Instance.C2G_Friend_Request(ObjectManager.instance.playerData.objectData.animator._targetData.szName);
                CommonUtil.OpenWarningMsg(SystemStr_Index.SystemStr_Index_6112, ObjectManager.instance.playerData.objectData.animator._targetData.szName);// "{0} 님에게 친구 추가 요청을 보냈습니다"
            }
        }
        else
            CommonUtil.OpenWarningMsg(SystemStr_Index.SystemStr_Index_6109);// "친구 추가 신청 목록이 30명을 넘었습니다."
        gameObject.SetActive(false);
    }


	/// <summary>
	/// 교환하기
	/// </summary>
	public void ClickTrade()
	{
		ObjectData target = ObjectManager.instance.playerObject;
		XML_GameData_Table dataTable = (MonoSingleton<TableManager>.instance.GetTable<XML_GameData_Table>()) as XML_GameData_Table;
		// The minimum trade level is value_4 of the gct_general_1 constant; the player is checked
		// first, then the target.
		XML_GameData_general_const_value constValue = dataTable.tabledata[0].general_const_value[0].const_value.Find(s => s.const_type == "gct_general_1");

		if(target.status.level < constValue.value_4)
		{
			CommonUtil.OpenWarningMsg(SystemStr_Index.SystemStr_Index_10001, constValue.value_4.ToString());
			gameObject.SetActive(false);
			return;
		}

		if (ObjectManager.instance.playerObject.animator._targetData.status.level < constValue.value_4)
		{
			CommonUtil.OpenWarningMsg(SystemStr_Index.SystemStr_Index_20032);
			gameObject.SetActive(false);
			return;
		}

		// target is the player here and is reassigned to the target below, so both must be in a
		// safe zone.
		if (target != null && target.animator != null && !target.animator.isSafeZone)
		{
			CommonUtil.OpenWarningMsg(SystemStr_Index.SystemStr_Index_20017);// "마을안에서만 사용할수 있습니다."
			gameObject.SetActive(false);
			return;
		}

		target = ObjectManager.instance.playerObject.animator._targetData;
		if(target != null && target.animator != null && !target.animator.isSafeZone)
		{
			CommonUtil.OpenWarningMsg(SystemStr_Index.SystemStr_Index_20017);// "마을안에서만 사용할수 있습니다."
			gameObject.SetActive(false);
			return;
		}

		// 상대방이 교환중인지 확인하는부분
		if((target.GState & 2097152L) > 0)
		{
			CommonUtil.OpenWarningMsg(SystemStr_Index.SystemStr_Index_20035);
			gameObject.SetActive(false);
			return;
		}

		// The request and its notice go out only after every check has passed.
		CommonUtil.OpenWarningMsg(SystemStr_Index.SystemStr_Index_20036, target.szName);
		Network_Send.Instance.C2G_Trade_Ask(target.szName);
		gameObject.SetActive(false);
	}

    /// <summary>
    /// 닫기
    /// </summary>
    public void ClickClose()
    {
        gameObject.SetActive(false);
    }


}
