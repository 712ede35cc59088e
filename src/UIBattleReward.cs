/*
 * Shows the PvP tier reward popup. Each enable registers it in the game menu's popup list and
 * rebuilds one row per tier entry from the game data table. The reward button sends a claim
 * request only when the player's reward tier is positive.
 */
using UnityEngine;
using System.Collections.Generic;
using LantaRex;

public class UIBattleReward : MonoBehaviour
{
    public UIGrid rewardList;
    public UIButton rewardBtn;
    public TweenScale tweenScale;

    private void OnEnable()
    {
        UIGameMenu.instance.uiPopupObjList.Add(gameObject);
        OnRecvPvPReward();
        
        tweenScale.enabled = true;
        tweenScale.ResetToBeginning();
    }

    public void OnRecvPvPReward()
    {
        //UI SET 보상
        while (rewardList.transform.childCount > 0)
        {
            // DestroyImmediate removes the child at once, so childCount falls on each pass and the
            // loop ends.
            DestroyImmediate(rewardList.transform.GetChild(0).gameObject);
        }

        XML_GameData_Table table = MonoSingleton<TableManager>.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
        // Only the first table entry and its first tier group are read, so both must exist or the
        // indexing throws.
        List<XML_GameData_pvpv_tier_infoData> rewardDataTable = table.tabledata[0].pvp_tier_info[0].pvp_tier_info;

        GameObject rewardObj = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIBattleRewardItem") as GameObject;
        for (int i = 0; i < rewardDataTable.Count; i++)
        {
            rewardObj = Instantiate(rewardObj);
            rewardObj.transform.parent = rewardList.transform;
            CommonUtil.InitTransform(rewardObj.transform);
            rewardObj.GetComponent<UIBattleRewardItem>().data = rewardDataTable[i];
        }

        rewardList.Reposition();
    }

    public void OnClickClose()
    {
        gameObject.SetActive(false);
    }

    public void OnClickReward()
    {
        // A positive tier is sent as a byte with the claim request. Zero or below shows warning
        // message 5501 instead.
        if (ObjectManager.instance.playerObject.status.pvp_reward_tier > 0)
        {
            //전체 유저 보상 래더 체크 >0 인 경우 규정에 따라 보상을 줌.
            MiroZa.Network_Send.Instance.C2G_PVP_Reward((byte)ObjectManager.instance.playerObject.status.pvp_reward_tier);
        }
        else
        {
            //그렇지 않은 경우 보상을 못받음.
            CommonUtil.OpenWarningMsg(5501, false);
        }
    }
}
