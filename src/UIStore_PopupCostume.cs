/*
 * Popup that previews a costume before purchase. OpenItemInfo fills the labels, then loads the
 * costume prefab from the UI costume asset bundle, or from resources if the bundle does not open.
 * It places one model instance under charPos. That instance is owned by this popup: it is replaced
 * on the next open and destroyed in OnDisable, so closing the popup always removes it. ClickOk
 * runs the same balance, inventory and packet steps as the item popup.
 */
using UnityEngine;
using MiroZa;
using VelveVio;
using LantaRex;

public class UIStore_PopupCostume : MonoBehaviour
{
    public Transform charPos = null;
    public UISprite itemIcon = null;
    public UILabel nameLabel = null;
    public UILabel descLabel = null;
    public UISprite moneyIcon = null;
    public UILabel moneyLabel = null;

    /// <summary>
    /// Holds at most one model instance, the one under charPos.
    /// </summary>
    private GameObject CostumeModelObj = null;

    private XML_Store_Goods m_goods = null;

    private void OnEnable()
    {
        if (UIGameMenu.instance != null)
        {
            UIGameMenu.instance.uiPopupObjList.Add(gameObject);
        }
    }

    public void OpenItemInfo(XML_Store_Goods goodsData)
    {
        // Activating here triggers OnEnable, so callers do not need a separate Open call.
        gameObject.SetActive(true);
        m_goods = goodsData;

        itemIcon.spriteName = m_goods.icon;
        string nameStr = m_goods.name;
        nameStr = nameStr.Replace("#n", "\n");
        nameLabel.text = nameStr;
        descLabel.text = m_goods.desc.Replace("#n", "\n");

        moneyIcon.spriteName = CommonUtil.GetPriceIconName(m_goods.payment_type);
        moneyLabel.text = CommonUtil.ConvertValueStringFormat(m_goods.price, STRINGFORMATTYPE.NUMBERING);

        GameObject obj = null;

        // The bundle takes priority. The resource path, which uses the same name plus .prefab, is
        // used only when the bundle cannot be opened.
        AssetBundleManager.AssetInfo ainfo = MonoSingleton<AssetBundleManager>.instance.OpenAsssetBundle("vb_player_uicostume.dat");

        if (ainfo != null)
        {
            obj = ainfo.bundle.LoadAsset(m_goods.costume_path + ".prefab") as GameObject;
        }
        else
        {
            obj = MonoSingleton<ResourceManager>.instance.Load(m_goods.costume_path + ".prefab") as GameObject;
        }

        // If no prefab is found, the popup stays open with the new labels, and the previous model
        // is left in place.
        if (obj == null)
        {
            return;
        }

        if (CostumeModelObj != null)
        {
            Destroy(CostumeModelObj);
            CostumeModelObj = null;
        }

        // Resets the display rotation so every new model faces the default direction.
        charPos.localRotation = Quaternion.identity;

        CostumeModelObj = GameObject.Instantiate(obj) as GameObject;
        CostumeModelObj.transform.parent = charPos;

        // Resets the model's local pose under charPos, and the line below puts it on the UI_Char
        // layer so the UI character view renders it.
        CommonUtil.InitTransform(CostumeModelObj.transform);

        PlayerData.ChangeLayersRecursively(CostumeModelObj.transform, "UI_Char");
    }

    public void ClickCancel()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Both ClickCancel and ClickOk deactivate the popup, so the preview model is destroyed on
    /// every close.
    /// </summary>
    void OnDisable()
    {
        if (CostumeModelObj != null)
        {
            Destroy(CostumeModelObj);
            CostumeModelObj = null;
        }
    }

    public void ClickOk()
    {
        // Unlike the item popup, there is no main category 1 or rank check here; the balance check
        // comes first.
        if (UIStore._IsNotHaveMoney(m_goods.payment_type, m_goods.price))
        {
            return;
        }
        if (m_goods.random_box_index != 0)
        {
            LantaRex.XML_RandomBox_Table randomBoxTable = MonoSingleton<TableManager>.instance.GetTable<XML_RandomBox_Table>() as LantaRex.XML_RandomBox_Table;

            LantaRex.XML_RandomBox randomBoxData = randomBoxTable.random_box.Find((s) => { return s.index == m_goods.random_box_index; });

            int reqMinInvenCnt = 0;
            reqMinInvenCnt = m_goods.random_box_get_count;

            if (randomBoxData != null) { reqMinInvenCnt += randomBoxData.fix_count; }

            int nowEmptyInvenCnt = ObjectManager.instance.playerData.MY_INVENTORY_COUNT - ObjectManager.instance.playerData.itemList.Count;

            if (reqMinInvenCnt > nowEmptyInvenCnt)  //인벤창 공간이 없을때
            {
                CommonUtil.OpenWarningMsg(5001, false);
                return;
            }

            UIGameMenu.instance.randomBoxIndex = m_goods.random_box_index;
        }
        if (m_goods.random_box_index == 0)
        {
            LantaRex.XML_SystemString_Table sysStrTable = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_SystemString_Table>() as XML_SystemString_Table;
            LantaRex.XML_SystemString sysStrData = null;

            if (sysStrTable.mapStr.TryGetValue(12, out sysStrData) == true)
            {
                string path = sysStrData.path;
                path = path.Replace("#n", "\n");

                UIMessageBox_NonBtn.Open(path);

                UIGameMenu.instance.PlayUISound("UI_Gacha_02");
            }
        }

        // As in the item popup, box goods store their goods index before the buy packet is sent.
        if (m_goods.random_box_index != 0)
        {
            UIGameMenu.instance.StoreRandomItemIndex = m_goods.index;
        }

        Network_Send.Instance.C2G_ITEMBUY_SHOP_Packet(0, 1, m_goods.index, 1);

        gameObject.SetActive(false);
    }

    public void ClickPad()
    {

    }
}
