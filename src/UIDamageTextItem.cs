using UnityEngine;

/// <summary>
/// One pooled floating number of the HUD. UIGame places it over the hit object, sets the text and
/// hides it again when its time is up.
/// </summary>
public class UIDamageTextItem : MonoBehaviour
{
    /// <summary>
    /// The kinds of text. The numbered ones are passed as plain numbers by callers that already know
    /// the kind: 2 a recovered amount of HP, 10 an MP loss, 11 forced auto play, 12 removed
    /// debuffs, 13 a stun.
    /// </summary>
    public enum DAMAGETEXTTYPE
    {
        NORMAL = 0,
        CRITICAL = 1,
        HEAL = 2,
        DOUBLE = 3,
        CRITICALDOUBLE = 4,
        MISS = 5,
        REFLECTION = 6,
        PLAYERHPABSORB = 7,
        PLAYERMPABSORB = 8,
        MPDAMAGE = 10,
        AUTO = 11,
        DEBUFFCANCEL = 12,
        STUN = 13,
    }

    public UILabel damageLabel;

    /// <summary>
    /// Showing the text again restarts its tweens from the beginning.
    /// </summary>
    public void SetActive(bool isActive)
    {
        gameObject.SetActive(isActive);
        if (isActive)
        {
            UITweener[] tweens = GetComponentsInChildren<UITweener>();
            for (int i = 0; i < tweens.Length; i++)
            {
                tweens[i].ResetToBeginning();
                tweens[i].Play(true);
            }
        }
    }

    /// <summary>
    /// Damage taken by the local player is red, damage dealt is white; the other kinds have their
    /// own colour and words.
    /// </summary>
    public void SetDamage(bool isPlayer, DAMAGETEXTTYPE type, int damage)
    {
        string number = string.Format("{0:n0}", damage);
        string text;
        switch (type)
        {
            case DAMAGETEXTTYPE.CRITICAL:
                text = "[FFB400]Critical\n" + number + "[-]";
                break;
            case DAMAGETEXTTYPE.DOUBLE:
                text = "[FFB400]Double\n" + number + "[-]";
                break;
            case DAMAGETEXTTYPE.CRITICALDOUBLE:
                text = "[FF6400]Critical Double\n" + number + "[-]";
                break;
            case DAMAGETEXTTYPE.MISS:
                text = "[C8C8C8]Miss[-]";
                break;
            case DAMAGETEXTTYPE.REFLECTION:
                text = "[B464FF]Reflect\n" + number + "[-]";
                break;
            case DAMAGETEXTTYPE.HEAL:
            case DAMAGETEXTTYPE.PLAYERHPABSORB:
                text = "[00FF00]+" + number + "[-]";
                break;
            case DAMAGETEXTTYPE.PLAYERMPABSORB:
                text = "[00B4FF]+" + number + "[-]";
                break;
            case DAMAGETEXTTYPE.MPDAMAGE:
                text = "[00B4FF]-" + number + "[-]";
                break;
            case DAMAGETEXTTYPE.AUTO:
                text = "[FF00FF]혼란[-]";
                break;
            case DAMAGETEXTTYPE.DEBUFFCANCEL:
                text = "[FFFFFF]해제[-]";
                break;
            case DAMAGETEXTTYPE.STUN:
                text = "[FFFF00]기절[-]";
                break;
            default:
                text = (isPlayer ? "[FF0000]" : "[FFFFFF]") + number + "[-]";
                break;
        }
        damageLabel.text = text;
    }
}
