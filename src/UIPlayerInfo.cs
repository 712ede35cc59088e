/*
 * Keeps the player HUD in step with ObjectManager's player data: level, power, class icon, HP, MP,
 * experience, buffs and pk point. Update polls that data each frame, compares it with cached
 * copies and touches a widget only when its value changed. A level change reloads the experience
 * needed for that level and clears the cached experience, so the exp bar is redrawn in the same
 * frame. Buff icons come from a pool of prefab clones sized by BuffItemListResize.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using MiroZa;

public class UIPlayerInfo : MonoBehaviour
{
    private static UIPlayerInfo _instance = null;
    public static UIPlayerInfo instance
    {
        get
        {
            return _instance;
        }

    }

    public UILabel userLevelLabel;
    public UILabel userPowerLabel;
    public UISprite userClassSpr;

    public UISprite userHPSpr;
    public UILabel userHPLabel;

    public UISprite userMPSpr;
    public UILabel userMPLabel;

    public UISprite userExpSpr;
    public UILabel userExpLabel;

    void Awake()
    {
        _instance = this;
        // The buff icon prefab is loaded once here and cloned by BuffItemListResize.
        cashingBuffItem = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIBuffItem") as GameObject;

        // currPkpoint starts at 0, so these stay blank until the pk point becomes non-zero.
        pkp_grade_icon.spriteName = string.Empty;
        pkPointLabel.text = string.Empty;
    }

    private ulong _curPower = 0;
    /// <summary>
    /// Writes the label only when the power changed; OnEnable calls it so a re-shown HUD catches
    /// up.
    /// </summary>
    public void OnRecvPlayerPower()
    {
        ulong newPower = CommonUtil.GetPlayerBattlePoint();
        if (_curPower != newPower)
        {
            _curPower = newPower;
            userPowerLabel.text = CommonUtil.ConvertValueStringFormat(_curPower, VelveVio.STRINGFORMATTYPE.NUMBERING);
        }
    }


    /// <summary>
    /// Sentinel starting values: any non-negative value read in the first Update differs from them
    /// and fills the widget.
    /// </summary>
    int _level = -1;
    byte _class = 255;

    int _maxHP = -1;
    int _curHP = -1;

    int _maxMP = -1;
    int _curMP = -1;

    int _maxExp = -1;
    int _curExp = -1;
    void OnEnable()
    {
        OnRecvPlayerPower();
    }

    void Update()
    {
        if (ObjectManager.instance.playerData == null)
            return;

        if (ObjectManager.instance.playerData.objectData == null)
            return;


        #region Set Level
        if (_level != ObjectManager.instance.playerData.objectData.status.level)
        {
            userLevelLabel.text = string.Format("Lv.{0:D}", ObjectManager.instance.playerData.objectData.status.level);
            _level = ObjectManager.instance.playerData.objectData.status.level;

            // 캐쉬한 값이 변경되는 부분
            LantaRex.XML_GameData_Table dataTable = (MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_GameData_Table>()) as LantaRex.XML_GameData_Table;
            // Finds the experience row for the new level. With no row, the maximum becomes 0 and
            // the exp bar shows empty.
            LantaRex.XML_GameData_level_exp levelExp = dataTable.tabledata[0].level_up_exp[0].exp.Find(s => s.level == _level);
            if (levelExp != null)
            {
                _maxExp = levelExp.value;
                _curExp = -1; //캐쉬한 값을 확인하고, 변경해버렸기 때문에 다시 강제로 갱신하도록 한다.
            }
            else
            {
                _maxExp = 0;
            }
        }
        #endregion

        #region Set Power
        if (_curPower != CommonUtil.GetPlayerBattlePoint())
        {
            _curPower = CommonUtil.GetPlayerBattlePoint();
            userPowerLabel.text = string.Format("{0:n0}", _curPower);
        }
        #endregion


        #region Set Class - 1차 직업도 직업
        if (_class != ObjectManager.instance.playerData.charType.byClass)
        {
            _class = ObjectManager.instance.playerData.charType.byClass;

            // 레이스 : 없음 용사 : 랜서 악당 : 엣지
            string icon = "icon_exil";
            // Class values 0, 1 and 2 pick their icons; any other value keeps icon_exil.
            switch(_class)
            {
                case 0:
                    icon = "icon_exil";
                    break;
                case 1:
                    icon = "icon_lancer";
                    break;
                case 2:
                    icon = "icon_edge";
                    break;
                default:
                    break;
            }
            userClassSpr.spriteName = icon;
        }
        #endregion

        #region Set HP
        if (_curHP != ObjectManager.instance.playerData.objectData.status.cur_hp || _maxHP != ObjectManager.instance.playerData.objectData.status.max_hp)
        {
            _curHP = ObjectManager.instance.playerData.objectData.status.cur_hp;
            _maxHP = ObjectManager.instance.playerData.objectData.status.max_hp;
            // When the lowest bit of GState is set, the shown HP is forced to 0. The cache then
            // holds 0, so this block runs every frame while the real HP differs.
            if ((ObjectManager.instance.playerData.objectData.GState & 1L) > 0)
            {
                _curHP = 0;
            }

            // Fill is current over max, so 750 of 1000 gives 0.75. A max of 0 shows a full bar
            // instead of dividing by zero.
            if (_maxHP > 0)
            {
                float newFill = (float)_curHP / (float)_maxHP;
                userHPSpr.fillAmount = newFill;
            }
            else
            {
                userHPSpr.fillAmount = 1.0f;
            }

            userHPLabel.text = CommonUtil.ConvertValueStringFormat(_curHP, VelveVio.STRINGFORMATTYPE.NUMBERING)
                + " / " + CommonUtil.ConvertValueStringFormat(_maxHP, VelveVio.STRINGFORMATTYPE.NUMBERING);
        }
        #endregion

        #region Set MP
        if (_curMP != ObjectManager.instance.playerData.objectData.status.cur_mp || _maxMP != ObjectManager.instance.playerData.objectData.status.max_mp)
        {
            _curMP = ObjectManager.instance.playerData.objectData.status.cur_mp;
            _maxMP = ObjectManager.instance.playerData.objectData.status.max_mp;

            if (_maxMP > 0)
            {
                float newFill = (float)_curMP / (float)_maxMP;
                userMPSpr.fillAmount = newFill;
            }
            else
            {
                userMPSpr.fillAmount = 1.0f;
            }

            userMPLabel.text = CommonUtil.ConvertValueStringFormat(_curMP, VelveVio.STRINGFORMATTYPE.NUMBERING)
                + " / " + CommonUtil.ConvertValueStringFormat(_maxMP, VelveVio.STRINGFORMATTYPE.NUMBERING);
        }
        #endregion

        #region Set Buff
        if (ObjectManager.instance.playerData != null && ObjectManager.instance.playerData.objectData != null)
        {
            if (ObjectManager.instance.playerData.objectData.isChangeBuff == true)
            {
                // Clearing the flag first means each change triggers exactly one rebuild.
                ObjectManager.instance.playerData.objectData.isChangeBuff = false;
                Dictionary<int, ObjectData.BuffInfo> buffList = ObjectManager.instance.playerData.objectData.getBuffList;
                BuffItemListResize(buffList.Count);

                int buffCount = 0;
                int debuffCount = 0;
                int index = 0;
                // Entries over a grid's limit (23 buffs, 11 debuffs) are skipped without advancing
                // index. So pool item i holds the i-th shown entry and is moved to the matching
                // grid.
                foreach (var data in buffList)
                {
                    if (!data.Value.isDebuff)
                    {
                        if (buffCount >= buffMaxSize)
                            continue;

                        UIBuffItemList[index].transform.parent = buffGrid.transform;
                        ++buffCount;
                    }
                    else
                    {
                        if (debuffCount >= debuffMaxSize)
                            continue;

                        UIBuffItemList[index].transform.parent = debuffGrid.transform;
                        ++debuffCount;
                    }

                    UIBuffItemList[index].SetBuff(data.Value);
                    ++index;
                }
                buffGrid.Reposition();
                debuffGrid.Reposition();
            }
        }
        #endregion

        #region Set Exp
        if (_curExp != ObjectManager.instance.playerData.objectData.status.exp)
        {
            // This block runs after the level block, so a level change uses the new maximum here.
            _curExp = ObjectManager.instance.playerData.objectData.status.exp;

            if (_maxExp > 0)
            {
                float newFill = (float)_curExp / (float)_maxExp;
                userExpSpr.fillAmount = newFill;

                // Formats the ratio in en-US percent format: 1234 of 10000 gives a fill of 0.1234
                // and a label of 12.34 with a percent sign.
                userExpLabel.text = newFill.ToString("p", (new CultureInfo("en-US", false)).NumberFormat);
            }
            else
            {
                userExpSpr.fillAmount = 0;
                userExpLabel.text = "0.00%";
            }
        }
        #endregion

        #region Pk Point
        if (currPkpoint != ObjectManager.instance.playerData.GetMyMoney(VelveVio.ITEM_MONEY_TYPE.IMT_PK_POINT))
        {
            currPkpoint = ObjectManager.instance.playerData.GetMyMoney(VelveVio.ITEM_MONEY_TYPE.IMT_PK_POINT);

            pkPointLabel.text = CommonUtil.ConvertValueStringFormat(currPkpoint, VelveVio.STRINGFORMATTYPE.NUMBERING);
            ObjectManager.instance.playerData.pkp_grade = CommonUtil.GetPkpGrade(currPkpoint);
            // The icon name appends grade minus 1, so grade 3 selects icon_PK_rank02.
            pkp_grade_icon.spriteName = "icon_PK_rank0" + (ObjectManager.instance.playerData.pkp_grade - 1);
        }
        #endregion
    }

    private ulong currPkpoint = 0;
    public UISprite pkp_grade_icon;
    public UILabel pkPointLabel;

    GameObject cashingBuffItem = null;
    List<UIBuffItem> UIBuffItemList = new List<UIBuffItem>();
    public UIGrid buffGrid;
    public UIGrid debuffGrid;
    private const int buffMaxSize = 23;
    private const int debuffMaxSize = 11;
    /// <summary>
    /// Grows or shrinks the pool to the requested size, capped at 34. Shrinking destroys items from
    /// the front immediately, so they are gone before Reposition. Growing clones the prefab under
    /// buffGrid with its transform reset. For example, 5 items at size 2 destroys 3.
    /// </summary>
    void BuffItemListResize(int size)
    {
        if (size > (buffMaxSize + debuffMaxSize)) size = (buffMaxSize + debuffMaxSize);
        int buffCount = UIBuffItemList.Count;

        if (buffCount >= size)
        {
            int gap = buffCount - size;
            for (int i = 0; i < gap; ++i)
            {
                DestroyImmediate(UIBuffItemList[0].gameObject);
                UIBuffItemList.RemoveAt(0);
            }
        }
        else
        {
            int gap = size - buffCount;
            for (int i = 0; i < gap; ++i)
            {
                GameObject cloneObj = GameObject.Instantiate(cashingBuffItem) as GameObject;
                cloneObj.transform.parent = buffGrid.transform;
                CommonUtil.InitTransform(cloneObj.transform);

                UIBuffItemList.Add(cloneObj.GetComponent<UIBuffItem>());
            }
        }
        buffGrid.Reposition();
    }

}
