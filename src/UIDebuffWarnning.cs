using UnityEngine;
using LantaRex;
using MiroZa;

/// <summary>
/// HUD warning for a special state on the local player (guardian guard, forced auto play, control
/// loss, stun): the buff's icon and name while the state lasts. ObjectData sets currBuffIndex when
/// such a buff starts and again when it ends; by then it has already set or cleared the state bit
/// in buff_state, which decides whether the warning shows.
/// </summary>
public class UIDebuffWarnning : MonoBehaviour
{
    static UIDebuffWarnning _instance = null;
    public static UIDebuffWarnning instance
    {
        get { return _instance; }
    }

    public GameObject warningObj;
    public UISprite buffIcon;
    public UILabel buffNameLabel;

    int _currBuffIndex = 0;
    public int currBuffIndex
    {
        get { return _currBuffIndex; }
        set
        {
            _currBuffIndex = value;
            Refresh();
        }
    }

    void Awake()
    {
        _instance = this;
        warningObj.SetActive(false);
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    void Refresh()
    {
        XML_Buff_Table table = MonoSingleton<TableManager>.instance.GetTable<XML_Buff_Table>() as XML_Buff_Table;
        XML_Buff buffData = table.buff.Find((XML_Buff s) => s.index == _currBuffIndex);
        if (buffData == null || ObjectManager.instance.playerObject == null)
        {
            warningObj.SetActive(false);
            return;
        }

        // The same bits as ObjectData.buff_state: 1 guard, 2 auto, 4 debuff, 8 stun.
        int stateBit = 0;
        switch (buffData.special_effect)
        {
            case (int)E_BUFF_SPECIAL_EFFECT.sp_guard:
                stateBit = 1;
                break;
            case (int)E_BUFF_SPECIAL_EFFECT.sp_auto:
                stateBit = 2;
                break;
            case (int)E_BUFF_SPECIAL_EFFECT.sp_debuff:
                stateBit = 4;
                break;
            case (int)E_BUFF_SPECIAL_EFFECT.sp_stan:
                stateBit = 8;
                break;
        }

        if ((ObjectManager.instance.playerObject.buff_state & stateBit) == 0)
        {
            warningObj.SetActive(false);
            return;
        }

        buffIcon.spriteName = buffData.buff_icon;
        buffNameLabel.text = buffData.name_string;
        warningObj.SetActive(true);
    }
}
