/*
 * Keeps every option as a small integer level in one of two arrays indexed by the option enums,
 * with PlayerPrefs key and default tables kept in the same order. LoadOption fills the arrays from
 * those keys, the Set methods change one slot and some also push the level into Unity (quality
 * level, shadows, frame rate, resolution), and SaveOption writes every slot back. The two
 * potion-grade setters also look through the player's bag and choose which potion the quick slot
 * uses.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Graphics and system options. Loaded from PlayerPrefs when the manager is created, changed by the
/// option tabs, applied to the game by InitOption once the main UI is up, and written back by
/// SaveOption when the application quits. The resolution level shares the "Resolution" key that
/// UILogoPage reads at start-up.
/// </summary>
public class OptionManager : MonoSingleton<OptionManager>
{
    public enum GRAPHICOPTIONINFO
    {
        BASEOPTION,
        TEXTUREOPTON,
        RESOLUTIONOPTION,
        UNITOPTION,
        FRAMEOPTION,
        SHADOWOPTION,
        EFFECTOPTION
    }

    public enum SYSTEMOPTIONINFO
    {
        HPPOTIONOPTION,
        HPPOTIONGRADEOPTION,
        MPPOTIONOPTION,
        MPPOTIONGRADEOPTION,
        SLEEPMODEOPTION,
        PARTYINVITEOPTION,
        GUILDINVITEOPTION,
        WHISPEROPTION,
        AUTOREVIVALOPTION,
        IMMEDIATELYREVIVALOPTION,
        MYSKILLRANGEVIEWOPTION,
        TARGETSKILLRANGEVIEWOPTION
    }

    /// <summary>Potion use thresholds: 30, 50, 70 and 90 percent (UIGamePad).</summary>
    public enum OPTIONINFO
    {
        LOW,
        MIDDLE,
        HIGH,
        MAX
    }

    /// <summary>The whisper switch stores 1 when whispers are rejected.</summary>
    public enum WISPER_OPTION
    {
        ACCEPT,
        REJECT
    }

    // PlayerPrefs keys, in enum order.
    static readonly string[] GRAPHIC_KEYS = { "BaseOption", "TextureOption", "Resolution", "UnitOption", "FrameOption", "ShadowOption", "EffectOption" };
    /// <summary>
    /// Every graphics level defaults to 1, so a fresh install gets quality level 1, shadows on,
    /// 1920x1080, 20 shown players and 45 frames per second.
    /// </summary>
    static readonly int[] GRAPHIC_DEFAULTS = { 1, 1, 1, 1, 1, 1, 1 };
    static readonly string[] SYSTEM_KEYS = { "HpPotionOption", "HpPotionGradeOption", "MpPotionOption", "MpPotionGradeOption", "SleepModeOption", "PartyInviteOption", "GuildInviteOption", "WhisperOption", "AutoRevivalOption", "ImmediatelyRevivalOption", "MySkillRangeViewOption", "TargetSkillRangeViewOption" };
    /// <summary>
    /// Both potion thresholds default to MIDDLE, and both grade levels default to 0, the lowest
    /// grade held. Party invites default to 0; the party handler declines invitations on its own
    /// only when this level is 1.
    /// </summary>
    static readonly int[] SYSTEM_DEFAULTS = { (int)OPTIONINFO.MIDDLE, 0, (int)OPTIONINFO.MIDDLE, 0, 0, 0, 0, 0, 0, 0, 1, 1 };

    /// <summary>Players whose models stay shown, by unit level; 0 shows every player.</summary>
    static readonly int[] UNIT_COUNTS = { 10, 20, 30, 0 };
    /// <summary>Frame rate by frame level.</summary>
    static readonly int[] FRAME_RATES = { 30, 45, 60 };

    /// <summary>
    /// The arrays take their length from the key tables, so each enum, key table and default table
    /// must keep the same count and order; an enum member with no key would index past the end.
    /// </summary>
    private int[] _graphicOption = new int[GRAPHIC_KEYS.Length];
    private int[] _systemOption = new int[SYSTEM_KEYS.Length];

    /// <summary>How many nearby players keep their model active; 0 means no limit.</summary>
    public int UnitCount { get; private set; }

    public override void Init()
    {
        // The option values live on this object, so it is kept across scene loads instead of being
        // loaded again.
        DontDestroyOnLoad(this.gameObject);
        LoadOption();
    }

    void LoadOption()
    {
        for (int i = 0; i < _graphicOption.Length; ++i)
            _graphicOption[i] = PlayerPrefs.GetInt(GRAPHIC_KEYS[i], GRAPHIC_DEFAULTS[i]);

        for (int i = 0; i < _systemOption.Length; ++i)
            _systemOption[i] = PlayerPrefs.GetInt(SYSTEM_KEYS[i], SYSTEM_DEFAULTS[i]);

        // The stored level is clamped before indexing, so bad saved data cannot throw: a stored 7
        // gives index 3 (no limit) and a stored -1 gives index 0 (10 players).
        UnitCount = UNIT_COUNTS[Mathf.Clamp(_graphicOption[(int)GRAPHICOPTIONINFO.UNITOPTION], 0, UNIT_COUNTS.Length - 1)];
    }

    public void SaveOption()
    {
        for (int i = 0; i < _graphicOption.Length; ++i)
            PlayerPrefs.SetInt(GRAPHIC_KEYS[i], _graphicOption[i]);

        for (int i = 0; i < _systemOption.Length; ++i)
            PlayerPrefs.SetInt(SYSTEM_KEYS[i], _systemOption[i]);

        // SetInt alone may stay in memory; Save flushes every key at once.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Applies the stored options to the game; called once the main game UI has been created.
    /// </summary>
    public void InitOption()
    {
        // The quality level is set before shadows because switching quality levels also replaces
        // the shadow setting; applying shadows afterwards keeps the player's choice.
        SetBaseOption(_graphicOption[(int)GRAPHICOPTIONINFO.BASEOPTION]);
        SetShadowOption(_graphicOption[(int)GRAPHICOPTIONINFO.SHADOWOPTION]);
        SetResolutionOption(_graphicOption[(int)GRAPHICOPTIONINFO.RESOLUTIONOPTION]);
        SetUnitOption(_graphicOption[(int)GRAPHICOPTIONINFO.UNITOPTION]);
        SetFrameOption(_graphicOption[(int)GRAPHICOPTIONINFO.FRAMEOPTION]);
        // The potion setters need the player's bag, which is why this runs only once the game UI
        // and player exist.
        SetHpPotionGradeOption(_systemOption[(int)SYSTEMOPTIONINFO.HPPOTIONGRADEOPTION]);
        SetMpPotionGradeOption(_systemOption[(int)SYSTEMOPTIONINFO.MPPOTIONGRADEOPTION]);
    }

    public int GetGraphicOption(GRAPHICOPTIONINFO info)
    {
        // The enum value is used directly as the index, with no range check.
        return _graphicOption[(int)info];
    }

    public int GetSystemOption(SYSTEMOPTIONINFO info)
    {
        return _systemOption[(int)info];
    }

    #region Graphic
    public void SetBaseOption(int option)
    {
        _graphicOption[(int)GRAPHICOPTIONINFO.BASEOPTION] = option;
        QualitySettings.SetQualityLevel(option, true);
    }

    public void SetTextureOption(int option)
    {
        _graphicOption[(int)GRAPHICOPTIONINFO.TEXTUREOPTON] = option;
    }

    /// <summary>Same levels as UILogoPage: 0 = 1280x720, 1 = 1920x1080, 2 = 2560x1440.</summary>
    public void SetResolutionOption(int option)
    {
        _graphicOption[(int)GRAPHICOPTIONINFO.RESOLUTIONOPTION] = option;

        // Only 1 and 2 are matched; every other value, negative ones included, falls back to
        // 1280x720.
        if (option == 1)
            CommonUtil.SetResolution(1920f, 1080f);
        else if (option == 2)
            CommonUtil.SetResolution(2560f, 1440f);
        else
            CommonUtil.SetResolution(1280f, 720f);
    }

    public void SetUnitOption(int option)
    {
        _graphicOption[(int)GRAPHICOPTIONINFO.UNITOPTION] = option;
        // Uses the same clamp as LoadOption, so UnitCount follows the new level at once.
        UnitCount = UNIT_COUNTS[Mathf.Clamp(option, 0, UNIT_COUNTS.Length - 1)];
    }

    public void SetFrameOption(int option)
    {
        _graphicOption[(int)GRAPHICOPTIONINFO.FRAMEOPTION] = option;
        // Out-of-range levels are clamped: level 5 gives 60 and level -2 gives 30.
        Application.targetFrameRate = FRAME_RATES[Mathf.Clamp(option, 0, FRAME_RATES.Length - 1)];
    }

    public void SetShadowOption(int option)
    {
        _graphicOption[(int)GRAPHICOPTIONINFO.SHADOWOPTION] = option;
        // Only exactly 1 turns shadows on; 0, 2 or any other value turns them off.
        QualitySettings.shadows = option == 1 ? ShadowQuality.All : ShadowQuality.Disable;
    }

    public void SetEffectOption(int option)
    {
        _graphicOption[(int)GRAPHICOPTIONINFO.EFFECTOPTION] = option;
    }
    #endregion

    #region System
    public void SetHpPotionOption(int option)
    {
        _systemOption[(int)SYSTEMOPTIONINFO.HPPOTIONOPTION] = option;
    }

    /// <summary>
    /// Picks the HP potion the quick slot uses: grade level n takes the n-th lowest potion grade in
    /// the bag, or the highest one held when there are fewer grades.
    /// </summary>
    public void SetHpPotionGradeOption(int option)
    {
        _systemOption[(int)SYSTEMOPTIONINFO.HPPOTIONGRADEOPTION] = option;

        ItemData item = FindPotion(option, true);
        // FindPotion returns an item only after finding ObjectManager and its player, so the
        // unchecked playerData access below relies on that.
        if (item != null)
        {
            PlayerData playerData = ObjectManager.instance.playerData;
            playerData.ActiveHPPotionItem = item.index;
            // The key includes the character name, so each character on the device keeps its own
            // potion choice.
            PlayerPrefs.SetInt("USE_HP_POTION_TYPE_" + playerData.szName, item.index);
            playerData.SetHpPotionItem(item);
        }
        else if (ObjectManager.instance != null && ObjectManager.instance.playerData != null)
        {
            // none left: the quick slot lets go of the used-up potion
            ObjectManager.instance.playerData.ActiveHPPotionItem_IID = 0;
            // The else branch runs both when no potion matches and when there is no player; the
            // null check keeps the second case from clearing anything.
            CommonUtil.SendMSG("OnRecvPosionSlotHP");
        }
    }

    public void SetMpPotionOption(int option)
    {
        _systemOption[(int)SYSTEMOPTIONINFO.MPPOTIONOPTION] = option;
    }

    public void SetMpPotionGradeOption(int option)
    {
        _systemOption[(int)SYSTEMOPTIONINFO.MPPOTIONGRADEOPTION] = option;

        // Same selection as the HP setter, filtered on MP potion effects instead.
        ItemData item = FindPotion(option, false);
        if (item != null)
        {
            PlayerData playerData = ObjectManager.instance.playerData;
            playerData.ActiveMPPotionItem = item.index;
            PlayerPrefs.SetInt("USE_MP_POTION_TYPE_" + playerData.szName, item.index);
            playerData.SetMpPotionItem(item);
        }
        else if (ObjectManager.instance != null && ObjectManager.instance.playerData != null)
        {
            // none left: the quick slot lets go of the used-up potion
            ObjectManager.instance.playerData.ActiveMPPotionItem_IID = 0;
            CommonUtil.SendMSG("OnRecvPosionSlotMP");
        }
    }

    public void SetSleepModeOption(int option)
    {
        _systemOption[(int)SYSTEMOPTIONINFO.SLEEPMODEOPTION] = option;
    }

    public void SetPartyInviteOption(int option)
    {
        _systemOption[(int)SYSTEMOPTIONINFO.PARTYINVITEOPTION] = option;
    }

    public void SetWhisperOption(int option)
    {
        _systemOption[(int)SYSTEMOPTIONINFO.WHISPEROPTION] = option;
    }

    public void SetAutoRevivalOption(int option)
    {
        _systemOption[(int)SYSTEMOPTIONINFO.AUTOREVIVALOPTION] = option;
    }

    public void SetImmediatelyRevivalOption(int option)
    {
        _systemOption[(int)SYSTEMOPTIONINFO.IMMEDIATELYREVIVALOPTION] = option;
    }

    public void SetMySkillRangeViewOption(int option)
    {
        _systemOption[(int)SYSTEMOPTIONINFO.MYSKILLRANGEVIEWOPTION] = option;
    }

    public void SetTargetSkillRangeViewOption(int option)
    {
        _systemOption[(int)SYSTEMOPTIONINFO.TARGETSKILLRANGEVIEWOPTION] = option;
    }
    #endregion

    /// <summary>
    /// Collects matching potions, builds a sorted list of their distinct grades and picks the grade
    /// at the clamped level. For example, bag grades 3, 1, 3, 5 give [1, 3, 5]; level 1 picks 3,
    /// level 4 picks 5 and level -1 picks 1. When several potions share that grade, the first one
    /// in the list is returned.
    /// </summary>
    ItemData FindPotion(int gradeOption, bool isHp)
    {
        if (ObjectManager.instance == null || ObjectManager.instance.playerData == null)
            return null;

        // item_Effect is checked before its lists are read; a potion counts as HP or MP only when
        // the matching effect list is not empty.
        List<ItemData> potions = ObjectManager.instance.playerData.itemList.Values.Where(s => s.sub_type == "isc_potion"
            && s.item_Effect != null
            && (isHp ? s.item_Effect.iut_potion_hp.Count > 0 : s.item_Effect.iut_potion_mp.Count > 0)).ToList();
        // Needed because with no grades the clamp upper bound would be -1 and grades[-1] would
        // throw.
        if (potions.Count == 0)
            return null;

        List<int> grades = new List<int>();
        for (int i = 0; i < potions.Count; ++i)
        {
            if (grades.Contains(potions[i].grade) == false)
                grades.Add(potions[i].grade);
        }
        grades.Sort();

        int grade = grades[Mathf.Clamp(gradeOption, 0, grades.Count - 1)];
        return potions.Find(s => s.grade == grade);
    }
}
