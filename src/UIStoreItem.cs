/*
 * Shows one store entry as a grid row: its price, icon, name, level and rank limits,
 * purchase-count tape and cooldown timer. SetData fills the static fields and marks multi-item
 * goods as a set, then calls RefreshData. RefreshData reads this entry's purchase record from
 * ShopManager to work out how many purchases remain and whether a cooldown coroutine must run.
 * ClickItem uses that state, held in currRoutine and isPurchase, to block the click or hand this
 * row back to UIStore.instance.
 */
using UnityEngine;
using MiroZa;
using System;
using System.Collections;
using LantaRex;
using VelveVio;

public class UIStoreItem : MonoBehaviour {

    public UISprite spr_item_icon;
    public UILabel label_name;
    public UILabel label_cost;
    public UILabel label_count;
    public UISprite spr_priceIcon;
    public UILabel levelLimitLabel;

    public XML_Store_Goods goods_data;
    public UILabel BuyNumberCountLabel;
    public UISprite BuyNumberSpr;

    public UILabel CoolTimeCountLabel;

    /// <summary>
    /// Non-null while a cooldown countdown is running. ClickItem treats that as not purchasable.
    /// </summary>
    private Coroutine currRoutine = null;

    /// <summary>
    /// Reset to true on every RefreshData, and set to false only when the purchase limit is used
    /// up.
    /// </summary>
    bool isPurchase = true;

    public bool isSetItem = false;

    public UISprite pkIcon;

    public void SetData(XML_Store_Goods goods)
    {
        // Reset on each call so a reused row does not keep an old set flag.
        isSetItem = false;
        goods_data = goods;

        if (goods_data.payment_type == "payt_cash")
        {
            // Only cash prices get the currency suffix; game-currency prices show the number
            // alone.
            label_cost.text = CommonUtil.ConvertValueStringFormat(goods_data.price, STRINGFORMATTYPE.NUMBERING) + " KRW";
        }
        else
        {
            label_cost.text = CommonUtil.ConvertValueStringFormat(goods_data.price, STRINGFORMATTYPE.NUMBERING);
        }

        spr_priceIcon.spriteName = CommonUtil.GetPriceIconName(goods_data.payment_type);
        spr_item_icon.spriteName = goods_data.icon;
        label_name.text = goods.name.Replace("#n", "\n");

        if (goods.level > 1)
        {
            // For goods that need a level above 1, the system string with key 20071 is used as a
            // format, with the level as argument {0}. If the key is missing, the label is left
            // blank.
            LantaRex.XML_SystemString_Table sysStr = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_SystemString_Table>() as XML_SystemString_Table;
            LantaRex.XML_SystemString sysStrData = null;

            if (sysStr.mapStr.TryGetValue(20071, out sysStrData) == true)
            {
                levelLimitLabel.text = string.Format(sysStrData.path, goods_data.level.ToString());
            }
            else
            {
                levelLimitLabel.text = string.Empty;
            }
        }
        else
        {
            levelLimitLabel.text = string.Empty;
        }

        if(goods.cond_pkp_grade == 0)
        {
            pkIcon.spriteName = string.Empty;
        }
        else
        {
            // Builds the rank sprite name by appending the grade. For example, grade 3 gives
            // "icon_PK_rank03".
            pkIcon.spriteName = "icon_PK_rank0" + goods_data.cond_pkp_grade;
        }

        if (goods.random_box_index != 0)
        {
        }
        else
        {
            XML_Item_Table itemTable = MonoSingleton<TableManager>.instance.GetTable<XML_Item_Table>() as XML_Item_Table;
            for(int i = 0; i < goods.item_list[0].item.Count; i++)
            {
                LantaRex.XML_Item item = itemTable.item.Find((s) => { return s.index == goods.item_list[0].item[i].item_index; });
                if (item != null)
                {
                    if (item.main_type == "ic_money") { continue; }
                    if (item.main_type == "ic_general") { continue; }
                }
            }

            // Goods with more than one item in their first item list count as a set. UIStore then
            // opens the set popup, which lists every item.
            if (goods.item_list[0].item.Count > 1)
            {
                isSetItem = true;
            }
        }

        // Called last, so that goods_data is already set when the purchase record is looked up.
        RefreshData();
    }

    public void RefreshData()
    {
        ShopItem shopItem = null;

        isPurchase = true;

        // A record exists only for goods that have been bought before. Without one, the full limit
        // is shown and no cooldown runs.
        if (ShopManager.instance.ShopItemList.TryGetValue(goods_data.index, out shopItem) == true)
        {
            if (goods_data.re_buy_time > 0)
            {
                System.DateTime start = new System.DateTime(1970, 1, 1, 9, 0, 0); // 유닉스 타임스탬프는 1970년 1월 1일 부터 시작합니다.
                // BuyTime is taken as a number of seconds added to the base time above.
                start = start.AddSeconds(shopItem.BuyTime);

                // Stops any countdown left from an earlier refresh, so that two coroutines never
                // write the label at once.
                if (currRoutine != null)
                {
                    StopCoroutine(currRoutine);
                }

                currRoutine = StartCoroutine(calculateTime(start));
            }
            else
            {
                CoolTimeCountLabel.text = string.Empty;
            }
            
            if (goods_data.buy_number > 0)
            {
                BuyNumberCountLabel.gameObject.SetActive(true);
                string time = string.Empty;

                switch ((ShopManager.SHOPDURATIONTIME)goods_data.duration_time)
                {
                    case ShopManager.SHOPDURATIONTIME.DAILY:    //dailyShop
                        time = "일일 한정 ";
                        BuyNumberSpr.spriteName = "Sale_tape01";
                        break;
                    case ShopManager.SHOPDURATIONTIME.WEEKLY:   //weeklyShop
                        time = "주간 한정 ";
                        BuyNumberSpr.spriteName = "Sale_tape02";
                        break;
                    case ShopManager.SHOPDURATIONTIME.MONTHLY:  //monthlyShop
                        time = "월간 한정 ";
                        BuyNumberSpr.spriteName = "Sale_tape03";
                        break;
                }

                // Remaining purchases equal the limit minus purchases made. For example, a limit
                // of 3 with 1 bought shows "2 / 3". With 3 bought, it shows "0 / 3" and purchase
                // is blocked.
                int num = goods_data.buy_number - shopItem.BuyNumber;
                if (num <= 0)
                {
                    isPurchase = false;
                }

                time = time + num + " / " + goods_data.buy_number;
                BuyNumberCountLabel.text = time;
            }
            else
            {
                BuyNumberCountLabel.gameObject.SetActive(false);
            }
        }
        else
        {
            if (goods_data.buy_number > 0)
            {
                BuyNumberCountLabel.gameObject.SetActive(true);
                string time = string.Empty;

                switch ((ShopManager.SHOPDURATIONTIME)goods_data.duration_time)
                {
                    case ShopManager.SHOPDURATIONTIME.LIMIT:    //limitShop
                        time = "한정 ";
                        BuyNumberSpr.spriteName = "Sale_tape01";
                        break;
                    case ShopManager.SHOPDURATIONTIME.DAILY:    //dailyShop
                        time = "일일 한정 ";
                        BuyNumberSpr.spriteName = "Sale_tape01";
                        break;
                    case ShopManager.SHOPDURATIONTIME.WEEKLY:   //weeklyShop
                        time = "주간 한정 ";
                        BuyNumberSpr.spriteName = "Sale_tape02";
                        break;
                    case ShopManager.SHOPDURATIONTIME.MONTHLY:  //monthlyShop
                        time = "월간 한정 ";
                        BuyNumberSpr.spriteName = "Sale_tape03";
                        break;
                }

                // With no record, nothing has been bought yet, so the count shows as full, for
                // example "3 / 3".
                time = time + goods_data.buy_number + " / " + goods_data.buy_number;
                BuyNumberCountLabel.text = time;
            }
            else
            {
                BuyNumberCountLabel.gameObject.SetActive(false);
            }

            CoolTimeCountLabel.text = string.Empty;
        }
    }

    IEnumerator calculateTime(System.DateTime buyTime)
    {
        // Elapsed time since the purchase, measured against server time rather than the device
        // clock.
        System.TimeSpan total = StarGateManager.instance.GetServerDateTime() - buyTime;

        while (goods_data.re_buy_time > total.TotalSeconds)
        {
            // If server time is earlier than the recorded purchase, elapsed time is negative; the
            // label is then not updated, but the loop keeps waiting.
            if (total.TotalSeconds >= 0)
            {
                // For example, a re_buy_time of 3600 with 600 seconds elapsed shows 3000. F0
                // rounds to whole seconds.
                double displaySec = goods_data.re_buy_time - total.TotalSeconds;

                CoolTimeCountLabel.text = string.Format(" 남은시간 {0:F0}초", displaySec);
            }

            // Checks again once per frame until the cooldown has passed.
            yield return null;
            total = StarGateManager.instance.GetServerDateTime() - buyTime;
        }

        CoolTimeCountLabel.text = string.Empty;

        // Clearing this lets ClickItem accept the entry again.
        currRoutine = null;
    }

    public void ClickItem()
    {
        // The checks run in order: level first, then cooldown or purchase limit. Only an entry
        // that passes both is opened.
        if(goods_data.level > ObjectManager.instance.playerObject.status.level)
        {
            CommonUtil.OpenWarningMsg(5203, false);
            return;
        }

        if (currRoutine != null || isPurchase == false)
        {
            CommonUtil.OpenWarningMsg(6304, false);
            return;
        }

        if (UIStore.instance != null)
        {
            UIStore.instance.OpenItemInfo(this);
        }
    }

}
