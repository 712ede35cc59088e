/*
 * Shows the PvP ranking popup. Each enable registers it in the game menu's popup list, rebuilds
 * its rows from the rankings cached in ObjectManager, and requests fresh rankings once the
 * countdown has run out.
 */
using System.Collections.Generic;
using UnityEngine;
using MiroZa;

public class UIBattleRank : MonoBehaviour
{
    public UIGrid rankList;
    public TweenScale tweenScale;

    private float refreshTime;
    private int sendRank = 1;

    private void OnEnable()
    {
        UIGameMenu.instance.uiPopupObjList.Add(gameObject);

        OnRecvPvPRank();

        // Update lowers the countdown only while the popup is active, so a new request goes out at
        // most once per 60 open seconds.
        if (refreshTime <= 0)
        {
            refreshTime = 60;
            Network_Send.Instance.C2G_PVP_RankingList(sendRank);
        }

        tweenScale.enabled = true;
        tweenScale.ResetToBeginning();
    }

    private void Update()
    {
        if (refreshTime > 0)
        {
            refreshTime -= Time.deltaTime;
        }
    }

    //랭킹 정보 수신
    public void OnRecvPvPRankInfo()
    {
        OnRecvPvPRank();
    }

    public void OnRecvPvPRank()
    {
        // DestroyImmediate detaches the child at once, so childCount drops on each pass; a
        // deferred Destroy would leave the count unchanged and the loop would never end.
        while (rankList.transform.childCount > 0)
        {
            DestroyImmediate(rankList.transform.GetChild(0).gameObject);
        }

        List<PlayerData> rankData = ObjectManager.instance.getPvPRank;

        GameObject rankObj = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIBattleRankItem") as GameObject;
        rankObj = Instantiate(rankObj);
        rankObj.transform.parent = rankList.transform;
        CommonUtil.InitTransform(rankObj.transform);
        // The first row holds the local player's own data, above the ranked entries.
        rankObj.GetComponent<UIBattleRankItem>().player = ObjectManager.instance.playerData;

        for (int i = 0; i < rankData.Count; i++)
        {
            // No more than 50 ranked rows follow the player's row, so the grid holds up to 51
            // items.
            if (i >= 50)
            {
                break;
            }

            rankObj = Instantiate(rankObj);
            rankObj.transform.parent = rankList.transform;
            CommonUtil.InitTransform(rankObj.transform);
            rankObj.GetComponent<UIBattleRankItem>().player = rankData[i];
        }

        rankList.Reposition();
    }

    public void OnClickClose()
    {
        gameObject.SetActive(false);
    }
}
