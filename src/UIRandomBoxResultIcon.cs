/*
 * Shows one item in the random box result. SetItemData saves the item's real look and then covers
 * it with bgBack, and RandomChangeRoutine can meanwhile cycle placeholder icons from
 * UIRandomBoxResult. Icons of grade RARE or higher are enlarged and uncovered by dragging the
 * cover past ±80 after pressIcon. Stop and Clear both restore the real sprites, play the grade
 * effect and end sound, and hide bgBack, which the result window polls. Stop also shows the name
 * after a grade-based delay; Clear leaves that to AllClearRoutine.
 */
using UnityEngine;
using System.Collections;
using VelveVio;
using System.Collections.Generic;
using MiroZa;

public class UIRandomBoxResultIcon : UIItemIcon 
{
    /// <summary>
    /// The real appearance, saved before placeholder cycling overwrites IconSpr and GradeIconSpr;
    /// Stop and Clear restore from these.
    /// </summary>
    [HideInInspector]public string OrginIconName;
    [HideInInspector]public string OrginAtlas;
    [HideInInspector]public int OrginGrade;
    [HideInInspector]public byte OrginIconEfffect;

    /// <summary>
    /// The cover; while its object is active the icon counts as unrevealed for both this class and
    /// UIRandomBoxResult.
    /// </summary>
    public UISprite bgBack;
    /// <summary>
    /// Effects parented to this icon and handed to AutoDestroy in OnDestroy.
    /// </summary>
    GameObject effectObj;
    GameObject StopEffect;
    GameObject lineEffect;
    public GameObject dragObj;

    /// <summary>
    /// Ends the RandomChangeRoutine loop once set by Stop or Clear.
    /// </summary>
    bool isStop = false;

    /// <summary>
    /// Armed by pressIcon; Update drags the cover only after this is set.
    /// </summary>
    bool isPress;

    bool _isDrag;
    Vector2 _dragStart;
    Vector2 _currentPos;

    /// <summary>
    /// Resets the icon to its covered state with the name hidden, after recording the real sprite,
    /// atlas, grade and icon effect from the base setup.
    /// </summary>
    public override void SetItemData(ItemData data)
    {
        base.SetItemData(data);

        nameLabel.text = data.item_name;

        OrginIconName = IconSpr.spriteName;
        OrginAtlas = IconSpr.atlas.name;
        OrginGrade = data.grade;
        OrginIconEfffect = data.iconeffect;

        GradeBgSpr.spriteName = "item_slot_gacha";
        GradeIconSpr.spriteName = CommonUtil.GetItemGradeName(data.grade) + "_gacha";
        nameLabel.gameObject.SetActive(false);

        isStop = false;

        // Only these grades are scaled to 1.2 and show the drag hint; Update handles drag only for
        // them.
        if (OrginGrade >= (int)ItemGrade.RARE)
        {       
                bgBack.spriteName = "itemicon_back";
                transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                dragObj.SetActive(true);
        }
        else
        {
            bgBack.spriteName = "itemicon_back_2";
            dragObj.SetActive(false);
        }
        bgBack.gameObject.SetActive(true);

        // Loaded once per icon, so calling SetItemData again reuses the existing back effect.
        if (effectObj == null)
        {
            effectObj = MonoSingleton<EffectPool>.instance.LoadEffect("Assets/Design/Fx/Prefabs/UI_Eff/UIGuardian_gacha_back_eff.prefab");
            effectObj.transform.parent = gameObject.transform;
            CommonUtil.InitTransform(effectObj.transform);
            effectObj.GetComponent<ParticleSystem>().Play();
        }

    }

    /// <summary>
    /// delta is start y minus current y in screen pixels, and the cover moves by a quarter of it
    /// against that sign. For example, moving the mouse up 40 px gives delta -40, and the cover
    /// rises 10 units. Motions of 10 px or less build up because _dragStart is kept until a move
    /// happens. Past +80 or -80 the icon is uncovered; releasing the button keeps the cover where
    /// it is.
    /// </summary>
    void Update()
    {
        if (OrginGrade >= (int)ItemGrade.RARE)
        {
            if (isPress && bgBack.gameObject.activeSelf)
            {
                if (Input.GetMouseButton(0))
                {
                    if (!_isDrag)
                    {
                        _isDrag = true;
                        _dragStart = Input.mousePosition;
                    }
                    else
                    {
                        _currentPos = Input.mousePosition;
                        float delta = _dragStart.y - _currentPos.y;

                        if (Mathf.Abs(delta) > 10)
                        {
                            float drag = delta * 0.25f;

                            float posY = bgBack.transform.localPosition.y - drag;

                            bgBack.transform.localPosition = new Vector3(bgBack.transform.localPosition.x, posY, bgBack.transform.localPosition.z);

                            if (bgBack.transform.localPosition.y > 80)
                            {
                                Stop();
                                return;
                            }
                            else if (bgBack.transform.localPosition.y < -80)
                            {
                                Stop();
                                return;
                            }

                            _dragStart = _currentPos;
                        }
                    }
                }
                else
                {
                    _isDrag = false;
                }

            }
        }
    }

    public void StartDiretion()
    {
        StartCoroutine("RandomChangeRoutine");
    }

    /// <summary>
    /// Needs UIRandomBoxResult.instance to exist. It uses scaled WaitForSeconds, unlike the
    /// realtime waits elsewhere, and sets the grade sprite without the "_gacha" suffix.
    /// </summary>
    IEnumerator RandomChangeRoutine()
    {
        while (!isStop)
        {
            UIRandomBoxResult.RandomListData data = UIRandomBoxResult.instance.GetRandomIcon();

            if (data != null)
            {
                GradeIconSpr.spriteName = CommonUtil.GetItemGradeName(data.grade);
                IconSpr.atlas = UIGame.instance.GetAtlas(data.atlas);
                IconSpr.spriteName = data.iconName;
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Does nothing once uncovered, so a second Stop, or a Stop after Clear, has no effect. The
    /// background uses the saved icon effect. Names appear 0.1 s later up to RARE, 1.5 s for
    /// LEGEND, and 2.5 s for HERO, which also plays the sound.
    /// </summary>
    public void Stop()
    {
        if (!bgBack.gameObject.activeSelf) return;

        _isDrag = false;
        isPress = false;

        dragObj.SetActive(false);
        bgBack.gameObject.SetActive(false);

        isStop = true;

        transform.localRotation = Quaternion.Euler(Vector3.zero);
        StopCoroutine("RandomChangeRoutine");

        IconSpr.atlas = UIGame.instance.GetAtlas(OrginAtlas);
        IconSpr.spriteName = OrginIconName;

        GradeIconSpr.spriteName = CommonUtil.GetItemGradeName(OrginGrade);

        GradeBgSpr.spriteName = CommonUtil.GetItemGradeBGName(OrginGrade, OrginIconEfffect);

        effectObj.SetActive(false);

        string path = string.Empty;

        switch (OrginGrade)
        {
            case (int)ItemGrade.NORMAL:
            case (int)ItemGrade.INFERIOR:
                path = "Assets/Design/Fx/Prefabs/UI_Eff/UIGuardian_gacha_Eff.prefab";
                StartCoroutine("nameOpen", 0.1f);
                break;
            case (int)ItemGrade.SUPERIOR:
                path = "Assets/Design/Fx/Prefabs/UI_Eff/UIGuardian_gacha_Eff_green.prefab";
                StartCoroutine("nameOpen", 0.1f);
                break;
            case (int)ItemGrade.RARE:
                path = "Assets/Design/Fx/Prefabs/UI_Eff/UIGuardian_gacha_Eff_blue.prefab";
                StartCoroutine("nameOpen", 0.1f);
                break;
            case (int)ItemGrade.LEGEND:
                path = "Assets/Design/Fx/Prefabs/UI_Eff/UIGuardian_gacha_Eff_Legend.prefab";
                lineEffect = MonoSingleton<EffectPool>.instance.LoadEffect("Assets/Design/Fx/Prefabs/UI_Eff/Item_grade_outline_H.prefab");
                lineEffect.transform.parent = gameObject.transform;
                CommonUtil.InitTransform(lineEffect.transform);
                StartCoroutine("nameOpen", 1.5f);
                break;
            case (int)ItemGrade.HERO:
                path = "Assets/Design/Fx/Prefabs/UI_Eff/UIGuardian_gacha_Eff_Hero.prefab";
                lineEffect = MonoSingleton<EffectPool>.instance.LoadEffect("Assets/Design/Fx/Prefabs/UI_Eff/Item_grade_outline_L.prefab");
                lineEffect.transform.parent = gameObject.transform;
                CommonUtil.InitTransform(lineEffect.transform);
                UIGameMenu.instance.PlayUISound("UI_Gacha_03");
                StartCoroutine("nameOpen", 2.5f);
                break;
        }

        StopEffect = MonoSingleton<EffectPool>.instance.LoadEffect(path);
        StopEffect.transform.parent = gameObject.transform;
        CommonUtil.InitTransform(StopEffect.transform);
        StopEffect.GetComponent<ParticleSystem>().Play();

        if (UIRandomBoxResult.instance != null)
        {
            NGUITools.PlaySound(UIRandomBoxResult.instance.endSound);
        }
    }

    /// <summary>
    /// Uses real time, so the name still appears while time scale is paused.
    /// </summary>
    IEnumerator nameOpen(float time)
    {
        yield return new WaitForSecondsRealtime(time);
        nameLabel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Like Stop, but the background ignores the icon effect and there is no name timer or HERO
    /// sound; AllClearRoutine shows names and plays that sound itself.
    /// </summary>
    public void Clear()
    {
        if (!bgBack.gameObject.activeSelf) return;

        _isDrag = false;
        isPress = false;

        bgBack.gameObject.SetActive(false);
        dragObj.SetActive(false);

        isStop = true;

        transform.localRotation = Quaternion.Euler(Vector3.zero);
        StopCoroutine("RandomChangeRoutine");

        IconSpr.atlas = UIGame.instance.GetAtlas(OrginAtlas);
        IconSpr.spriteName = OrginIconName;

        GradeIconSpr.spriteName = CommonUtil.GetItemGradeName(OrginGrade);

        GradeBgSpr.spriteName = CommonUtil.GetItemGradeBGName(OrginGrade, 0);

        effectObj.SetActive(false);

        string path = string.Empty;

        switch (OrginGrade)
        {
            case (int)ItemGrade.NORMAL:
            case (int)ItemGrade.INFERIOR:
                path = "Assets/Design/Fx/Prefabs/UI_Eff/UIGuardian_gacha_Eff.prefab";
                break;
            case (int)ItemGrade.SUPERIOR:
                path = "Assets/Design/Fx/Prefabs/UI_Eff/UIGuardian_gacha_Eff_green.prefab";
                break;
            case (int)ItemGrade.RARE:
                path = "Assets/Design/Fx/Prefabs/UI_Eff/UIGuardian_gacha_Eff_blue.prefab";
                break;
            case (int)ItemGrade.LEGEND:
                path = "Assets/Design/Fx/Prefabs/UI_Eff/UIGuardian_gacha_Eff_Legend.prefab";
                lineEffect = MonoSingleton<EffectPool>.instance.LoadEffect("Assets/Design/Fx/Prefabs/UI_Eff/Item_grade_outline_H.prefab");
                lineEffect.transform.parent = gameObject.transform;
                CommonUtil.InitTransform(lineEffect.transform);
                break;
            case (int)ItemGrade.HERO:
                path = "Assets/Design/Fx/Prefabs/UI_Eff/UIGuardian_gacha_Eff_Hero.prefab";
                lineEffect = MonoSingleton<EffectPool>.instance.LoadEffect("Assets/Design/Fx/Prefabs/UI_Eff/Item_grade_outline_L.prefab");
                lineEffect.transform.parent = gameObject.transform;
                CommonUtil.InitTransform(lineEffect.transform);
                break;
        }

        StopEffect = MonoSingleton<EffectPool>.instance.LoadEffect(path);
        StopEffect.transform.parent = gameObject.transform;
        CommonUtil.InitTransform(StopEffect.transform);
        StopEffect.GetComponent<ParticleSystem>().Play();

        if (UIRandomBoxResult.instance != null)
        {
            NGUITools.PlaySound(UIRandomBoxResult.instance.endSound);
        }

    }

    /// <summary>
    /// Arms dragging and hides the hint and back effect; effectObj exists only after SetItemData.
    /// </summary>
    public void pressIcon()
    {
        isPress = true;

        dragObj.SetActive(false);

        effectObj.SetActive(false);
    }

    /// <summary>
    /// The effects are children of this icon; each one that has an AutoDestroy is told to destroy
    /// itself.
    /// </summary>
    void OnDestroy()
    {
        if (effectObj != null)
        {
            AutoDestroy ad = effectObj.GetComponent<AutoDestroy>();

            if (ad != null)
            {
                ad.DestroyThis();
            }
        }
        if (StopEffect != null)
        {
            AutoDestroy ad = StopEffect.GetComponent<AutoDestroy>();

            if (ad != null)
            {
                ad.DestroyThis();
            }
        }

        if(lineEffect != null)
        {
            AutoDestroy ad = lineEffect.GetComponent<AutoDestroy>();

            if (ad != null)
            {
                ad.DestroyThis();
            }
        }
    }
}
