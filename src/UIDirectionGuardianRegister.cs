/*
 * Shows the guardian registration card for data. The inventory character is hidden while the
 * effect plays and restored with the result. This page plays and stops its own clip through
 * NGUITools. OpenResult does not call the base method.
 */
using UnityEngine;
using VelveVio;

public class UIDirectionGuardianRegister : UIDirectionPageBase
{
    public UISprite cardIcon;
    public UISprite cardBg;
    public GuardianData data;
    public AudioClip sound;

    private AudioSource soundSource;

    public override void InitDirction()
    {
        if(UIInventory.instance != null)
        {
            UIInventory.instance._charObj.gameObject.SetActive(false);
        }

        base.InitDirction();
    }

    public override void PlayDirection()
    {
        cardIcon.spriteName = data.guardianicon;
        cardBg.spriteName = CommonUtil.GetGuardianGradeLargetBGName(data.grade);
        
        base.PlayDirection();
        // The sound starts after the timeline, and its source is kept so OpenResult can cut it
        // off.
        soundSource = NGUITools.PlaySound(sound);
    }

    public override void OpenResult()
    {
        // The source may be null if no sound was played.
        if(soundSource != null)
        {
            soundSource.Stop();
        }

        if (UIInventory.instance != null)
        {
            UIInventory.instance._charObj.gameObject.SetActive(true);
            // The character is shown again before the inventory opens the guardian result.
            UIInventory.instance.OpenGuardianResult(data);
        }

        gameObject.SetActive(false);
    }
}
