/*
 * Shows one dropped item's icon and name as a popup. Once its lifetime runs out, the popup slides
 * up by its own height, fades out over half a second and destroys itself when fully transparent.
 * The equip button sends item packets for the stored item: base-inventory items are moved to a
 * free slot, general items are used with checks for guardian cards and random boxes, costumes go
 * to the costume slot, and equipment goes to its equip slot. Most successful button paths set the
 * lifetime to zero, so the popup dismisses itself on the next frame.
 */
using UnityEngine;

public class UICompareDropItem : MonoBehaviour
{
    public UIItemIcon itemIcon;
    public UILabel itemNameLabel;

    private ItemData item;

    /// <summary>
    /// Found on this object in Awake; its height sets the slide distance and its alpha tells Update
    /// when the fade has ended.
    /// </summary>
    private UISprite compareSprite;
    private float completePosY;
    /// <summary>
    /// Seconds left before dismissal, counted down each frame; setting it to zero starts the slide
    /// and fade on the next Update once deltaTime takes it below zero.
    /// </summary>
    public float maxLifeTime;
    /// <summary>
    /// Set once the fade starts, so the tweens are not restarted every frame.
    /// </summary>
    private bool isDestroy;   

    // Use this for initialization
    void Awake()
    {
        if (compareSprite == null)
        {
            compareSprite = gameObject.GetComponent<UISprite>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        maxLifeTime -= Time.deltaTime;

        if (maxLifeTime < 0.0f && !isDestroy)
        {
            ObjectTweenMove();
            TweenAlpha.Begin(gameObject, 0.5f, 0.0f);
            isDestroy = true;
        }
        else if (isDestroy == true && compareSprite.alpha <= 0.0f)
        {
            // Waits for the alpha tween to reach zero before destroying the object.
            DestroyCompareUI();
        }
    }

    public void SetDropItem(ItemData data)
    {
        // A null item is ignored, and any previously stored item stays.
        if (data == null)
        {
            return;
        }
        item = data;

        itemIcon.SetItemData(item);
        itemNameLabel.text = item.item_name;
    }        

    public void DestroyCompareUI()
    {
        Destroy(this.gameObject);
    }

    public void ObjectTweenMove()
    {
        Vector3 pos = Vector3.zero;
        // The target is the origin raised by the sprite's height on top of the accumulated offset;
        // with a height of 80, the first call targets y = 80.
        pos.y = completePosY + compareSprite.localSize.y;
        completePosY = pos.y;

        TweenPosition.Begin(gameObject, 0.5f, pos);
    }

    public void EquipButtonClick()
    {
        if (TutorialManager.instance != null)
        {
            // During the tutorial the slot number is set on the local item and the equip is passed
            // on by message instead of a packet; the popup is not dismissed.
            item.slotNum = 3; 

            CommonUtil.SendMSG("OnRecvItemEquip", item.itemUID); //UIInventory로
            return;
        } 

        // Items still in the base inventory are moved rather than used or equipped.
        if (item.inventory == (ushort)MiroZa.INVEN_TYPE.IT_BASE)
        {
            if (item.slotType == VelveVio.ITEM_EQUIP_SLOT.WEAPON)
            {
                // Weapons in the base inventory do nothing: no packet, no sound, and the popup
                // stays.
                return;
            }
            else if (item.maintype == VelveVio.INVEN_TAB_TYPE.COSTUME)
            {
                // The destination is one above the free slot reported for the base inventory; if
                // that sum is 65535, nothing is sent and only a log line is written.
                ushort tmp_slotNum = ObjectManager.instance.playerData.GetEmptySlotNum(MiroZa.INVEN_TYPE.IT_BASE);
                ushort tmp_buffer = 1;
                tmp_slotNum += tmp_buffer;                

                if (tmp_slotNum != 65535)
                {
                    MiroZa.Network_Send.Instance.C2G_ITEM_Packet((byte)MiroZa.ITEM_PROTOCOL.IP_MOVEINVEN, item.inventory, item.slotNum, 1, tmp_slotNum);
                }
                else
                {
                    Debug.Log("Find Not EmptySlot");
                }
            }
            else
            {
                ushort tmp_slotNum = ObjectManager.instance.playerData.GetEmptySlotNum(MiroZa.INVEN_TYPE.IT_BASE);
                ushort tmp_buffer = 1;
                tmp_slotNum += tmp_buffer;

                if(tmp_slotNum != 65535)
                {
                    MiroZa.Network_Send.Instance.C2G_ITEM_Packet((byte)MiroZa.ITEM_PROTOCOL.IP_MOVEINVEN, item.inventory, item.slotNum, 1, tmp_slotNum);
                }
                else
                {
                    Debug.Log("Find Not EmptySlot");
                }
            }
            // The sound and the dismissal happen even when no free slot was found.
            UIGameMenu.instance.PlayUISound("UI_Button_Select_01");
            maxLifeTime = 0.0f;
        }
        else
        {
            if (item.maintype == VelveVio.INVEN_TAB_TYPE.GENERAL) //소모품
            {
                // Number of use packets to send; it stays 1 unless a single-result random box
                // raises it.
                int tmp_itemCount = 1;

                if (item.sub_type == "isc_guardian_card")
                {
                    VelveVio.GuardianData Dummydata;
                    // If the card's guardian is already owned, a warning is shown and the popup
                    // stays open; otherwise the register screen opens and the card is still used
                    // below.
                    if (ObjectManager.instance.playerData.GuardianList.TryGetValue(item.item_Effect.iut_guardian_card[0].guardian_index, out Dummydata))
                    {
                        CommonUtil.OpenWarningMsg(5019); //이미 수호천사 목록에 있습니다.
                        return;
                    }
                    else
                    {
                        UIGameMenu.instance.OpenUIDirection(UIGameMenu.DIRECTIONTYPE.GUARDIANREGISTER);
                    }
                }                
                else if (item.sub_type == "isc_random_box_item")
                {
                    LantaRex.XML_RandomBox_Table boxTable = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_RandomBox_Table>() as LantaRex.XML_RandomBox_Table;
                    LantaRex.XML_RandomBox box = boxTable.random_box.Find(s => s.index == item.item_Effect.iut_random_box[0].random_box_index);

                    int tmp_boxitemCount = 0;
                    tmp_boxitemCount = item.item_Effect.iut_random_box[0].random_box_get_count;
                    // Slots needed per box are its get count plus the box's fixed count; if they
                    // exceed the free inventory slots, a warning is shown and nothing is used.
                    tmp_boxitemCount += box.fix_count;

                    int InvenEmpty = ObjectManager.instance.playerData.MY_INVENTORY_COUNT - ObjectManager.instance.playerData.itemList.Count;
                    if (tmp_boxitemCount > InvenEmpty)
                    {
                        CommonUtil.OpenWarningMsg(5001);
                        return;
                    }

                    // Only boxes yielding one item are opened in bulk: a stack of 25 with 4 free
                    // slots gives min(25, 10, 4) = 4 uses, and the result window is told that
                    // count.
                    if(tmp_boxitemCount == 1)
                    {
                        tmp_itemCount = item.itemCount;
                        if (tmp_itemCount > 10)
                        {
                            tmp_itemCount = 10;
                        }
                        if (tmp_itemCount > InvenEmpty)
                        {
                            tmp_itemCount = InvenEmpty;
                        }

                        if (tmp_itemCount > 1)
                        {
                            
                            UIGameMenu.instance.randomBoxIndex = item.item_Effect.iut_random_box[0].random_box_index;
                            UIGameMenu.instance.OpenRandomBoxResult();
                            UIRandomBoxResult.instance.overItemCount = tmp_itemCount;
                            UIRandomBoxResult.instance.StartWait();
                        }
                    }
                    UIGameMenu.instance.randomBoxIndex = item.item_Effect.iut_random_box[0].random_box_index;
                }
                

                UIGameMenu.instance.PlayUISound("UI_ItemUes_01");
                // Sends one use packet per counted item.
                for (int i = 0; i < tmp_itemCount; i++)
                {
                    MiroZa.Network_Send.Instance.C2G_ITEM_USE_Packet(item.itemUID, item.inventory, item.slotNum, item.index);
                }
            }
            else if (item.maintype == VelveVio.INVEN_TAB_TYPE.COSTUME) //코스튬
            {
                UIGameMenu.instance.PlayUISound("UI_Equip_01");
                MiroZa.Network_Send.Instance.C2G_ITEM_Packet((byte)MiroZa.ITEM_PROTOCOL.IP_MOVEINVEN, item.inventory, item.slotNum, 0, 13); //13 캐릭터 코스튬        
            }
            else //장비
            {
                ushort tmp_buffer = 0;
                // The equip slot number is the slot type's numeric value.
                ushort tmp_slotNum = (ushort)((int)item.slotType + tmp_buffer);

                //반지인 경우 착용 중인 반지 슬롯 체크 후 착용 시도하고 있는 반지 다음에 붙여줌
                int ringIndex = 0;

                // For the first earring or ring slot, ringIndex becomes 1 when that slot is filled
                // and 2 when the next slot is also filled. Only the case of 1 moves the target to
                // the next slot; with both filled or the first empty, the first slot is targeted.
                if (item.slotType == VelveVio.ITEM_EQUIP_SLOT.EARRING1 || item.slotType == VelveVio.ITEM_EQUIP_SLOT.RING1)
                {                    
                    for (int i = 0; i < ObjectManager.instance.playerData.activeItemList.Count; i++)
                    {
                        if (ObjectManager.instance.playerData.activeItemList[i].slotNum == tmp_slotNum)
                        {
                            ringIndex++;

                            for (int j = 0; j < ObjectManager.instance.playerData.activeItemList.Count; j++)
                            {
                                if (ObjectManager.instance.playerData.activeItemList[j].slotNum == tmp_slotNum + 1)
                                {
                                    ringIndex++;
                                }
                            }
                            break;
                        }
                    }
                }
                
                if (ringIndex == 1)
                {
                    tmp_slotNum++;
                }

                UIGameMenu.instance.PlayUISound("UI_Equip_01");
                MiroZa.Network_Send.Instance.C2G_ITEM_Packet((byte)MiroZa.ITEM_PROTOCOL.IP_MOVEINVEN, item.inventory, item.slotNum, 0, tmp_slotNum); //착용
            }
            maxLifeTime = 0.0f;
        }
    }
}
