/*
 * Plays the summon card timeline for GuardianIndex; when the result is reached, it advances the
 * tutorial and hides itself.
 */
using UnityEngine;

public class UIDirectionGuardianSummon : UIDirectionPageBase
{
    public int GuardianIndex;

    public UISprite iconBg;
    public UISprite cardIcon;
    public UISprite cardBg;

    public override void InitDirction()
    {
        base.InitDirction();
    }

    public override void PlayDirection()
    {
        LantaRex.XML_Guardian_Table table = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Guardian_Table>() as LantaRex.XML_Guardian_Table;
        // The lookup result is used without a null check, so GuardianIndex must exist in the
        // guardian table.
        LantaRex.XML_Guardian temp = table.guardian.Find(s => s.index == GuardianIndex);

        cardIcon.spriteName = temp.guardianicon;
        cardBg.spriteName = CommonUtil.GetGuardianGradeLargetBGName(temp.grade);

        base.PlayDirection();
    }

    public override void OpenResult()
    {
        // This override skips the base method, so nothing here stops a sound; it only moves the
        // tutorial on.
        if (UITutorialBase.instance != null)
            UITutorialBase.instance.NextCall();
        gameObject.SetActive(false);
    }
}
