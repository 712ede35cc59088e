/*
 * Popup for buying a single item or a set of items. Open activates it and restarts its scale
 * tween. OpenItemInfo then fills it from a store entry; for a set, it replaces the description
 * with a numbered list of the included items. ClickBuyItem either hands main category 1 to the
 * platform store, or runs the rank, balance and inventory checks, records what the result screens
 * need on UIGameMenu, and sends the buy packet.
 */
using UnityEngine;
using MiroZa;
using VelveVio;
using LantaRex;
using System.Text;

public class UIStore_PopupBuyItem : MonoBehaviour {

    public UISprite spr_item_icon;
    public UILabel  label_Name;
    public UILabel label_Desc;
    public UIButton uiBtnItemBuy;
    /// <summary>
    /// Held between OpenItemInfo and ClickBuyItem, so ClickBuyItem must not run before OpenItemInfo
    /// has been called.
    /// </summary>
    private XML_Store_Goods m_goods = null;
    public int m_store_index = 0;

    public UILabel priceLabel;
    public UISprite priceIconSpr;

    public TweenScale popupTweenScale;

    public GameObject pkLimitObj;

    public UILabel warningLabel;
    public UILabel gameMoneywarningLabel;

    public void Open()
    {
        gameObject.SetActive(true);
        popupTweenScale.enabled = true;
        // Rewinding the tween on each open replays the scale-in animation.
        popupTweenScale.ResetToBeginning();
    }

    public void OpenItemInfo(XML_Store_Goods goods, bool isSet = false)
    {
        m_goods = goods;

        spr_item_icon.spriteName = goods.icon;
        label_Name.text = goods.name.Replace("#n", "\n");
        label_Desc.text = goods.desc.Replace("#n", "\n");

        if(goods.cond_pkp_grade == 0)
        {
            pkLimitObj.SetActive(false);
        }
        else
        {
            pkLimitObj.SetActive(true);
            pkLimitObj.GetComponentInChildren<UISprite>().spriteName = "icon_PK_rank0" + goods.cond_pkp_grade;
        }

        priceIconSpr.spriteName = CommonUtil.GetPriceIconName(m_goods.payment_type);
        // Cash goods show the warning label for real-money purchases; other goods show the
        // game-money one.
        if (m_goods.payment_type == "payt_cash")
        {
            priceLabel.text = CommonUtil.ConvertValueStringFormat(m_goods.price, STRINGFORMATTYPE.NUMBERING) + " KRW";

            warningLabel.gameObject.SetActive(true);
            gameMoneywarningLabel.gameObject.SetActive(false);
        }
        else
        {
            priceLabel.text = CommonUtil.ConvertValueStringFormat(m_goods.price, STRINGFORMATTYPE.NUMBERING);

            warningLabel.gameObject.SetActive(false);
            gameMoneywarningLabel.gameObject.SetActive(true);
        }

        if (isSet == true)
        {
            StringBuilder strBld = new StringBuilder();

            XML_Item_Table itemTable = MonoSingleton<TableManager>.instance.GetTable<XML_Item_Table>() as XML_Item_Table;

            // Each line is numbered from 1 in item-list order. Items missing from the item table
            // are skipped, but their number is still used up.
            for (int i = 0; i < goods.item_list[0].item.Count; i++)
            {
                XML_Item item = itemTable.item.Find((s) => { return s.index == goods.item_list[0].item[i].item_index; });

                if (item != null)
                {
                    //무기 방어구
                    if (item.main_type != "ic_general" && item.main_type != "ic_money")
                    {
                        strBld.Append((i + 1) + ". " + item.name + "_" + CommonUtil.GetItemGradeText(item.grade) + "등급 " + goods.item_list[0].item[i].num + "개\n");
                    }
                        //수호자 카드
                    else if (item.sub_type == "isc_guardian_card")
                    {
                        strBld.Append((i + 1) + ". " + item.name + "_" + CommonUtil.GetItemGradeText(item.grade) + "등급 " + goods.item_list[0].item[i].num + "개\n");
                    }
                    //기타 재료 및 상자 아이템
                    else
                    {
                        strBld.Append((i + 1) + ". " + item.name + goods.item_list[0].item[i].num + "개\n");
                    }
                }
            }

            label_Desc.text = strBld.ToString();
        }
    }

    public void ClickBuyItem()
    {
        // Main category 1 goes to the platform store by Google product ID and returns early. The
        // rank, balance and packet steps below are skipped.
        if (m_goods.main_category == 1)
        {
            StoreManager.instance.BuyProductID(m_goods.ProductID_Google);
            ClickClose();
            return;
        }

        if (m_goods.cond_pkp_grade != 0)
        {
            // The required grade must be at most the player's grade minus one. For example, a
            // requirement of 2 passes for a player at grade 3, but a player at grade 2 is warned.
            if (m_goods.cond_pkp_grade > ObjectManager.instance.playerData.pkp_grade - 1)
            {
                CommonUtil.OpenWarningMsg(20041, false);
                return;
            }
        }


        if (UIStore._IsNotHaveMoney(m_goods.payment_type, m_goods.price))
        {
            return;
        }
        if (m_goods.random_box_index != 0)
        {
            LantaRex.XML_RandomBox_Table randomBoxTable = MonoSingleton<TableManager>.instance.GetTable<XML_RandomBox_Table>() as LantaRex.XML_RandomBox_Table;

            LantaRex.XML_RandomBox randomBoxData = randomBoxTable.random_box.Find((s) => { return s.index == m_goods.random_box_index; });

            // Free slots needed equal the box's get count plus the fixed count from the box table.
            // For example, 2 plus 1 needs 3 slots. A capacity of 50 holding 48 items gives only 2
            // free, so the purchase stops.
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
        else
        {
            XML_SystemString_Table sysStrTable = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_SystemString_Table>() as XML_SystemString_Table;
            LantaRex.XML_SystemString sysStrData = null;

            // Goods that are not boxes show the message with system string key 12 as a non-button
            // box, if that key exists.
            if (sysStrTable.mapStr.TryGetValue(12, out sysStrData) == true)
            {
                string path = sysStrData.path;
                path = path.Replace("#n", "\n");

                UIMessageBox_NonBtn.Open(path);

                UIGameMenu.instance.PlayUISound("UI_Gacha_02");
            }

        }

        // For boxes, the goods index is kept on UIGameMenu before the packet is sent.
        if (m_goods.random_box_index != 0)
        {
            UIGameMenu.instance.StoreRandomItemIndex = m_goods.index;
        }

        Network_Send.Instance.C2G_ITEMBUY_SHOP_Packet(0, 1, m_goods.index, 1);

        ClickClose();
    }

    public void ClickClose()
    {
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        // Registers the popup with UIGameMenu on every enable. UIGameMenu.instance must exist at
        // that point.
        UIGameMenu.instance.uiPopupObjList.Add(gameObject);
    }
}
