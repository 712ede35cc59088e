/*
 * Shows the player's currency balances and opens the store from the money bar. OnRecvMoney resets
 * each label to 0, then walks the player's money list and writes each known currency with group
 * separators. OnEnable calls it, so the bar is current whenever it appears.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMoney_Box : MonoBehaviour
{
    public UILabel label_cash;      // 캐쉬(레드다이아)
    public UILabel label_freeCash;  // 무료캐쉬(블루다이아)
    public UILabel label_gold;      // 골드
    public UILabel label_pkpoint;   // pk pocint
	public UILabel label_friendshipPoint;


	void OnEnable()
    {
        OnRecvMoney();
    }

    public void OnRecvMoney()
    {
        // Resetting first means a currency missing from the list, or no ObjectManager at all,
        // shows 0 rather than an old value. The pk point and friendship labels may be unassigned,
        // hence their null checks.
        label_cash.text = "0";
        label_freeCash.text = "0";
        label_gold.text = "0";
		if (label_pkpoint != null)
			label_pkpoint.text = "0";
		if (label_friendshipPoint != null)
			label_friendshipPoint.text = "0";


		if (ObjectManager.instance == null)
        {
            return;
        }

        List<ItemData> dataList = ObjectManager.instance.playerData.MoneyList;
        // Matching is by sub_type string: unknown types are ignored, and a type listed twice keeps
        // the later count. An itemCount of 1234567 shows as 1,234,567 under a comma-grouping
        // culture.
        for (int i=0 ; i<dataList.Count ; ++i)
        {
            if (dataList[i].sub_type == "isc_gold")
            {
                label_gold.text = string.Format("{0:n0}", dataList[i].itemCount);
            }
            else if (dataList[i].sub_type == "isc_red_diamond")
            {
                label_cash.text = string.Format("{0:n0}", dataList[i].itemCount);
            }
            else if (dataList[i].sub_type == "isc_blue_diamond")
            {
                label_freeCash.text = string.Format("{0:n0}", dataList[i].itemCount);
            }
			else if (dataList[i].sub_type == "isc_friend_coin")
			{
				if (label_friendshipPoint != null)
					label_friendshipPoint.text = string.Format("{0:n0}", dataList[i].itemCount);
			}
			else if (dataList[i].sub_type == "isc_pk_point")
            {
                if (label_pkpoint != null)
                    label_pkpoint.text = string.Format("{0:n0}", dataList[i].itemCount);
            }
        }
    }


    public void OpenShop()
    {
        // The store menu opens only when no store instance exists; the click sound plays either
        // way.
        if (UIStore.instance == null)
        {
            UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.STORE);


        }
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
    }

}
