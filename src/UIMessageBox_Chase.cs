/*
 * Offers ways to travel toward a target picked on the world map: walking to an NPC, teleporting
 * straight to it for blue diamonds, or moving through a portal to another map. Each Open overload
 * spawns the window, hides the buttons that do not fit its target and stores the target in static
 * fields, so the buttons act on whatever box was opened last. Every action closes the box and the
 * world map window, and disabling the box destroys it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LantaRex;

public class UIMessageBox_Chase : MonoBehaviour
{
    private static GameObject goUIPopWnd;
    private static int npcID;
    private static XML_Portal_Data portalData;

    /// <summary>
    /// NPC ID 를 보낸다
    /// </summary>
    public static void Open(int ID)
    {
        // NPC mode hides the portal button and stores only the NPC id; portalData keeps whatever
        // an earlier portal box left there.
        if (UICamera.list.size > 0)
            goUIPopWnd = NGUITools.AddChild(UIGameMenu.instance.goMenuRoot.gameObject, MonoSingleton<ResourceManager>.instance.LoadUI("UI/Main/UIMessageBox_Chase") as GameObject);
        else
            return;

        CommonUtil.FindChild(goUIPopWnd.transform, "ProtalMoveBtn").gameObject.SetActive(false);

        npcID = ID;
    }

    public static void Open(XML_Portal_Data Data)
    {
        if (UICamera.list.size > 0)
            goUIPopWnd = NGUITools.AddChild(UIGameMenu.instance.goMenuRoot.gameObject, MonoSingleton<ResourceManager>.instance.LoadUI("UI/Main/UIMessageBox_Chase") as GameObject);
        else
            return;

        CommonUtil.FindChild(goUIPopWnd.transform, "MoveBtn").gameObject.SetActive(false);
        CommonUtil.FindChild(goUIPopWnd.transform, "ImmediatelyMoveBtn").gameObject.SetActive(false);
        CommonUtil.FindChild(goUIPopWnd.transform, "WarningLabel").gameObject.SetActive(false);

        portalData = Data;
    }

    public void ClickMove()
    {
        ObjectManager.instance.playerData.objectData.animator.MoveNpcTask(npcID, UIWorldMap.instance.SelectMapinfo.index);
        ClickClose();
        UIGameMenu.instance.Close_Window();
    }

    public void ClickImmediatelyMove()
    {
        // With fewer than 30 blue diamonds, warning 5003 is shown and the box closes without
        // teleporting.
        if (ObjectManager.instance.playerData.GetMyMoney(VelveVio.ITEM_MONEY_TYPE.IMT_DIAMOND_BLUE) < 30)
        {
            CommonUtil.OpenWarningMsg(5003, false);
            ClickClose();
            return;
        }

        XML_Respawn_Table respawnTable = MonoSingleton<TableManager>.instance.GetTable<XML_Respawn_Table>() as XML_Respawn_Table;

        List<XML_Respawn_Npc> respawnNpc = null;
        Vector3 movePos = new Vector3();

        // Finds the respawn list of the selected map, then the entry for the NPC, and the first
        // match wins each time; if either is missing, movePos stays at zero.
        for (int i = 0; i < respawnTable.respawn.Count; i++)
        {
            if (respawnTable.respawn[i].map == UIWorldMap.instance.SelectMapinfo.index)
            {
                respawnNpc = respawnTable.respawn[i].resp;
                break;
            }
        }

        if (respawnNpc != null)
        {
            for (int i = 0; i < respawnNpc.Count; i++)
            {
                if (respawnNpc[i].npc == npcID)
                {
                    movePos.y = ObjectManager.instance.playerData.objectData.gameObject.transform.localPosition.y;

                    // A rectangle spawn uses its midpoint and a circle spawn its centre, scaled by
                    // 0.1; e.g. left 100, right 300 gives x = (100 + 100) * 0.1 = 20. The height
                    // is the player's current local y.
                    if (respawnNpc[i].resp_type == "respt_rectangle")
                    {
                        movePos.x = (respawnNpc[i].left + ((respawnNpc[i].right - respawnNpc[i].left) / 2)) * 0.1f;
                        movePos.z = (respawnNpc[i].bottom + ((respawnNpc[i].top - respawnNpc[i].bottom) / 2)) * 0.1f;
                    }
                    else if (respawnNpc[i].resp_type == "respt_circle")
                    {
                        movePos.x = respawnNpc[i].circle_pos_x * 0.1f;
                        movePos.z = respawnNpc[i].circle_pos_y * 0.1f;
                    }
                    break;
                }
            }
        }

        // The running quest, quest play, target movement and auto button are cleared before the
        // teleport cast starts.
        MonoSingleton<QuestManager>.instance.runningPlayerTask = null;
        ObjectManager.instance.playerData.objectData.animator.StopQuest();
        ObjectManager.instance.playerData.objectData.animator.StopMoveTarget();
        UIGame.instance.ReleaseAutoBtn();

        UIGameMenu.instance.StartTelCasting(UIWorldMap.instance.SelectMapinfo.index, movePos);

        ClickClose();
        UIGameMenu.instance.Close_Window();
    }

    public void CilckPortalMove()
    {
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
        ObjectManager.instance.playerData.objectData.animator.MoveMapTask(portalData.map);
        ClickClose();
        UIGameMenu.instance.Close_Window();
    }

    public void ClickClose()
    {
        Destroy(this.gameObject);
    }

    void OnEnable()
    {
        UIGameMenu.instance.uiPopupObjList.Add(this.gameObject);
    }

    /// <summary>
    /// Hiding the box destroys it, so a disabled box is never reused.
    /// </summary>
    void OnDisable()
    {
        ClickClose();
    }

    public void BtnEffectFunc_Blue(GameObject obj)
    {
        UIGameMenu.instance.PlayUIEffect("UI_touch2_Blue", obj);
    }

    public void BtnEffectFunc_Green(GameObject obj)
    {
        UIGameMenu.instance.PlayUIEffect("UI_touch2_Green", obj);
    }
}
