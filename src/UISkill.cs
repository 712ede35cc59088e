/*
 * Drives a skill screen. It builds one list item per class skill under two roots and shows the
 * selected skill's current and next level with its requirements. It sends learn, level-up and
 * reset requests over the network and assigns active skills to a row of slot buttons. Selection
 * flows from a list item's toggle through changeActiveSelect into OnRecvSkillInfo, which also
 * fills warninMsg; OnClickSkillUp reads that message to decide whether to send a request.
 * Equipping takes two clicks: OnClickEquipSkill arms every slot button with OnClickSave, and the
 * chosen slot writes _equipSkillIndex into the player's UseSkillList inside a coroutine. OnEnable
 * rebuilds the lists each time the screen is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LantaRex;
using VelveVio;
using MiroZa;

public class UISkill : MonoBehaviour
{
	public UILabel skillName;

	public UILabel skillInsertLevel;

	public UISprite skillIcon;

	public UILabel curSkillLevel;

	public UILabel curSkillDesc;

	public UILabel nextSkillLevel;

	public UILabel nextSkillDesc;

	public UISprite nextArrow;

	public UILabel skillUP_Money;

	public UILabel skillUP_Con;

	public UIButton skillUPBtn;

	public UILabel skillUPLabel;

	public UILabel currentSkillPoint;

	/// <summary>
	/// Set in Awake, so the static instance property returns whichever UISkill awoke last.
	/// </summary>
	private static UISkill _instance = null;

	/// <summary>
	/// Index of the skill shown in the detail panel. 0 means none is selected, and OnRecvSkillPoint
	/// skips the panel refresh in that case.
	/// </summary>
	private int _selectSkillIndex;

	/// <summary>
	/// Skill waiting to be placed by the next slot click. OnClickEquipSkill writes it and
	/// EquipDirectionRoutine reads it.
	/// </summary>
	private int _equipSkillIndex;

	public GameObject equipEffect;

	public Transform activeRoot;

	public Transform passiveRoot;

	public UIButton[] arrSkillSlot;

	public ParticleSystem levelupEffect;

	public UIActiveSkillItem selectItem;

	public UIToggle activeToggle;

	public UIToggle passiveToggle;

	public GameObject effectObj;

	public TweenPosition EffectLabelTweenPos;

	public TweenAlpha EffectLabelTweenAlpha;

	public GameObject InitPopupObj;

	public UILabel InitQuestionLabel;

	public UILabel SpCountLabel;

	public UILabel CostLabel;

	public UITabBase[] skillTabs;

	/// <summary>
	/// Position in skillTabs of the open tab, or -1 when none is open. changeSkillTab ignores a
	/// request for the tab that is already open.
	/// </summary>
	private int currTab;

	/// <summary>
	/// Newline-separated reasons why the selected skill cannot be raised. OnRecvSkillInfo rebuilds
	/// it from empty on each call, and OnClickSkillUp shows it instead of sending a request
	/// whenever it is not empty.
	/// </summary>
	private string warninMsg;

	/// <summary>
	/// Set when the screen is disabled, so the next OnEnable reloads the slot assignments.
	/// </summary>
	private bool _resetSlot;

	public static UISkill instance
	{
		get
		{
			return UISkill._instance;
		}
	}

	public int selectSkillIndex
	{
		get
		{
			return this._selectSkillIndex;
		}
	}

	/// <summary>
	/// Empties activeRoot and passiveRoot. The count is taken before each loop and child 0 is
	/// destroyed each time. DestroyImmediate is needed because a deferred Destroy would leave the same child at
	/// index 0 on every pass.
	/// </summary>
	private void Clear()
	{
		int childCount = this.activeRoot.childCount;
		for (int i = 0; i < childCount; i++)
		{
			UnityEngine.Object.DestroyImmediate(this.activeRoot.GetChild(0).gameObject);
		}
		int passiveCount = this.passiveRoot.childCount;
		for (int i = 0; i < passiveCount; i++)
		{
			UnityEngine.Object.DestroyImmediate(this.passiveRoot.GetChild(0).gameObject);
		}
	}

	/// <summary>
	/// Registers the singleton and hides the level-up effect object until a request is sent.
	/// </summary>
	private void Awake()
	{
		UISkill._instance = this;
		this.effectObj.SetActive(false);
		this.currTab = 0;
	}

	/// <summary>
	/// Unity runs the first OnEnable before Start, while _resetSlot is still false, so the first
	/// load of slot assignments happens here. Later showings reload through the flag set in
	/// OnDisable.
	/// </summary>
	private void Start()
	{
		this.OnRecvSkillSlot();
	}

	private void OnDisable()
	{
		this._resetSlot = true;
	}

	/// <summary>
	/// Rebuilds both skill lists from the table each time the screen opens. Clear must run before
	/// _SetMySkillList so that the tab switch further down finds only the new items.
	/// </summary>
	private void OnEnable()
	{
		this.Clear();
		this._SetMySkillList();
		if (this._resetSlot)
		{
			this.OnRecvSkillSlot();
			this._resetSlot = false;
		}
		this.OnRecvSkillPoint();
		this.OnClickSave(null);
		this.effectObj.SetActive(false);
		this.CloseInitPopup();
		for (int i = 0; i < this.skillTabs.Length; i++)
		{
			this.skillTabs[i].NonActive();
		}
		// Reset to -1 so that changeSkillTab("0") passes its same-tab check and skips calling
		// CheckTab on a previous tab; every tab was just made non-active above.
		this.currTab = -1;
		this.changeSkillTab("0");
		int num = 0;
		// The tutorial opens only when SystemGuideList has key 1 and its value is 0.
		if (ObjectManager.instance.SystemGuideList.TryGetValue(1, out num) && num == 0)
		{
			UIGameMenu.instance.OpenIngameTutorial(1);
		}
	}

	/// <summary>
	/// Shows the player's skill point count. When a skill is selected, it also redraws that skill's
	/// panel, because the point requirement colours and warnings depend on the count.
	/// </summary>
	public void OnRecvSkillPoint()
	{
		this.currentSkillPoint.text = string.Format("{0:D}", ObjectManager.instance.playerData.objectData.status.skill_point);
		if (this._selectSkillIndex != 0)
		{
			this.OnRecvSkillInfo(this._selectSkillIndex);
		}
	}

	/// <summary>
	/// Fills the detail panel for one skill-table entry. num is the level shown (1 when the skill
	/// is not owned), flag records ownership, and flag2 records whether a higher level row exists.
	/// The current description comes from level[num - 1] and the next from level[num]. An owned
	/// skill at level 3 of 5 shows level[2] and "Lv. 4" with level[3]; at level 5 of 5 the next
	/// half is blanked and the button hidden. An index missing from the table leaves the panel
	/// untouched.
	/// </summary>
	public void OnRecvSkillInfo(int index)
	{
		int num = 1;
		bool flag = false;
		this.warninMsg = string.Empty;
		XML_Skill_Table xML_Skill_Table = (XML_Skill_Table)MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>();
		XML_Skill currentSkill = xML_Skill_Table.skill.Find((XML_Skill s) => s.index == index);
		if (currentSkill != null)
		{
			if (ObjectManager.instance != null && ObjectManager.instance.playerData != null)
			{
				// Entries with _default 2 read their level from ActiveSkillList and entries with 4
				// from PassiveSkillList. Any other value keeps level 1 and stays unowned.
				if (currentSkill._default == 2)
				{
					PlayerData.ActiveSkillInfo activeSkillInfo;
					if (ObjectManager.instance.playerData.ActiveSkillList.TryGetValue(index, out activeSkillInfo))
					{
						num = activeSkillInfo.level;
						flag = true;
					}
				}
				else if (currentSkill._default == 4)
				{
					int num2;
					if (ObjectManager.instance.playerData.PassiveSkillList.TryGetValue(index, out num2))
					{
						num = num2;
						flag = true;
					}
					else
					{
						num = 1;
					}
				}
			}
			this.skillName.text = currentSkill.name_string;
			if (!flag)
			{
				// Reached when the skill is not marked owned but PassiveSkillList still holds its
				// index, which can happen only when its _default is not 4. It is labelled like an
				// owned skill.
				if (ObjectManager.instance.playerData.PassiveSkillList.ContainsKey(index))
				{
					this.skillInsertLevel.text = string.Empty;
					this.skillUPBtn.gameObject.SetActive(true);
					this.skillUPLabel.text = "레벨업";
				}
				else
				{
					string text;
					// For an unowned skill, the first level row supplies the learn requirements.
					// Each part is wrapped in NGUI colour markup that turns red when the player
					// falls short, and [-] closes the colour.
					if (currentSkill.level_info[0].level[0].cond_player_level_for_learn > ObjectManager.instance.playerData.objectData.status.level)
					{
						text = "[ff0000]";
					}
					else
					{
						text = "[577BD9FF]";
					}
					string text2;
					if (ObjectManager.instance.playerData.objectData.status.skill_point < currentSkill.level_info[0].level[0].cond_skill_point_for_learn)
					{
						text2 = "[ff0000]";
					}
					else
					{
						text2 = "[C7EA48FF]";
					}
					this.skillInsertLevel.text = string.Concat(new object[]
					{
						text,
						"습득레벨",
						currentSkill.level_info[0].level[0].cond_player_level_for_learn,
						"[-] ",
						text2,
						"스킬포인트: ",
						currentSkill.level_info[0].level[0].cond_skill_point_for_learn,
						"[-]"
					});
					this.skillUPBtn.gameObject.SetActive(true);
					this.skillUPLabel.text = "습득";
				}
			}
			else
			{
				this.skillInsertLevel.text = string.Empty;
				this.skillUPBtn.gameObject.SetActive(true);
				this.skillUPLabel.text = "레벨업";
			}
			this.skillIcon.spriteName = currentSkill.icon_name;
			this.curSkillLevel.text = string.Format("Lv. {0:D}", num);
			// Table text stores line breaks as a literal backslash followed by n; this turns them
			// into real newlines.
			this.curSkillDesc.text = currentSkill.level_info[0].level[num - 1].skill_effect_desc.Replace("\\n", "\n");
			int num3 = 0;
			bool flag2 = false;
			// True while a higher row exists, e.g. level 4 with 5 rows; false at level 5 with 5
			// rows.
			if (num < currentSkill.level_info[0].level.Count)
			{
				flag2 = true;
			}
			XML_SystemString_Table xML_SystemString_Table = (XML_SystemString_Table)MonoSingleton<TableManager>.instance.GetTable<XML_SystemString_Table>();
			XML_SystemString xML_SystemString = null;
			// Active skills show the next level's requirements whether or not they are owned. An
			// unowned active skill is drawn at level 1, with level 2 as its next step.
			if (currentSkill._default == 2)
			{
				if (flag2)
				{
					this.nextArrow.gameObject.SetActive(true);
					this.nextSkillLevel.text = string.Format("Lv. {0:D}", num + 1);
					this.nextSkillDesc.text = currentSkill.level_info[0].level[num].skill_effect_desc.Replace("\\n", "\n");
					string text3 = "[C7EA48FF]강화조건[-] ";
					num3 = currentSkill.level_info[0].level[num].cond_gold_for_learn;
					if (ObjectManager.instance != null && ObjectManager.instance.playerData != null)
					{
						this.skillUPBtn.isEnabled = true;
						if (ObjectManager.instance.playerData.objectData.status.level < currentSkill.level_info[0].level[num].cond_player_level_for_learn)
						{
							text3 = text3 + "[ff0000]" + string.Format("레벨:{0:D}", currentSkill.level_info[0].level[num].cond_player_level_for_learn) + "[-]";
							// Each unmet requirement appends the path text of a system-string
							// entry to warninMsg, one per line.
							xML_SystemString = xML_SystemString_Table.str.Find((XML_SystemString s) => s.index == 5203);
							this.warninMsg = this.warninMsg + xML_SystemString.path + "\n";
						}
						else
						{
							text3 = text3 + "[577BD9FF]" + string.Format("레벨:{0:D}", currentSkill.level_info[0].level[num].cond_player_level_for_learn) + "[-]";
						}
						text3 += "  ";
						if (ObjectManager.instance.playerData.objectData.status.skill_point < currentSkill.level_info[0].level[num].cond_skill_point_for_learn)
						{
							text3 = text3 + "[ff0000]" + string.Format("스킬포인트:{0:D}", currentSkill.level_info[0].level[num].cond_skill_point_for_learn) + "[-]";
							xML_SystemString = xML_SystemString_Table.str.Find((XML_SystemString s) => s.index == 5202);
							this.warninMsg = this.warninMsg + xML_SystemString.path + "\n";
						}
						else
						{
							text3 = text3 + "[C7EA48FF]" + string.Format("스킬포인트:{0:D}", currentSkill.level_info[0].level[num].cond_skill_point_for_learn) + "[-]";
						}
						this.skillUP_Con.text = text3;
						// num4 stays 0 when MoneyList has no entry with index 14001, so the
						// comparison with any positive cond_gold_for_learn then adds a warning.
						int num4 = 0;
						List<ItemData> moneyList = ObjectManager.instance.playerData.MoneyList;
						for (int i = 0; i < moneyList.Count; i++)
						{
							if (moneyList[i].index == 14001)
							{
								num4 = moneyList[i].itemCount;
								break;
							}
						}
						if (num4 < currentSkill.level_info[0].level[num].cond_gold_for_learn)
						{
							xML_SystemString = xML_SystemString_Table.str.Find((XML_SystemString s) => s.index == 5004);
							this.warninMsg = this.warninMsg + xML_SystemString.path + "\n";
						}
					}
				}
				else
				{
					this.nextSkillLevel.text = string.Empty;
					this.nextSkillDesc.text = string.Empty;
					this.skillUP_Con.text = string.Empty;
					this.skillUPBtn.gameObject.SetActive(false);
					num3 = 0;
					this.nextArrow.gameObject.SetActive(false);
				}
			}
			else if (currentSkill._default == 4)
			{
				// An unowned passive skill shows no next level. Its displayed cost and its checks
				// come from the first level row.
				if (!flag)
				{
					this.nextArrow.gameObject.SetActive(false);
					this.nextSkillLevel.text = string.Empty;
					this.nextSkillDesc.text = string.Empty;
					this.skillUP_Con.text = string.Empty;
					num3 = currentSkill.level_info[0].level[0].cond_gold_for_learn;
					this.skillUPBtn.isEnabled = true;
					// A skill that is its parent's child_skill_index_2 needs the parent's
					// child_skill_index_1 held at level 10 or more. A missing entry leaves num5 at
					// 0, which adds the warning.
					if (currentSkill.parent_skill_index != 0)
					{
						XML_Skill parentSkillinfo = xML_Skill_Table.skill.Find((XML_Skill s) => s.index == currentSkill.parent_skill_index);
						if (parentSkillinfo != null && currentSkill.index == parentSkillinfo.child_skill_index_2)
						{
							int num5 = 0;
							ObjectManager.instance.playerData.PassiveSkillList.TryGetValue(parentSkillinfo.child_skill_index_1, out num5);
							if (num5 < 10)
							{
								XML_Skill xML_Skill = xML_Skill_Table.skill.Find((XML_Skill s) => s.index == parentSkillinfo.child_skill_index_1);
								this.warninMsg = this.warninMsg + xML_Skill.name_string + " 를 마스터 해야합니다.\n";
							}
						}
					}
					if (ObjectManager.instance.playerData.objectData.status.level < currentSkill.level_info[0].level[0].cond_player_level_for_learn)
					{
						xML_SystemString = xML_SystemString_Table.str.Find((XML_SystemString s) => s.index == 5203);
						this.warninMsg = this.warninMsg + xML_SystemString.path + "\n";
					}
					if (ObjectManager.instance.playerData.objectData.status.skill_point < currentSkill.level_info[0].level[0].cond_skill_point_for_learn)
					{
						xML_SystemString = xML_SystemString_Table.str.Find((XML_SystemString s) => s.index == 5202);
						this.warninMsg = this.warninMsg + xML_SystemString.path + "\n";
					}
					int num6 = 0;
					List<ItemData> moneyList2 = ObjectManager.instance.playerData.MoneyList;
					for (int j = 0; j < moneyList2.Count; j++)
					{
						if (moneyList2[j].index == 14001)
						{
							num6 = moneyList2[j].itemCount;
							break;
						}
					}
					if (num6 < currentSkill.level_info[0].level[0].cond_gold_for_learn)
					{
						xML_SystemString = xML_SystemString_Table.str.Find((XML_SystemString s) => s.index == 5004);
						this.warninMsg = this.warninMsg + xML_SystemString.path + "\n";
					}
				}
				else if (flag2)
				{
					this.nextArrow.gameObject.SetActive(true);
					this.nextSkillLevel.text = string.Format("Lv. {0:D}", num + 1);
					this.nextSkillDesc.text = currentSkill.level_info[0].level[num].skill_effect_desc.Replace("\\n", "\n");
					string text4 = "[C7EA48FF]강화조건[-] ";
					num3 = currentSkill.level_info[0].level[num].cond_gold_for_learn;
					if (ObjectManager.instance != null && ObjectManager.instance.playerData != null)
					{
						this.skillUPBtn.isEnabled = true;
						if (ObjectManager.instance.playerData.objectData.status.level < currentSkill.level_info[0].level[num].cond_player_level_for_learn)
						{
							text4 = text4 + "[ff0000]" + string.Format("레벨:{0:D}", currentSkill.level_info[0].level[num].cond_player_level_for_learn) + "[-]";
							xML_SystemString = xML_SystemString_Table.str.Find((XML_SystemString s) => s.index == 5203);
							this.warninMsg = this.warninMsg + xML_SystemString.path + "\n";
						}
						else
						{
							text4 = text4 + "[577BD9FF]" + string.Format("레벨:{0:D}", currentSkill.level_info[0].level[num].cond_player_level_for_learn) + "[-]";
						}
						text4 += "  ";
						if (ObjectManager.instance.playerData.objectData.status.skill_point < currentSkill.level_info[0].level[num].cond_skill_point_for_learn)
						{
							text4 = text4 + "[ff0000]" + string.Format("스킬포인트:{0:D}", currentSkill.level_info[0].level[num].cond_skill_point_for_learn) + "[-]";
							xML_SystemString = xML_SystemString_Table.str.Find((XML_SystemString s) => s.index == 5202);
							this.warninMsg = this.warninMsg + xML_SystemString.path + "\n";
						}
						else
						{
							text4 = text4 + "[C7EA48FF]" + string.Format("스킬포인트:{0:D}", currentSkill.level_info[0].level[num].cond_skill_point_for_learn) + "[-]";
						}
						this.skillUP_Con.text = text4;
						int num7 = 0;
						List<ItemData> moneyList3 = ObjectManager.instance.playerData.MoneyList;
						for (int k = 0; k < moneyList3.Count; k++)
						{
							if (moneyList3[k].index == 14001)
							{
								num7 = moneyList3[k].itemCount;
								break;
							}
						}
						if (num7 < currentSkill.level_info[0].level[num].cond_gold_for_learn)
						{
							xML_SystemString = xML_SystemString_Table.str.Find((XML_SystemString s) => s.index == 5004);
							this.warninMsg = this.warninMsg + xML_SystemString.path + "\n";
						}
					}
				}
				else
				{
					this.nextSkillLevel.text = string.Empty;
					this.nextSkillDesc.text = string.Empty;
					this.skillUP_Con.text = string.Empty;
					this.skillUPBtn.gameObject.SetActive(false);
					num3 = 0;
					this.nextArrow.gameObject.SetActive(false);
				}
			}
			// num3 holds the next step's cost, or 0 when no step is shown.
			this.skillUP_Money.text = string.Format("{0:D}", num3);
		}
	}

	/// <summary>
	/// Switches between tab 0, which lists items under activeRoot, and any other tab, which lists
	/// items under passiveRoot. The name arrives as text and is parsed, so a non-numeric name
	/// throws. Tab 1 is refused below player level 5 with a short message. Otherwise the old and
	/// new tabs both get CheckTab, equip mode is cancelled, and the panel shows the first item
	/// whose toggle is on.
	/// </summary>
	public void changeSkillTab(string name)
	{
		int num = int.Parse(name);
		if (num == this.currTab)
		{
			return;
		}
		if (num == 1 && ObjectManager.instance.playerData.objectData.status.level < 5)
		{
			XML_SystemString_Table xML_SystemString_Table = (XML_SystemString_Table)MonoSingleton<TableManager>.instance.GetTable<XML_SystemString_Table>();
			XML_SystemString xML_SystemString = xML_SystemString_Table.str.Find((XML_SystemString s) => s.index == 10001);
			if (xML_SystemString == null)
			{
				return;
			}
			string text = xML_SystemString.path;
			text = text.Replace("#n", "\n");
			// The message template marks line breaks with #n and takes the required level through
			// {0}.
			text = text.Replace("{0}", "5");
			UIMessageBox_NonBtn.Open(text, 1.5f, false, null);
			return;
		}
		else
		{
			if (this.currTab >= 0)
			{
				this.skillTabs[this.currTab].CheckTab();
			}
			this.currTab = num;
			this.skillTabs[this.currTab].CheckTab();
			if (this.equipEffect != null)
			{
				this.equipEffect.SetActive(false);
			}
			// Disabling and unwiring every slot button cancels any pending equip started by
			// OnClickEquipSkill.
			for (int i = 0; i < this.arrSkillSlot.Length; i++)
			{
				this.arrSkillSlot[i].enabled = false;
				if (this.arrSkillSlot[i].GetComponent<UIButtonScale>() != null)
				{
					this.arrSkillSlot[i].GetComponent<UIButtonScale>().enabled = false;
				}
				this.arrSkillSlot[i].onClick.Clear();
			}
			UIActiveSkillItem[] array;
			if (name == "0")
			{
				array = this.activeRoot.GetComponentsInChildren<UIActiveSkillItem>();
			}
			else
			{
				array = this.passiveRoot.GetComponentsInChildren<UIActiveSkillItem>();
				int num2 = 0;
				// Opening the passive list starts tutorial 2 when SystemGuideList has key 2 with
				// value 0.
				if (ObjectManager.instance.SystemGuideList.TryGetValue(2, out num2) && num2 == 0)
				{
					UIGameMenu.instance.OpenIngameTutorial(2);
				}
			}
			if (array != null)
			{
				// Stops at the first item whose toggle is on. If no toggle is on, the previous
				// selection stays in the panel.
				for (int j = 0; j < array.Length; j++)
				{
					if (array[j].GetComponent<UIToggle>().value)
					{
						this._selectSkillIndex = array[j].skillIndex;
						this.OnRecvSkillInfo(this._selectSkillIndex);
						break;
					}
				}
				return;
			}
			return;
		}
	}

	/// <summary>
	/// Bound to every list item's toggle onChange, which also fires when a toggle turns off. Only
	/// the item being switched on becomes the selection and is stored in selectItem.
	/// </summary>
	public void changeActiveSelect(UIActiveSkillItem item)
	{
		UIToggle component = item.gameObject.GetComponent<UIToggle>();
		if (component.value)
		{
			this._selectSkillIndex = item.skillIndex;
			this.OnRecvSkillInfo(this._selectSkillIndex);
			this.selectItem = item;
		}
	}

	/// <summary>
	/// Creates one item per skill of the player's class, in table order: entries with _default 2 go
	/// under activeRoot and entries with 4 under passiveRoot. Returns at once when there is no
	/// player data.
	/// </summary>
	private void _SetMySkillList()
	{
		if (ObjectManager.instance.playerData == null)
		{
			return;
		}
		XML_Skill_Table xML_Skill_Table = (XML_Skill_Table)MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>();
		List<int> list = new List<int>();
		for (int i = 0; i < xML_Skill_Table.skill.Count; i++)
		{
			if (xML_Skill_Table.skill[i].class_type == ObjectManager.instance.playerData.charType.byClass && xML_Skill_Table.skill[i]._default == 2)
			{
				list.Add(xML_Skill_Table.skill[i].index);
			}
		}
		GameObject gameObject = (GameObject)MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/ActiveSkillItem");
		UIToggle uIToggle = null;
		for (int j = 0; j < list.Count; j++)
		{
			gameObject = UnityEngine.Object.Instantiate<GameObject>(gameObject);
			gameObject.transform.parent = this.activeRoot;
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localRotation = Quaternion.identity;
			gameObject.name = "skill_" + j;
			UIActiveSkillItem component = gameObject.GetComponent<UIActiveSkillItem>();
			component.skillIndex = list[j];
			UIToggle component2 = gameObject.GetComponent<UIToggle>();
			component2.onChange.Clear();
			// NGUI EventDelegate binds by method name, so renaming changeActiveSelect or
			// OnClickEquipSkill breaks these bindings without a compile error. The item itself is
			// passed as the single parameter.
			EventDelegate eventDelegate = new EventDelegate(this, "changeActiveSelect");
			EventDelegate.Parameter value = new EventDelegate.Parameter
			{
				value = component,
				expectedType = component.GetType()
			};
			eventDelegate.parameters[0] = value;
			EventDelegate.Add(component2.onChange, eventDelegate);
			// The first item created is remembered, and its toggle is switched on only after every
			// item's handlers are in place.
			if (uIToggle == null)
			{
				uIToggle = component2;
			}
			UIButton activeBtn = component.activeBtn;
			activeBtn.onClick.Clear();
			eventDelegate = new EventDelegate(this, "OnClickEquipSkill");
			value = new EventDelegate.Parameter
			{
				value = component,
				expectedType = component.GetType()
			};
			eventDelegate.parameters[0] = value;
			EventDelegate.Add(activeBtn.onClick, eventDelegate);
		}
		if (uIToggle != null)
		{
			uIToggle.value = true;
		}
		// Enabling the grid and calling Reposition lays out the new children; ResetPosition
		// returns the enclosing scroll view to its start.
		this.activeRoot.GetComponent<UIGrid>().enabled = true;
		this.activeRoot.GetComponent<UIGrid>().Reposition();
		this.activeRoot.GetComponent<UIGrid>().GetComponentInParent<UIScrollView>().ResetPosition();
		list.Clear();
		for (int k = 0; k < xML_Skill_Table.skill.Count; k++)
		{
			if (xML_Skill_Table.skill[k].class_type == ObjectManager.instance.playerData.charType.byClass && xML_Skill_Table.skill[k]._default == 4)
			{
				list.Add(xML_Skill_Table.skill[k].index);
			}
		}
		uIToggle = null;
		for (int l = 0; l < list.Count; l++)
		{
			gameObject = UnityEngine.Object.Instantiate<GameObject>(gameObject);
			gameObject.transform.parent = this.passiveRoot;
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localRotation = Quaternion.identity;
			gameObject.name = "skill_" + l;
			UIActiveSkillItem component3 = gameObject.GetComponent<UIActiveSkillItem>();
			component3.skillIndex = list[l];
			UIToggle component4 = gameObject.GetComponent<UIToggle>();
			// Passive toggles share NGUI radio group 13, so switching one on switches off the
			// others in that group.
			component4.group = 13;
			component4.onChange.Clear();
			EventDelegate eventDelegate2 = new EventDelegate(this, "changeActiveSelect");
			EventDelegate.Parameter value2 = new EventDelegate.Parameter
			{
				value = component3,
				expectedType = component3.GetType()
			};
			eventDelegate2.parameters[0] = value2;
			EventDelegate.Add(component4.onChange, eventDelegate2);
			if (uIToggle == null)
			{
				uIToggle = component4;
			}
			// Passive items get no click handler and their button scaling is disabled, so they
			// cannot start equip mode.
			UIButton activeBtn2 = component3.activeBtn;
			activeBtn2.onClick.Clear();
			if (component3.activeBtn.GetComponent<UIButtonScale>() != null)
			{
				component3.activeBtn.GetComponent<UIButtonScale>().enabled = false;
			}
		}
		this.passiveRoot.GetComponent<UIGrid>().enabled = true;
		this.passiveRoot.GetComponent<UIGrid>().Reposition();
		this.passiveRoot.GetComponent<UIGrid>().GetComponentInParent<UIScrollView>().ResetPosition();
		if (uIToggle != null)
		{
			uIToggle.value = true;
		}
	}

	private void _LoadCurrentSkillSlot()
	{
	}

	public void OnSaveUseSkill()
	{
	}

	public void ClearOldSlot(int old_skill_index)
	{
	}

	public void ClickBackBtn()
	{
		UIGameMenu.instance.Goto_BackMenu();
	}

	public void OnClose()
	{
		UIGameMenu.instance.CloseMenu(UIGameMenu.UI_TYPE.SKILL);
	}

	/// <summary>
	/// Adds an item under activeRoot for each skill of the player's class whose turn is "tbase" and
	/// whose _default is not 1. Each item's UISkillInfo receives the table entry, and its
	/// UISkillSlot receives the entry's main_skill_index.
	/// </summary>
	public void OnRecvPlayerSkillInfo()
	{
		if (ObjectManager.instance != null && ObjectManager.instance.playerData != null)
		{
			XML_Skill_Table xML_Skill_Table = (XML_Skill_Table)MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>();
			GameObject gameObject = (GameObject)MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/ActiveSkillItem");
			if (gameObject != null)
			{
				UISkillInfo uISkillInfo = null;
				UISkillSlot uISkillSlot = null;
				for (int i = 0; i < xML_Skill_Table.skill.Count; i++)
				{
					if (xML_Skill_Table.skill[i].class_type == ObjectManager.instance.playerData.charType.byClass && xML_Skill_Table.skill[i].turn == "tbase" && xML_Skill_Table.skill[i]._default != 1)
					{
						gameObject = UnityEngine.Object.Instantiate<GameObject>(gameObject);
						uISkillInfo = gameObject.GetComponent<UISkillInfo>();
						gameObject.transform.parent = this.activeRoot;
						gameObject.transform.localPosition = Vector3.zero;
						gameObject.transform.localScale = Vector3.one;
						gameObject.transform.localRotation = Quaternion.identity;
						uISkillInfo.skillData = xML_Skill_Table.skill[i];
						uISkillSlot = gameObject.GetComponent<UISkillSlot>();
						uISkillSlot.m_SkillIndex = uISkillInfo.skillData.main_skill_index;
					}
				}
				this.activeRoot.GetComponent<UIGrid>().enabled = true;
			}
			base.GetComponentInChildren<UIScrollView>().ResetPosition();
		}
	}

	/// <summary>
	/// Sends a learn request for the selected skill unless warninMsg holds reasons, which are shown
	/// for 1.5 seconds instead.
	/// </summary>
	public void OnClickSkillUp()
	{
		if (this.warninMsg.Length > 0)
		{
			UIMessageBox_NonBtn.Open(this.warninMsg, 1.5f, false, null);
			return;
		}
		if (ObjectManager.instance != null && ObjectManager.instance.playerData != null)
		{
			XML_Skill_Table xML_Skill_Table = (XML_Skill_Table)MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>();
			XML_Skill xML_Skill = xML_Skill_Table.skill.Find((XML_Skill s) => s.index == this._selectSkillIndex);
			if (xML_Skill._default == 2)
			{
				PlayerData.ActiveSkillInfo activeSkillInfo;
				if (ObjectManager.instance.playerData.ActiveSkillList.TryGetValue(this._selectSkillIndex, out activeSkillInfo))
				{
					if (xML_Skill != null)
					{
						// An owned active skill at level L is raised to L + 1 only while L is
						// below the number of level rows. At the top, warning 5204 is shown.
						if (activeSkillInfo.level < xML_Skill.level_info[0].level.Count)
						{
							Network_Send.Instance.C2G_SKILL_LEARN(this._selectSkillIndex, (ushort)(activeSkillInfo.level + 1));
							// The particle is stopped before Play so that a repeated click
							// restarts it. Each tween is reset to its beginning so the label and
							// scale animation replay.
							if (!this.levelupEffect.gameObject.activeSelf)
							{
								this.levelupEffect.gameObject.SetActive(true);
							}
							this.levelupEffect.Stop();
							this.levelupEffect.Play();
							if (!this.effectObj.activeSelf)
							{
								this.effectObj.SetActive(true);
							}
							if (!this.EffectLabelTweenPos.gameObject.activeSelf)
							{
								this.EffectLabelTweenPos.gameObject.SetActive(true);
							}
							this.EffectLabelTweenPos.enabled = true;
							this.EffectLabelTweenAlpha.enabled = true;
							this.EffectLabelTweenAlpha.ResetToBeginning();
							this.EffectLabelTweenPos.ResetToBeginning();
							this.effectObj.GetComponent<TweenScale>().enabled = true;
							this.effectObj.GetComponent<TweenScale>().ResetToBeginning();
							return;
						}
						CommonUtil.OpenWarningMsg(5204, false);
						return;
					}
				}
				else
				{
					Debug.Log("비활성 스킬");
				}
			}
			else if (xML_Skill._default == 4)
			{
				// A passive skill requests its current level plus one, or level 1 when unowned.
				// With 10 rows, level 9 requests 10, while level 10 would request 11 and fail the
				// check below.
				int num = 0;
				if (ObjectManager.instance.playerData.PassiveSkillList.TryGetValue(this._selectSkillIndex, out num))
				{
					num++;
				}
				else
				{
					num = 1;
				}
				if (xML_Skill != null)
				{
					if (num <= xML_Skill.level_info[0].level.Count)
					{
						Network_Send.Instance.C2G_SKILL_LEARN(this._selectSkillIndex, (ushort)num);
						if (!this.levelupEffect.gameObject.activeSelf)
						{
							this.levelupEffect.gameObject.SetActive(true);
						}
						this.levelupEffect.Stop();
						this.levelupEffect.Play();
						if (!this.effectObj.activeSelf)
						{
							this.effectObj.SetActive(true);
						}
						if (!this.EffectLabelTweenPos.gameObject.activeSelf)
						{
							this.EffectLabelTweenPos.gameObject.SetActive(true);
						}
						this.EffectLabelTweenPos.enabled = true;
						this.EffectLabelTweenAlpha.enabled = true;
						this.EffectLabelTweenAlpha.ResetToBeginning();
						this.EffectLabelTweenPos.ResetToBeginning();
						this.effectObj.GetComponent<TweenScale>().enabled = true;
						this.effectObj.GetComponent<TweenScale>().ResetToBeginning();
						return;
					}
					CommonUtil.OpenWarningMsg(5204, false);
				}
			}
		}
	}

	/// <summary>
	/// Starts the two-click equip. Clicking a skill that is already equipped instead releases it
	/// from the first slot that holds it. Otherwise the item is selected and remembered in
	/// _equipSkillIndex, and every slot button is enabled and bound to OnClickSave with itself as
	/// the parameter.
	/// </summary>
	public void OnClickEquipSkill(UIActiveSkillItem item)
	{
		if (ObjectManager.instance.playerData == null)
		{
			return;
		}
		if (ObjectManager.instance.playerData.isEquipSkill(item.skillIndex))
		{
			for (int i = 0; i < ObjectManager.instance.playerData.UseSkillList.Length; i++)
			{
				if (ObjectManager.instance.playerData.UseSkillList[i] == item.skillIndex)
				{
					// The coroutine is started by name, so this string and the int argument must
					// match RealeaseDirectionRoutine.
					base.StartCoroutine("RealeaseDirectionRoutine", i);
					break;
				}
			}
			return;
		}
		if (this.equipEffect != null)
		{
			this.equipEffect.SetActive(true);
		}
		UIToggle component = item.gameObject.GetComponent<UIToggle>();
		if (component != null)
		{
			component.value = true;
		}
		this._equipSkillIndex = item.skillIndex;
		for (int j = 0; j < this.arrSkillSlot.Length; j++)
		{
			this.arrSkillSlot[j].enabled = true;
			if (this.arrSkillSlot[j].GetComponent<UIButtonScale>() != null)
			{
				this.arrSkillSlot[j].GetComponent<UIButtonScale>().enabled = true;
			}
			this.arrSkillSlot[j].onClick.Clear();
			EventDelegate eventDelegate = new EventDelegate(this, "OnClickSave");
			EventDelegate.Parameter value = new EventDelegate.Parameter
			{
				value = this.arrSkillSlot[j],
				expectedType = this.arrSkillSlot[j].GetType()
			};
			eventDelegate.parameters[0] = value;
			EventDelegate.Add(this.arrSkillSlot[j].onClick, eventDelegate);
		}
	}

	/// <summary>
	/// Called by an armed slot button. A null button does nothing, so the call from OnEnable has no
	/// effect.
	/// </summary>
	public void OnClickSave(UIButton btn)
	{
		if (btn == null)
		{
			return;
		}
		base.StartCoroutine("EquipDirectionRoutine", btn);
	}

	/// <summary>
	/// Places the pending skill into the clicked slot and clears it from every other slot holding
	/// it. Every slot is then disarmed and the slot display is refreshed through the
	/// OnRecvSkillSlot message. The tutorial advances only after the slot's equip tween has run for
	/// its duration.
	/// </summary>
	private IEnumerator EquipDirectionRoutine(UIButton btn)
	{
		if (btn == null)
		{
			yield break;
		}
		if (this.equipEffect != null)
		{
			this.equipEffect.SetActive(false);
		}
		for (int i = 0; i < this.arrSkillSlot.Length; i++)
		{
			if (btn == this.arrSkillSlot[i])
			{
				// UseSkillList and arrSkillSlot are paired by position: entry i of one belongs to
				// button i of the other.
				ObjectManager.instance.playerData.UseSkillList[i] = this._equipSkillIndex;
				StarGateManager.SaveUsedSkill();
			}
			else if (ObjectManager.instance.playerData.UseSkillList[i] == this._equipSkillIndex)
			{
				ObjectManager.instance.playerData.UseSkillList[i] = 0;
			}
			this.arrSkillSlot[i].enabled = false;
			if (this.arrSkillSlot[i].GetComponent<UIButtonScale>() != null)
			{
				this.arrSkillSlot[i].GetComponent<UIButtonScale>().enabled = false;
			}
			this.arrSkillSlot[i].onClick.Clear();
		}
		if (btn != null)
		{
			CommonUtil.SendMSG("OnRecvSkillSlot", new object[0]);
		}
		UISkillSlot slot = btn.GetComponent<UISkillSlot>();
		slot.EquipTween();
		yield return new WaitForSeconds(slot.twScale.duration);
		if (UITutorialBase.instance != null)
		{
			UITutorialBase.instance.Touch();
		}
		yield break;
	}

	/// <summary>
	/// Plays the release tween first, then empties the slot, saves and refreshes, so the icon
	/// animates before it disappears. The icon's scale and alpha are restored afterwards for the
	/// next skill placed there.
	/// </summary>
	private IEnumerator RealeaseDirectionRoutine(int slotnum)
	{
		UISkillSlot slot = this.arrSkillSlot[slotnum].GetComponent<UISkillSlot>();
		slot.ReleaseTween();
		yield return new WaitForSeconds(slot.twScale.duration);
		ObjectManager.instance.playerData.UseSkillList[slotnum] = 0;
		StarGateManager.SaveUsedSkill();
		CommonUtil.SendMSG("OnRecvSkillSlot", new object[0]);
		slot.iconSpr.transform.localScale = Vector3.one;
		slot.iconSpr.alpha = 1f;
		yield break;
	}

	/// <summary>
	/// Reloads the saved assignments into UseSkillList and copies each into the matching slot
	/// component. arrSkillSlot needs at least as many entries as UseSkillList.
	/// </summary>
	public void OnRecvSkillSlot()
	{
		StarGateManager.LoadUsedSkill();
		for (int i = 0; i < ObjectManager.instance.playerData.UseSkillList.Length; i++)
		{
			this.arrSkillSlot[i].GetComponent<UISkillSlot>().m_SkillIndex = ObjectManager.instance.playerData.UseSkillList[i];
		}
	}

	public void GotoShop()
	{
		UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.STORE);
	}

	/// <summary>
	/// Checks the reset cost against IMT_DIAMOND_RED money: level L costs L × (L − 1) for an active
	/// skill and L × L for a passive one, so level 3 costs 6 and 9 respectively. With enough money
	/// it sends the reset request and closes the popup; otherwise warning 5002 is shown.
	/// </summary>
	public void SkillInit()
	{
		XML_Skill_Table xML_Skill_Table = (XML_Skill_Table)MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>();
		XML_Skill xML_Skill = xML_Skill_Table.skill.Find((XML_Skill s) => s.index == this._selectSkillIndex);
		int num = 0;
		int num2 = 0;
		if (xML_Skill._default == 2)
		{
			num2 = ObjectManager.instance.playerData.ActiveSkillList[this._selectSkillIndex].level;
			num = num2 * (num2 - 1);
		}
		else if (xML_Skill._default == 4)
		{
			num2 = ObjectManager.instance.playerData.PassiveSkillList[this._selectSkillIndex];
			num = num2 * num2;
		}
		if (ObjectManager.instance.playerData.GetMyMoney(ITEM_MONEY_TYPE.IMT_DIAMOND_RED) < (ulong)((long)num))
		{
			CommonUtil.OpenWarningMsg(5002, false);
			return;
		}
		Network_Send.Instance.C2G_SKILL_INIT(this._selectSkillIndex);
		this.CloseInitPopup();
	}

	/// <summary>
	/// Opens the reset popup only for a skill that is found in the table and owned in either list.
	/// Otherwise it shows warning 5201.
	/// </summary>
	public void OpenInitPopup()
	{
		XML_Skill_Table xML_Skill_Table = (XML_Skill_Table)MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>();
		XML_Skill xML_Skill = xML_Skill_Table.skill.Find((XML_Skill s) => s.index == this._selectSkillIndex);
		if (xML_Skill == null)
		{
			this.CloseInitPopup();
			CommonUtil.OpenWarningMsg(5201, false);
			return;
		}
		PlayerData.ActiveSkillInfo activeSkillInfo = null;
		int num = -1;
		// The passive lookup runs only when the active lookup fails.
		if (!ObjectManager.instance.playerData.ActiveSkillList.TryGetValue(this._selectSkillIndex, out activeSkillInfo) && !ObjectManager.instance.playerData.PassiveSkillList.TryGetValue(this._selectSkillIndex, out num))
		{
			this.CloseInitPopup();
			CommonUtil.OpenWarningMsg(5201, false);
			return;
		}
		UIGameMenu.instance.uiPopupObjList.Add(this.InitPopupObj);
		this.InitPopupObj.SetActive(true);
		XML_GameData_Table xML_GameData_Table = (XML_GameData_Table)MonoSingleton<TableManager>.instance.GetTable<XML_GameData_Table>();
		// The base cost is value_1 of the gct_general_1 constant. With a base of 100, an active
		// skill at level 3 shows 200 and a passive skill at level 3 shows 300.
		int num2 = xML_GameData_Table.tabledata[0].general_const_value[0].const_value.Find((XML_GameData_general_const_value s) => s.const_type == "gct_general_1").value_1;
		int num3 = 0;
		if (xML_Skill._default == 2)
		{
			num3 = ObjectManager.instance.playerData.ActiveSkillList[this._selectSkillIndex].level;
			// An active skill at level 1 has nothing to reset, so the popup is closed again right
			// after it was shown.
			if (num3 == 1)
			{
				this.CloseInitPopup();
				return;
			}
			num2 *= num3 - 1;
		}
		else
		{
			num3 = ObjectManager.instance.playerData.PassiveSkillList[this._selectSkillIndex];
			num2 *= num3;
		}
		int num4 = 0;
		// The refunded points shown are the sum of cond_skill_point_for_learn over every row whose
		// level is at or below the current level.
		for (int i = 0; i < xML_Skill.level_info[0].level.Count; i++)
		{
			if (xML_Skill.level_info[0].level[i].level <= num3)
			{
				num4 += xML_Skill.level_info[0].level[i].cond_skill_point_for_learn;
			}
		}
		this.InitQuestionLabel.text = string.Concat(new object[]
		{
			"[Lv.",
			num3,
			" ",
			xML_Skill.name_string,
			"] 을 초기화 하시겠습니까?"
		});
		this.SpCountLabel.text = CommonUtil.ConvertValueStringFormat(num4, STRINGFORMATTYPE.NUMBERING);
		this.CostLabel.text = CommonUtil.ConvertValueStringFormat(num2, STRINGFORMATTYPE.NUMBERING);
	}

	public void CloseInitPopup()
	{
		this.InitPopupObj.SetActive(false);
	}

	/// <summary>
	/// Moves the shared tab effect from UIGameMenu's effect list onto the clicked tab and resets
	/// the local placement of its first two children.
	/// </summary>
	public void BtnEffectTab(GameObject obj)
	{
		GameObject gameObject = UIGameMenu.instance.uiEffectList.Find((GameObject s) => s.name == "UI_Tab_EFF");
		if (gameObject != null)
		{
			gameObject.transform.position = obj.transform.position;
			gameObject.transform.GetChild(0).transform.localPosition = new Vector3(0f, 31f, 0f);
			gameObject.transform.GetChild(0).transform.localScale = new Vector3(0.8f, 1f, 1f);
			gameObject.transform.GetChild(1).transform.localPosition = new Vector3(0f, 0f, 0f);
			gameObject.transform.GetChild(1).transform.localScale = new Vector3(1f, 1f, 1f);
			// Switching it off and back on makes it run its enable step again even when it was
			// already active.
			gameObject.SetActive(false);
			gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Reports to UIGame through SkillCheck(false) that this screen is being destroyed.
	/// </summary>
	private void OnDestroy()
	{
		UIGame.instance.SkillCheck(false);
	}
}
