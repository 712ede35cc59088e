/*
 * Sound option panel that drives four SoundManager channels (base, BGM, effect and voice), each
 * addressed by its SOUND_TYPE value as an index into the slider, mute sprite and label arrays.
 * Every channel keeps three values in SoundManager: the slider level UI_VOLUME_*, a mute flag
 * SOUND_OFF_* where 1 means muted, and the effective VOLUME_* that SetVolume_Type applies. A BGM,
 * effect or voice channel is effectively 0 when its own flag or the base flag is 1, and otherwise
 * equals its slider level. Slider handlers always store the slider level, so unmuting later brings
 * back the last chosen level. Open reloads the settings from the device and then rebuilds all
 * effective volumes and widgets.
 */
using UnityEngine;

public class UIOption_Sound : UIOptionBase
{   
    /// <summary>
    /// Four entries each, one per channel. The handlers index them by SOUND_TYPE, while
    /// _CheckDeviceOption uses fixed positions 0 to 3.
    /// </summary>
    public UISlider[] slider_value = new UISlider[4];
    public UISprite[] spr_mute = new UISprite[4];
    public UILabel[] label_volume = new UILabel[4];

    public static UIOption_Sound instance
    {
        get { return _instance; }
    }
    private static UIOption_Sound _instance = null;
    
    private const int DEF_SOUND_TYPE = 4;
    
    /// <summary>
    /// Base slider handler: it records the level, sets NGUITools.soundVolume to it, and recomputes
    /// every channel only while the base channel is not muted.
    /// </summary>
    public void ChangeVolume_Base(float fValue)
    {
        int index = (int)SoundManager.SOUND_TYPE.BASE;
        SoundManager.instance.UI_VOLUME_BASE = fValue;
        NGUITools.soundVolume = fValue;
        // Labels show the level as a whole percent: 0.756 becomes 75.6, and the n0 format rounds
        // it to "76".
        label_volume[index].text = string.Format("{0:n0}", fValue * 100);
        // While base is muted, only the stored level and the label change, so the muted output
        // stays at 0.
        if (SoundManager.instance.SOUND_OFF_BASE == 0)
        {
            SoundManager.instance.VOLUME_BASE = fValue;
            
            // After base is pushed, each sub channel is reset to its own slider level, or to 0 if
            // its own flag is set, and then pushed with SetVolume_Type.
            SoundManager.instance.SetVolume_Type(SoundManager.SOUND_TYPE.BASE);
            if (SoundManager.instance.SOUND_OFF_BGM == 0)
            {
                SoundManager.instance.VOLUME_BASE = fValue;
                SoundManager.instance.VOLUME_BGM = SoundManager.instance.UI_VOLUME_BGM;
            }
            else
            {
                SoundManager.instance.VOLUME_BGM = 0f;
            }
            SoundManager.instance.SetVolume_Type(SoundManager.SOUND_TYPE.BGM);
            if (SoundManager.instance.SOUND_OFF_EFFECT == 0)
            {
                SoundManager.instance.VOLUME_BASE = fValue;
                SoundManager.instance.VOLUME_EFFECT = SoundManager.instance.UI_VOLUME_EFFECT;
            }
            else
            {
                SoundManager.instance.VOLUME_EFFECT = 0f;
            }
            SoundManager.instance.SetVolume_Type(SoundManager.SOUND_TYPE.EFFECT);
            if (SoundManager.instance.SOUND_OFF_VOICE == 0)
            {
                SoundManager.instance.VOLUME_BASE = fValue;
                SoundManager.instance.VOLUME_VOICE = SoundManager.instance.UI_VOLUME_VOICE;
            }
            else
            {
                SoundManager.instance.VOLUME_VOICE = 0f;
            }
            SoundManager.instance.SetVolume_Type(SoundManager.SOUND_TYPE.VOICE);
        }
    }

    public void ChangeVolume_BGM(float fValue)
    {
        int index                       = (int)SoundManager.SOUND_TYPE.BGM;
        SoundManager.instance.UI_VOLUME_BGM = fValue;

        label_volume[index].text        = string.Format("{0:n0}", fValue * 100);
        // Example: slider 0.5 with base muted stores UI_VOLUME_BGM as 0.5 but applies 0, so
        // unmuting base later restores 0.5.
        if (SoundManager.instance.SOUND_OFF_BASE == 1 || SoundManager.instance.SOUND_OFF_BGM == 1)
            SoundManager.instance.VOLUME_BGM = 0;
        else
            SoundManager.instance.VOLUME_BGM = fValue;
        SoundManager.instance.SetVolume_Type(SoundManager.SOUND_TYPE.BGM);
    }

    public void ChangeVolume_Effect(float fValue)
    {
        int index = (int)SoundManager.SOUND_TYPE.EFFECT;
        SoundManager.instance.UI_VOLUME_EFFECT = fValue;

        label_volume[index].text = string.Format("{0:n0}", fValue * 100);
        // Either the effect flag or the base flag forces the applied effect volume to 0; the
        // slider level is stored regardless.
        if (SoundManager.instance.SOUND_OFF_EFFECT == 1 || SoundManager.instance.SOUND_OFF_BASE == 1)
            SoundManager.instance.VOLUME_EFFECT = 0;
        else
            SoundManager.instance.VOLUME_EFFECT = fValue;

        SoundManager.instance.SetVolume_Type(SoundManager.SOUND_TYPE.EFFECT);
    }

    public void ChangeVolume_Voice(float fValue)
    {
        int index                           = (int)SoundManager.SOUND_TYPE.VOICE;
        SoundManager.instance.UI_VOLUME_VOICE   = fValue;

        label_volume[index].text            = string.Format("{0:n0}", fValue * 100);
        if (SoundManager.instance.SOUND_OFF_VOICE == 1 || SoundManager.instance.SOUND_OFF_BASE == 1)
            SoundManager.instance.VOLUME_VOICE = 0;
        else
            SoundManager.instance.VOLUME_VOICE = fValue;
        SoundManager.instance.SetVolume_Type(SoundManager.SOUND_TYPE.VOICE);
    }
    
    /// <summary>
    /// Master mute toggle, with the branch chosen by the current SOUND_OFF_BASE value. Unmuting
    /// hides the sprite and restores base and every sub channel whose own flag is 0 from its slider
    /// level; sub channels that are still muted keep their current value. Muting shows the sprite
    /// and zeroes base, NGUI sound and all three sub channels without touching their flags or
    /// slider levels.
    /// </summary>
    public void ClickSoundOff_Base()
    {
        int index = (int)SoundManager.SOUND_TYPE.BASE;
        if (SoundManager.instance.SOUND_OFF_BASE == 1)
        {
            spr_mute[index].gameObject.SetActive(false);
            SoundManager.instance.SOUND_OFF_BASE = 0;
            if (SoundManager.instance.SOUND_OFF_BASE == 0)
            {
                SoundManager.instance.VOLUME_BASE = SoundManager.instance.UI_VOLUME_BASE;
                NGUITools.soundVolume = SoundManager.instance.UI_VOLUME_BASE;
            }
            
            if (SoundManager.instance.SOUND_OFF_BGM == 0)
                SoundManager.instance.VOLUME_BGM = SoundManager.instance.UI_VOLUME_BGM;
            
            if (SoundManager.instance.SOUND_OFF_EFFECT == 0)
            SoundManager.instance.VOLUME_EFFECT = SoundManager.instance.UI_VOLUME_EFFECT;
            
            if (SoundManager.instance.SOUND_OFF_VOICE == 0)
                SoundManager.instance.VOLUME_VOICE = SoundManager.instance.UI_VOLUME_VOICE;
        }
        else
        {
            spr_mute[index].gameObject.SetActive(true);
            SoundManager.instance.SOUND_OFF_BASE = 1;
            SoundManager.instance.VOLUME_BASE = 0f;
            NGUITools.soundVolume = 0f;
            SoundManager.instance.VOLUME_BGM = 0f;
            SoundManager.instance.VOLUME_EFFECT = 0f;
            SoundManager.instance.VOLUME_VOICE = 0f;
        }
        // All four channels are pushed because either branch may have changed every effective
        // volume.
        SoundManager.instance.SetVolume_Type(SoundManager.SOUND_TYPE.BASE);
        SoundManager.instance.SetVolume_Type(SoundManager.SOUND_TYPE.BGM);
        SoundManager.instance.SetVolume_Type(SoundManager.SOUND_TYPE.EFFECT);
        SoundManager.instance.SetVolume_Type(SoundManager.SOUND_TYPE.VOICE);
    }

    /// <summary>
    /// BGM mute toggle. Unmuting restores the slider level only while base is not muted; otherwise
    /// VOLUME_BGM is left unchanged. Muting zeroes it, and only the BGM channel is pushed.
    /// </summary>
    public void ClickSoundOff_Bgm()
    {
        int index = (int)SoundManager.SOUND_TYPE.BGM;
        if (SoundManager.instance.SOUND_OFF_BGM == 1)
        {
            spr_mute[index].gameObject.SetActive(false);
            SoundManager.instance.SOUND_OFF_BGM = 0;
            if(SoundManager.instance.SOUND_OFF_BASE != 1)
                SoundManager.instance.VOLUME_BGM = SoundManager.instance.UI_VOLUME_BGM;
        }
        else
        {
            spr_mute[index].gameObject.SetActive(true);
            SoundManager.instance.SOUND_OFF_BGM = 1;

            SoundManager.instance.VOLUME_BGM = 0f;
        }
        SoundManager.instance.SetVolume_Type(SoundManager.SOUND_TYPE.BGM);
    }

    /// <summary>
    /// Like the BGM and master toggles, this handler calls SetVolume_Type after changing the
    /// volume.
    /// </summary>
    public void ClickSoundOff_Effect()
    {
        int index = (int)SoundManager.SOUND_TYPE.EFFECT;
        if (SoundManager.instance.SOUND_OFF_EFFECT == 1)
        {
            spr_mute[index].gameObject.SetActive(false);
            SoundManager.instance.SOUND_OFF_EFFECT = 0;
            // The base flag is checked so that unmuting effects does not make them audible while
            // the master mute is on.
            if (SoundManager.instance.SOUND_OFF_BASE != 1)
                SoundManager.instance.VOLUME_EFFECT = SoundManager.instance.UI_VOLUME_EFFECT;
        }
        else
        {
            spr_mute[index].gameObject.SetActive(true);
            SoundManager.instance.SOUND_OFF_EFFECT = 1;
            SoundManager.instance.VOLUME_EFFECT = 0f;
        }
        SoundManager.instance.SetVolume_Type(SoundManager.SOUND_TYPE.EFFECT);
    }

    public void ClickSoundOff_Voice()
    {
        int index = (int)SoundManager.SOUND_TYPE.VOICE;
        if (SoundManager.instance.SOUND_OFF_VOICE == 1)
        {
            spr_mute[index].gameObject.SetActive(false);
            SoundManager.instance.SOUND_OFF_VOICE = 0;
            // Same pattern as the BGM and effect toggles, for the voice channel.
            if (SoundManager.instance.SOUND_OFF_BASE != 1)
                SoundManager.instance.VOLUME_VOICE = SoundManager.instance.UI_VOLUME_VOICE;
        }
        else
        {
            spr_mute[index].gameObject.SetActive(true);
            SoundManager.instance.SOUND_OFF_VOICE = 1;

            SoundManager.instance.VOLUME_VOICE = 0f;
        }
        SoundManager.instance.SetVolume_Type(SoundManager.SOUND_TYPE.VOICE);
    }
    /// <summary>
    /// Rebuilds the whole panel from SoundManager state. For each channel it sets the effective
    /// volume and mute sprite from the flags and pushes it, then copies the four slider levels into
    /// the sliders and percentage labels.
    /// </summary>
    void _CheckDeviceOption()
    {
        if (SoundManager.instance.SOUND_OFF_BASE == 1)
        {
            SoundManager.instance.VOLUME_BASE = 0f;
            spr_mute[(int)SoundManager.SOUND_TYPE.BASE].gameObject.SetActive(true);
        }
        else
        {
            SoundManager.instance.VOLUME_BASE = SoundManager.instance.UI_VOLUME_BASE;
            spr_mute[(int)SoundManager.SOUND_TYPE.BASE].gameObject.SetActive(false);
        }
        SoundManager.instance.SetVolume_Type(SoundManager.SOUND_TYPE.BASE);

        if (SoundManager.instance.SOUND_OFF_BGM == 1)
        {
            SoundManager.instance.VOLUME_BGM = 0f;
            spr_mute[(int)SoundManager.SOUND_TYPE.BGM].gameObject.SetActive(true);
        }
        else
        {
            // A sub channel that is not muted itself still gets 0 while base is muted, matching
            // the rule the click handlers keep.
            SoundManager.instance.VOLUME_BGM = SoundManager.instance.SOUND_OFF_BASE == 1 ? 0f : SoundManager.instance.UI_VOLUME_BGM;
            spr_mute[(int)SoundManager.SOUND_TYPE.BGM].gameObject.SetActive(false);
        }
        SoundManager.instance.SetVolume_Type(SoundManager.SOUND_TYPE.BGM);

        if (SoundManager.instance.SOUND_OFF_EFFECT == 1)
        {
            SoundManager.instance.VOLUME_EFFECT = 0f;
            spr_mute[(int)SoundManager.SOUND_TYPE.EFFECT].gameObject.SetActive(true);
        }
        else
        {
            SoundManager.instance.VOLUME_EFFECT = SoundManager.instance.SOUND_OFF_BASE == 1 ? 0f : SoundManager.instance.UI_VOLUME_EFFECT;
            spr_mute[(int)SoundManager.SOUND_TYPE.EFFECT].gameObject.SetActive(false);
        }
        SoundManager.instance.SetVolume_Type(SoundManager.SOUND_TYPE.EFFECT);

        if (SoundManager.instance.SOUND_OFF_VOICE == 1)
        {
            SoundManager.instance.VOLUME_VOICE = 0f;
            spr_mute[(int)SoundManager.SOUND_TYPE.VOICE].gameObject.SetActive(true);
        }
        else
        {
            SoundManager.instance.VOLUME_VOICE = SoundManager.instance.SOUND_OFF_BASE == 1 ? 0f : SoundManager.instance.UI_VOLUME_VOICE;
            spr_mute[(int)SoundManager.SOUND_TYPE.VOICE].gameObject.SetActive(false);
        }
        SoundManager.instance.SetVolume_Type(SoundManager.SOUND_TYPE.VOICE);

        // Sliders and labels are filled by fixed index in base, BGM, effect, voice order, which
        // must match the SOUND_TYPE values the handlers use.
        slider_value[0].value = SoundManager.instance.UI_VOLUME_BASE;
        slider_value[1].value = SoundManager.instance.UI_VOLUME_BGM;
        slider_value[2].value = SoundManager.instance.UI_VOLUME_EFFECT;
        slider_value[3].value = SoundManager.instance.UI_VOLUME_VOICE;
        
        label_volume[0].text = string.Format("{0:n0}", SoundManager.instance.UI_VOLUME_BASE * 100);
        label_volume[1].text = string.Format("{0:n0}", SoundManager.instance.UI_VOLUME_BGM * 100);
        label_volume[2].text = string.Format("{0:n0}", SoundManager.instance.UI_VOLUME_EFFECT * 100);
        label_volume[3].text = string.Format("{0:n0}", SoundManager.instance.UI_VOLUME_VOICE * 100);
    }

    public override void Open()
    {
        base.Open();

        // Loading first means _CheckDeviceOption works from the values read from the device rather
        // than from whatever was left in SoundManager.
        SoundManager.instance.LoadVolumeFromDeviec();
        _CheckDeviceOption();
    }

    public override void OnClose()
    {
        base.OnClose();
    }
}
