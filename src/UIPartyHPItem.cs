/*
 * Shows one party member's row: name, level, HP and MP numbers and gauges, a PK grade icon, and
 * buff and debuff icons. Awake builds a fixed pool of buff items under hideObj. SetUIInfo stores
 * the PartyMember and sets the class icon. Update then reads that same object every frame, so
 * field changes made to it elsewhere appear without another SetUIInfo call. Pool items move into
 * buffGrid or debuffGrid by buff kind, and go back under hideObj when no buff uses them.
 */
using UnityEngine;
using System.Collections.Generic;

using VelveVio;
using LantaRex;

public class UIPartyHPItem : MonoBehaviour
{
	public int hp;

	public UIProgressBar gauge_hp;
	public UIProgressBar gauge_mp;
	public UISprite spr_icon_class;
	public UILabel label_name;
	public UILabel label_level;
	public UILabel label_hp;
	public UILabel label_mp;
    private PartyMember _curMember;
    /// <summary>
    /// Filled once in Awake and never resized. Its size, buffMaxSize plus debuffMaxSize, is 17.
    /// </summary>
    private List<UIBuffItem> UIBuffItemList = new List<UIBuffItem>();
    public UIGrid buffGrid;
    public UIGrid debuffGrid;

    /// <summary>
    /// Caps on how many buffs and how many debuffs Update places into their grids. Their sum is
    /// also the pool size.
    /// </summary>
    const int buffMaxSize = 11;
    const int debuffMaxSize = 6;


    public UISprite pkGradeIcon;
    /// <summary>
    /// Last PK grade drawn, so the icon sprite is rebuilt only when the member's grade changes. It
    /// starts at 0, which matches the empty sprite name set in Awake, so a member at grade 0 keeps
    /// an empty icon.
    /// </summary>
    private byte grade = 0;

	public	GameObject hideObj;

    void Awake()
    {
        GameObject buffPrefab = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIBuffItem") as GameObject;

        // Creates all 17 items here and parks them under hideObj until Update moves them into a
        // grid.
        for (int i = 0; i < buffMaxSize + debuffMaxSize; ++i)
        {
            GameObject buffObject = GameObject.Instantiate(buffPrefab);
            buffObject.transform.parent = hideObj.transform;
            CommonUtil.InitTransform(buffObject.transform);
            UIBuffItemList.Add(buffObject.GetComponent<UIBuffItem>());
        }
        buffGrid.Reposition();
        pkGradeIcon.spriteName = string.Empty;
    }

	public void SetUIInfo(PartyMember m_info, bool bUsed = true)
	{
        this._curMember = m_info;
        // Member_Class is cast to the class enum. A value outside the four cases leaves the
        // previous sprite name in place.
        switch ((MiroZa.PC_CLASS)this._curMember.Member_Class)
        {
            case MiroZa.PC_CLASS.PC_EXILESS:
                // 클래스정보 - 0:원소사, 1:랜서, 2:엣지, 3:건너
                this.spr_icon_class.spriteName = "icon_exil";
                break;
            case MiroZa.PC_CLASS.PC_LANCER:
                this.spr_icon_class.spriteName = "icon_lancer";
                break;
            case MiroZa.PC_CLASS.PC_EDGEWALKER:
                this.spr_icon_class.spriteName = "icon_edge";
                break;
            case MiroZa.PC_CLASS.PC_GUNNER:
                this.spr_icon_class.spriteName = "icon_gunner";
                break;
        }
	}

    void Update()
    {
        if ( this._curMember != null )
        {
            this.label_level.text = "Lv." + this._curMember.Member_Level;
            this.label_name.text = this._curMember.Member_Name;
            this.label_hp.text = CommonUtil.ConvertValueStringFormat(this._curMember.Member_CurHp, STRINGFORMATTYPE.NUMBERING) + " / "
                               + CommonUtil.ConvertValueStringFormat(this._curMember.Member_MaxHp, STRINGFORMATTYPE.NUMBERING);
            // The gauge takes the ratio, for example 750 current of 1000 max gives 0.75.
            float hpValue = ((float)this._curMember.Member_CurHp)/((float)this._curMember.Member_MaxHp);
            this.gauge_hp.value = hpValue;
            this.label_mp.text = CommonUtil.ConvertValueStringFormat(this._curMember.Member_CurMp, STRINGFORMATTYPE.NUMBERING) + " / "
                               + CommonUtil.ConvertValueStringFormat(this._curMember.Member_MaxMp, STRINGFORMATTYPE.NUMBERING);
            float mpValue = ((float)this._curMember.Member_CurMp)/((float)this._curMember.Member_MaxMp);
            this.gauge_mp.value = mpValue;

            int currentBuffSize = 0;
            int currentDebuffSize = 0;

            if(grade != this._curMember.Member_PKGrade)
            {
                grade = this._curMember.Member_PKGrade;

                // Sprite names are one below the grade, for example grade 3 gives
                // "icon_PK_rank02".
                pkGradeIcon.spriteName = "icon_PK_rank0" + (this._curMember.Member_PKGrade - 1);
            }

            // Pool item i always shows buff i, so buffs beyond the 17 pooled items are not shown.
            for (int i = 0; i < this._curMember.buffList.Count && i < this.UIBuffItemList.Count; ++i)
            {
                if (false == this.UIBuffItemList[i].gameObject.activeSelf)
                {
                    this.UIBuffItemList[i].gameObject.SetActive(true);
                }

                // Buffs and debuffs share the pool index but go to separate grids. Once a kind has
                // reached its cap, later entries of that kind are skipped and get no data.
                if (false == this._curMember.buffList[i].isDebuff)
                {
                    if (currentBuffSize >= buffMaxSize)
                    {
                        continue;
                    }
                    ++currentBuffSize;
                    this.UIBuffItemList[i].transform.parent = this.buffGrid.transform;
                }
                else
                {
                    if (currentDebuffSize >= debuffMaxSize)
                    {
                        continue;
                    }
                    ++currentDebuffSize;
                    this.UIBuffItemList[i].transform.parent = this.debuffGrid.transform;
                }
                CommonUtil.InitTransform(this.UIBuffItemList[i].transform);
                this.UIBuffItemList[i].SetBuff(this._curMember.buffList[i]);
            }

            // Pool items past the end of buffList go back under hideObj, so icons of buffs that
            // have ended leave the grids before both grids are repositioned.
            for (int i = this._curMember.buffList.Count; i < this.UIBuffItemList.Count; ++i)
            {
                this.UIBuffItemList[i].transform.parent = this.hideObj.transform;
            }
            this.debuffGrid.Reposition();
            this.buffGrid.Reposition();
        }
    }

    public void ClickItem()
    {
    }
}
