/*
 * Shows the result of a PvP match: a win or loss title, the new rank, the honor points and the
 * player's battle power, and on a win the rank and point gains plus a winning-streak number built
 * from digit sprites. The main game UI is hidden for as long as this object exists, from Awake
 * until OnDestroy. OnClickOkBtn leaves the match: it tells the server, removes the spawned
 * objects, ends single mode and queues the menu screens.
 */
using UnityEngine;
using MiroZa;

using VelveVio;

public class UIPvpResult : MonoBehaviour
{
    static UIPvpResult _instance = null;
    public static UIPvpResult instance
    {
        get
        {
            return _instance;
        }
    }

    public UISprite GradeIconSpr;
    public UILabel TitleLabel;
    public UILabel RankLabel;
    public UILabel HonorPointLabel;
    public UILabel BattlePowerLabel;
    public UILabel ChangeRankLabel;
    public UILabel ChangeHonorPointLabel;

    public GameObject Victories;
    public UISprite victoriesNumberSpr;

    void Awake()
    {
        _instance = this;
        UIGame.instance.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        UIGame.instance.gameObject.SetActive(true);
    }

    public void SetPvpInfo(PvpInfo info)
    {
        RankLabel.text = string.Format("{0:N0}", (info.rank));
        HonorPointLabel.text = string.Format("{0:N0}", (info.score));
        BattlePowerLabel.text = string.Format("{0:N0}", (CommonUtil.GetPlayerBattlePoint()));

        Victories.SetActive(false);
        ChangeRankLabel.transform.parent.gameObject.SetActive(false);
        ChangeHonorPointLabel.transform.parent.gameObject.SetActive(false);

        if (info.winCheck == 1)//승리
        {
            TitleLabel.text = "승리";

            // Gains are shown only when the incoming value is above the stored status value; an
            // equal or lower value leaves the change label's parent hidden.
            if (ObjectManager.instance.playerData.objectData.status.pvp_rank < info.rank)
            {
                ChangeRankLabel.transform.parent.gameObject.SetActive(true);
                ChangeRankLabel.text = string.Format("{0:N0}", info.rank - ObjectManager.instance.playerData.objectData.status.pvp_rank);
            }

            if (ObjectManager.instance.playerData.objectData.status.pvp_score < info.score)
            {
                ChangeHonorPointLabel.transform.parent.gameObject.SetActive(true);
                ChangeHonorPointLabel.text = string.Format("{0:N0}", info.score - ObjectManager.instance.playerData.objectData.status.pvp_score);
            }

            if (info.straight_victory > 0)
            {
                Victories.SetActive(true);

                string strNum = info.straight_victory.ToString();
                int strLen = strNum.Length;
                string strSmall = "image_numfont_";

                // Lays the streak out right to left: the digit at position count from the right
                // goes to x = -39 * count, and the rightmost digit reuses the existing sprite. For
                // 12, a clone at x -39 shows 1 and the original sprite shows 2.
                for (int count = strLen - 1; count >= 0; count--)
                {
                    if (count == 0)
                    {
                        this.victoriesNumberSpr.spriteName = strSmall + strNum[strLen - (count + 1)];
                        this.victoriesNumberSpr.MakePixelPerfect();
                    }
                    else
                    {
                        UISprite clone = Instantiate(victoriesNumberSpr);
                        clone.transform.parent = victoriesNumberSpr.transform.parent;
                        CommonUtil.InitTransform(clone.transform);
                        // x is set outright to -39 * count, while y and z are copied from the
                        // original sprite.
                        clone.transform.localPosition = new Vector3(-39 * count, victoriesNumberSpr.transform.localPosition.y, victoriesNumberSpr.transform.localPosition.z);
                        clone.spriteName = strSmall + strNum[strLen - (count + 1)];
                        clone.MakePixelPerfect();
                    }
                }
            }
        }
        else//패배
        {
            TitleLabel.text = "패배";
        }
    }

    public void OnClickOkBtn()
    {
        UIGameMenu.instance.Close_Window();

        Network_Send.Instance.C2G_Exit_Dungeon_Packet();

        // Removes objects with ids 0 to monsterCount - 1, so the counter has to be read here,
        // before it is set to 0 below.
        for (int count = 0; count < MonsterAI.monsterCount; count++)
        {
            ObjectManager.instance.RemoveObject(count);
        }

        MonsterAI.monsterCount = 0;

        StarGateManager.instance.CloseSingleMode();
        ObjectManager.instance.playerData.objectData.GState = (long)CGS.CGSF_NONE;

        // Three screen types, menu, battle and solo battle, are added to UIGameMenu's uiTypeList
        // after single mode has closed.
        UIGameMenu.instance.uiTypeList.Add(UIGameMenu.UI_TYPE.MENU);
        UIGameMenu.instance.uiTypeList.Add(UIGameMenu.UI_TYPE.BATTLE);
        UIGameMenu.instance.uiTypeList.Add(UIGameMenu.UI_TYPE.BATTLE_SOLO);
    }

    public void BtnEffectFunc_Blue(GameObject obj)
    {
        UIGameMenu.instance.PlayUIEffect("UI_touch2_Blue", obj);
    }
}
