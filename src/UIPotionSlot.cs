/*
 * Potion quick slot built on UICoolTimeSlot. Assigning itemID looks the item up in the player's
 * itemList, sets the button and gauge sprites, takes the HP or MP potion cooldown from game data
 * and shows the item count. Update counts _time down each frame, draws the overlay from the
 * remaining fraction, calls UIGamePad.UpdatePotion while no cooldown runs, and copies the item
 * count into currCount. OnClickBtn and OnAutoClick share one use path: cooldown, potion buff and
 * full HP/MP checks, then starting the cooldown, sending the item-use packet, playing a sound and
 * spawning the effect. Only the manual click reports the potion-cooldown buff with a system
 * message.
 */
using UnityEngine;
using MiroZa;

public class UIPotionSlot : UICoolTimeSlot
{
    /// <summary>
    /// Not reset when itemID changes, so an item that is neither an HP nor an MP potion keeps the
    /// previous slot's cooldown length.
    /// </summary>
    private float _coolTime = 0;
    /// <summary>
    /// Remaining cooldown in seconds; while above zero both click paths return at once.
    /// </summary>
    private float _time;
    private ItemData _itemData;
    /// <summary>
    /// Writing this field directly skips the setter's lookup, so _itemData and the icons stay as
    /// they were.
    /// </summary>
    public long _itemID;

    private int _currCount;
    
    bool checkStatus = true;

    public long itemID
    {
        get
        {
            return _itemID;
        }
        set
        {
            _itemID = value;

            // Cleared first, so a failed lookup leaves the slot empty, which Update then treats as
            // no item.
            _itemData = null;

            // Without player data the button and icon objects keep their state, and only the
            // sprite names fall back to the empty-slot sprite.
            if (ObjectManager.instance.playerData != null)
            {
                if (ObjectManager.instance.playerData.itemList.TryGetValue(_itemID, out _itemData))
                {
                    this.GetComponent<UIButton>().enabled = true;
                    iconSpr.gameObject.SetActive(true);

                    this.GetComponent<UIButton>().normalSprite = _itemData.itemicon;
                    iconGageSpr.spriteName = _itemData.itemicon;

                    // HP effects are checked before MP, so an item carrying both gets the HP
                    // cooldown.
                    if (_itemData.item_Effect.iut_potion_hp.Count > 0)
                    {
                        _coolTime = StarGateManager.instance.gameData.hp_potion_cooltime;
                    }
                    else if (_itemData.item_Effect.iut_potion_mp.Count > 0)
                    {
                        _coolTime = StarGateManager.instance.gameData.mp_potion_cooltime;
                    }
                    SetText(string.Format("{0:D}", _itemData.itemCount));
                    // Returning here skips the empty-slot sprite reset below.
                    return;
                }

                this.GetComponent<UIButton>().enabled = false;
                iconSpr.gameObject.SetActive(false);
            }

            iconSpr.spriteName = "item_slot";
            iconGageSpr.spriteName = "item_slot";
        }
    }

    public int currCount
    {
        get
        {
            return _currCount;
        }
        set
        {
            // Update assigns the count every frame, so the label is reformatted only when the
            // value actually changes.
            if (_currCount != value)
            {
                SetText(string.Format("{0:D}", value));
            }
            _currCount = value;
        }
    }

    void Update()
    {
        if (_itemData == null)
        {
            if(cooltimeLabel != null)
            {
                cooltimeLabel.enabled = false;
            }
            SetFillAmount(0);

            return;
        }

        // With _coolTime 10 and _time ticked down to 4, the ratio is 0.4, SetFillAmount receives
        // 0.6, and the overlay fill is 0.4, shrinking to 0 as _time runs out.
        if (_time > 0 && _coolTime > 0)
        {
            _time -= Time.deltaTime;
            float w_fillAmount = _time / _coolTime;
            SetFillAmount(1 - w_fillAmount);
        }
        else
        {
            // While no cooldown runs, this calls the game pad refresh on every frame.
            SetFillAmount(0);

            if (UIGamePad.instance != null)
            {
                UIGamePad.instance.UpdatePotion();
            }
        }
        currCount = _itemData.itemCount;
    }

    public void RefreshSlotCount()
    {
        if (_itemData != null)
        {
            SetText(string.Format("{0:D}", _itemData.itemCount));
        }
    }

    public void OnAutoClick()
    {
        // The automatic path returns silently on every blocked case, including the potion-cooldown
        // buff.
        if (_time > 0)
        {
            return;
        }

        if (_itemData == null)
        {
            return;
        }

        if ((ObjectManager.instance.playerObject.buff_state & (ushort)CommonEnums.PC_BUFF_STATE.BUFF_STATE_COOLDOWN_POTION) > 0)
        {
            return;
        }

        string eff_path;
        if (_itemData.item_Effect.iut_potion_hp.Count > 0)
        {
            // Only exactly full HP blocks use, so 99 of 100 still drinks the potion.
            if (ObjectManager.instance.playerData.objectData.status.cur_hp == ObjectManager.instance.playerData.objectData.status.max_hp)
            {
                return;
            }
            eff_path = "Assets/Design/Fx/Prefabs/Scene_Fx/hp_eff.prefab";
        }
        else if (_itemData.item_Effect.iut_potion_mp.Count > 0)
        {
            if (ObjectManager.instance.playerData.objectData.status.cur_mp == ObjectManager.instance.playerData.objectData.status.max_mp)
            {
                return;
            }
            eff_path = "Assets/Design/Fx/Prefabs/Scene_Fx/mp_eff.prefab";
        }
        else
        {
            return;
        }

        // The cooldown starts locally before the use packet is sent, whatever the server replies.
        _time = _coolTime;

        Network_Send.Instance.C2G_ITEM_USE_Packet(_itemData.itemUID, _itemData.inventory, _itemData.slotNum, _itemData.index);
        UIGameMenu.instance.PlayUISound("UI_ItemUes_01");

        GameObject _go_obj = ObjectManager.instance.playerData.objectData.gameObject;
        CharEvents _char_evt = _go_obj.GetComponentInChildren<CharEvents>();
        _char_evt.CreateEffectObj(eff_path, false, _go_obj.transform);
    }

    public override void OnClickBtn()
    {
        if (_time > 0)
        {
            return;
        }

        if (_itemData == null)
        {
            return;
        }

        if ((ObjectManager.instance.playerObject.buff_state & (ushort)CommonEnums.PC_BUFF_STATE.BUFF_STATE_COOLDOWN_POTION) > 0)
        {
            // Only the manual click tells the player the potion-cooldown buff is blocking use.
            MonoSingleton<ChatManager>.instance.SendSystemMsg(20068);
            return;
        }

        string eff_path;
        if (_itemData.item_Effect.iut_potion_hp.Count > 0)
        {
            if (ObjectManager.instance.playerData.objectData.status.cur_hp == ObjectManager.instance.playerData.objectData.status.max_hp)
            {
                return;
            }
            eff_path = "Assets/Design/Fx/Prefabs/Scene_Fx/hp_eff.prefab";
        }
        else if (_itemData.item_Effect.iut_potion_mp.Count > 0)
        {
            if (ObjectManager.instance.playerData.objectData.status.cur_mp == ObjectManager.instance.playerData.objectData.status.max_mp)
            {
                return;
            }
            eff_path = "Assets/Design/Fx/Prefabs/Scene_Fx/mp_eff.prefab";
        }
        else
        {
            return;
        }

        _time = _coolTime;

        Network_Send.Instance.C2G_ITEM_USE_Packet(_itemData.itemUID, _itemData.inventory, _itemData.slotNum, _itemData.index);
        UIGameMenu.instance.PlayUISound("UI_ItemUes_01");

        GameObject _go_obj = ObjectManager.instance.playerData.objectData.gameObject;
        CharEvents _char_evt = _go_obj.GetComponentInChildren<CharEvents>();
        _char_evt.CreateEffectObj(eff_path, false, _go_obj.transform);
    }
}
