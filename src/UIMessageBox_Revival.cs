/*
 * Death popup with revival options. Awake publishes the instance, hides both button groups, shows
 * one group based on the current map's type and fills both price labels with the cash revival
 * price. Update closes the popup once the dead flag is clear in both the game state and the wait
 * state. The click handlers either teleport by the map's town or safe-zone index or call Revival,
 * which sends a revival request in network mode and clears the dead flags and refills HP and MP
 * locally in single mode.
 */
using UnityEngine;

public class UIMessageBox_Revival : MonoBehaviour
{
	static private UIMessageBox_Revival _instance = null;

    // 부활 버튼 컨트롤러
    public GameObject FieldBtn;
    public GameObject instanceBtn;
    LantaRex.XML_Map mapInfo;

    // 비용 
    public UILabel FieldMoneyLabel;
    public UILabel InstanceMoneyLabel;

    static public UIMessageBox_Revival instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;

        FieldBtn.SetActive(false);
        instanceBtn.SetActive(false);
        // Without player data, mapInfo stays null, so neither button group is shown, the labels
        // keep their prefab text and the teleport handlers send nothing.
        if (ObjectManager.instance != null && ObjectManager.instance.playerData != null)
        {
            LantaRex.XML_Map_Table xmlPlayerTable = (LantaRex.XML_Map_Table)MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Map_Table>();
            mapInfo = xmlPlayerTable.smap.Find(s => s.index == ObjectManager.instance.playerData.nMapID);

            if (mapInfo != null)
            {
                // Any type other than outdoor or instance also gets the field button, so only
                // instance maps show the instance button.
                if (mapInfo.type == "outdoor")
                {
                    FieldBtn.SetActive(true);
                }
                else if (mapInfo.type == "instance")
                {
                    instanceBtn.SetActive(true);
                }
                else
                {
                    FieldBtn.SetActive(true);
                }
            }

            FieldMoneyLabel.text = CommonUtil.ConvertValueStringFormat(StarGateManager.instance.gameData.CashRevivalPrice, VelveVio.STRINGFORMATTYPE.NUMBERING);
            InstanceMoneyLabel.text = CommonUtil.ConvertValueStringFormat(StarGateManager.instance.gameData.CashRevivalPrice, VelveVio.STRINGFORMATTYPE.NUMBERING);
        }
    }

    void Update()
    {
        // 부활 부활되서 닫기
        if ((ObjectManager.instance.playerData.objectData.GState & (long)MiroZa.CGS.CGSF_DEAD) == 0
            && (ObjectManager.instance.playerData.objectData.waitState & (long)MiroZa.CGS.CGSF_DEAD) == 0)
        {
            this.gameObject.SetActive(false);
        }
    }

    // 마을 부활
    public void ClickTownRevival()
    {
        if (mapInfo != null)
        {
            ObjectManager.instance.playerData.isTelRevival = true;
            MiroZa.Network_Send.Instance.C2G_Teleport(mapInfo.dead_town_tel_index);
        }

        // Town revival only closes the popup; unlike the other two options it does not call
        // Revival.
        ClickClose();
    }

    // 안전지역 부활
    public void ClickSafeZoneRevival()
    {
        if (mapInfo != null)
        {
            MiroZa.Network_Send.Instance.C2G_Teleport(mapInfo.dead_tel_index);
        }

        // Sends revival type 1 after the safe-zone teleport request; ClickCashRevival uses type 0.
        Revival(1);
    }

    // 현장 부활
    public void ClickCashRevival()
    {
        // The price is cast to ulong to compare with the red diamond balance; with too few
        // diamonds a warning opens and the popup stays open.
        if ((ulong)StarGateManager.instance.gameData.CashRevivalPrice > ObjectManager.instance.playerData.GetMyMoney(VelveVio.ITEM_MONEY_TYPE.IMT_DIAMOND_RED))
        {
            CommonUtil.OpenWarningMsg(5002);
            return;
        }

        Revival(0);
    }

    public void Revival(byte revivalType)
    {
        if (!MiroZa.Network_Send.Instance.singleMode)
        {
            // If the server state already lacks the dead flag, the client copies real HP and MP
            // into the current values and adopts the server state instead of sending a request.
            if ((ObjectManager.instance.playerObject.serverState & (long)MiroZa.CGS.CGSF_DEAD) == 0)
            {
                ObjectManager.instance.playerObject.status.cur_hp = ObjectManager.instance.playerObject.status.real_hp;
                ObjectManager.instance.playerObject.status.cur_mp = ObjectManager.instance.playerObject.status.real_mp;
                ObjectManager.instance.playerObject.GState = ObjectManager.instance.playerObject.serverState;
            }
            else
            {
                MiroZa.Network_Send.Instance.C2G_Etcp_Revival(revivalType);
            }
        }
        else
        {
            ObjectManager.instance.playerObject.ClearBuff();
            ObjectManager.instance.playerObject.GState &= ~(long)MiroZa.CGS.CGSF_DEAD;
            ObjectManager.instance.playerObject.waitState &= ~(long)MiroZa.CGS.CGSF_DEAD;
			ObjectManager.instance.playerObject.status.cur_hp = ObjectManager.instance.playerObject.status.max_hp;
			ObjectManager.instance.playerObject.status.cur_mp = ObjectManager.instance.playerObject.status.max_mp;
        }

        ClickClose();
    }

    public void ClickClose()
    {
        this.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        UIGameMenu.instance.uiPopupObjList.Add(this.gameObject);
    }

    private void OnDisable()
    {
        // Disabling the popup, whether through ClickClose or through Update, destroys it, so it
        // cannot be shown again after it closes.
        Destroy(this.gameObject);
    }

    public void BtnEffectFunc_Blue(GameObject obj)
    {
        UIGameMenu.instance.PlayUIEffect("UI_touch2_Blue", obj);
    }
}
