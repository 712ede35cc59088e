/*
 * Drives one skill button in the battle UI by mapping a skill index to the player's active-skill
 * state and to the skill table record. It shows either the skill icon or a class-specific
 * empty-slot sprite, and each frame draws the remaining cooldown as a fill and a whole-second
 * count. Normal skills follow their own cooldown, while skills with a nonzero guardian_skill
 * follow the player's shared guardian cooldown. A click passes a chain of checks before the skill
 * fires through the player's animator or the guardian's AI, and a press-release pair broadcasts
 * the drag offset.
 */
using UnityEngine;
using LantaRex;

public class UISkillSlot : UICoolTimeSlot
{
	private int _SkillIndex;

	private PlayerData.ActiveSkillInfo _skillInfo;

	public bool isTransformBtn;

	private bool _isDrag;

	public ParticleSystem CoolTimeEffect;

	/// <summary>
	/// Copied from the table's guardian_skill: 0 selects the personal-cooldown path in Update, and
	/// 2 makes OnClickGuardian require a player target.
	/// </summary>
	private int guardianskillTargetType;

	public bool isUiskillSlot;

	public TweenScale twScale;

	public TweenAlpha twAlpha;

	private Vector2 dragStartPos = Vector2.zero;

	public PlayerData.ActiveSkillInfo skillInfo
	{
		get
		{
			// Resolves lazily: when the index was set before playerData or the active-skill entry
			// existed, reading skillInfo re-runs the m_SkillIndex setter to look it up again.
			if (this._skillInfo == null && this._SkillIndex != 0)
			{
				this.m_SkillIndex = this._SkillIndex;
			}
			return this._skillInfo;
		}
		set
		{
			this._skillInfo = value;
		}
	}

	public int m_SkillIndex
	{
		get
		{
			return this._SkillIndex;
		}
		set
		{
			this._SkillIndex = value;
			// Cleared first because the lookup is skipped when playerData is null; on a miss
			// TryGetValue also leaves it null, never the previous skill's state.
			this._skillInfo = null;
			if (ObjectManager.instance.playerData != null && ObjectManager.instance.playerData.ActiveSkillList.TryGetValue(this.m_SkillIndex, out this._skillInfo))
			{
			}
			XML_Skill_Table xML_Skill_Table = MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;
			XML_Skill skillData = xML_Skill_Table.skill.Find((XML_Skill s) => s.index == this._SkillIndex);
			// Index 0 or a table miss falls to the empty-slot branch, which reads charType only
			// when playerData is loaded.
			if (skillData != null && this._SkillIndex != 0)
			{
				if (skillData.guardian_skill != 0)
				{
					this.guardianskillTargetType = skillData.guardian_skill;
				}
				else
				{
					this.guardianskillTargetType = 0;
				}
				if (this.iconSpr != null)
				{
					this.iconSpr.atlas = _skillAtlas;
					this.iconSpr.enabled = true;
					this.iconSpr.spriteName = skillData.icon_name;
				}
				if (this.iconGageSpr != null)
				{
					this.iconGageSpr.enabled = true;
					this.iconGageSpr.spriteName = skillData.icon_name;
				}
			}
			else
			{
				// The icon switches to the button atlas; a byClass outside 0 to 4 keeps whatever
				// sprite name was set before, and the gauge overlay is hidden.
				if (this.iconSpr != null)
				{
					this.iconSpr.atlas = _buttonAtlas;
					if (ObjectManager.instance.playerData == null)
					{
					}
					else if (ObjectManager.instance.playerData.charType.byClass == 0)
					{
						this.iconSpr.spriteName = "empty_slot_exil";
					}
					else if (ObjectManager.instance.playerData.charType.byClass == 1)
					{
						this.iconSpr.spriteName = "empty_slot_lancer";
					}
					else if (ObjectManager.instance.playerData.charType.byClass == 2)
					{
						this.iconSpr.spriteName = "empty_slot_edge";
					}
					else if (ObjectManager.instance.playerData.charType.byClass == 3)
					{
						this.iconSpr.spriteName = "empty_slot_gunner";
					}
					else if (ObjectManager.instance.playerData.charType.byClass == 4)
					{
						this.iconSpr.spriteName = "empty_slot_mystic";
					}
				}
				if (this.iconGageSpr != null)
				{
					this.iconGageSpr.enabled = false;
				}
			}
		}
	}

	protected override void Init()
	{
		if (this.CoolTimeEffect != null)
		{
			// The effect is activated and immediately stopped so Update's active-state checks
			// start from a known, non-playing state.
			this.CoolTimeEffect.gameObject.SetActive(true);
			this.CoolTimeEffect.Stop();
		}
		base.Init();
	}

	private void OnDragStart()
	{
		this._isDrag = true;
		this.dragStartPos = UICamera.lastTouchPosition;
	}

	private void Update()
	{
		if (this.isUiskillSlot)
		{
			return;
		}
		// Rotation is reset every frame so the slot stays upright.
		base.transform.rotation = Quaternion.identity;
		if (this.guardianskillTargetType == 0)
		{
			if (this.m_SkillIndex != 0 && ObjectManager.instance.playerData != null && this.skillInfo != null)
			{
				float num = 0f;
				if (ObjectManager.instance.playerObject != null && ObjectManager.instance.playerObject.status != null && ObjectManager.instance.playerObject.status.skill_cooltime_dec > 0f)
				{
					// skill_cooltime_dec is read in ten-thousandths: 2000 removes 20%, so a
					// 10-second cooldown becomes 8.
					num = this.skillInfo.coolTime - this.skillInfo.coolTime * (ObjectManager.instance.playerObject.status.skill_cooltime_dec / 10000f);
				}
				else
				{
					num = this.skillInfo.coolTime;
				}
				if (this.skillInfo.time > 0f && num > 0f)
				{
					// time is the remaining cooldown: 6 of 8 seconds gives 0.75, so the fill is
					// drawn at 0.25 and the text shows "6" because the cast truncates.
					float fillAmount = this.skillInfo.time / num;
					this.SetFillAmount(1f - fillAmount);
					this.SetText(string.Format("{0:D}", (int)this.skillInfo.time));
					if (this.CoolTimeEffect != null && this.CoolTimeEffect.gameObject.activeSelf)
					{
						this.CoolTimeEffect.gameObject.SetActive(false);
					}
					return;
				}
				// The effect is hidden while cooling, so this block runs once per transition to
				// ready, replaying the effect and sound rather than doing so every frame.
				if (this.CoolTimeEffect != null && !this.CoolTimeEffect.gameObject.activeSelf)
				{
					this.CoolTimeEffect.gameObject.SetActive(true);
					this.CoolTimeEffect.Stop();
					this.CoolTimeEffect.Play();
					UIGameMenu.instance.PlayUISound("UI_Button_Ready_01");
				}
			}
		}
		else if (this.m_SkillIndex != 0 && ObjectManager.instance.playerData != null)
		{
			if (ObjectManager.instance.playerData.currGuardianGlobalCoolTime > 0f && StarGateManager.instance.gameData.maxGuardianGlobalCoolTime > 0f)
			{
				// Same fill and text as the personal path, but computed from the player's shared
				// guardian cooldown over the game-wide maximum.
				float fillAmount2 = ObjectManager.instance.playerData.currGuardianGlobalCoolTime / StarGateManager.instance.gameData.maxGuardianGlobalCoolTime;
				this.SetFillAmount(1f - fillAmount2);
				this.SetText(string.Format("{0:D}", (int)ObjectManager.instance.playerData.currGuardianGlobalCoolTime));
				if (this.CoolTimeEffect != null && this.CoolTimeEffect.gameObject.activeSelf)
				{
					this.CoolTimeEffect.gameObject.SetActive(false);
				}
				return;
			}
			if (this.CoolTimeEffect != null && !this.CoolTimeEffect.gameObject.activeSelf)
			{
				this.CoolTimeEffect.gameObject.SetActive(true);
				this.CoolTimeEffect.Stop();
				this.CoolTimeEffect.Play();
				UIGameMenu.instance.PlayUISound("UI_Button_Ready_01");
			}
		}
		// Reached when no cooldown is running or the slot has no usable skill; it clears the fill
		// and the count.
		this.SetFillAmount(0f);
		this.SetText(string.Empty);
	}

	public void OnDragEnd()
	{
		this._isDrag = false;
		this.dragStartPos = Vector2.zero;
	}

	public void OnPress(bool isPress)
	{
		if (isPress)
		{
			this._isDrag = true;
			this.dragStartPos = UICamera.lastTouchPosition;
		}
		else
		{
			this._isDrag = false;
			// On release, the offset from the press position to the last touch is broadcast as the
			// argument of "OnRevcSkillRotation", then the start position is cleared.
			CommonUtil.SendMSG("OnRevcSkillRotation", new object[]
			{
				UICamera.lastTouchPosition - this.dragStartPos
			});
			this.dragStartPos = Vector2.zero;
		}
	}

	public override void OnClickBtn()
	{
		// Nothing can be used until the skill info is available.
		if (this.skillInfo == null)
		{
			return;
		}
		// A skill counts as ready when either its remaining time or its cooldown is not positive.
		if (this.skillInfo.time > 0f && this.skillInfo.coolTime > 0f)
		{
			return;
		}
		// The remaining checks run in order and stop at the first failure: insufficient MP, safe
		// zone, then buff_state bits 1 and 8, each with its own chat message.
		if (this.skillInfo.mp_spend > ObjectManager.instance.playerObject.status.cur_mp)
		{
			MonoSingleton<ChatManager>.instance.WarnningSystemMsg(20080);
			return;
		}
		if (ObjectManager.instance.playerObject.animator != null && ObjectManager.instance.playerObject.animator.isSafeZone)
		{
			MonoSingleton<ChatManager>.instance.SendSystemMsg(20043);
			return;
		}
		if ((ObjectManager.instance.playerObject.buff_state & 1) > 0)
		{
			MonoSingleton<ChatManager>.instance.WarnningSystemMsg(20070);
			return;
		}
		if ((ObjectManager.instance.playerObject.buff_state & 8) > 0)
		{
			MonoSingleton<ChatManager>.instance.WarnningSystemMsg(20067);
			return;
		}
		if (this.m_SkillIndex != 0 && ObjectManager.instance.playerData != null)
		{
			ObjectManager.instance.playerData.objectData.animator.OnSkill(this.m_SkillIndex, 1f, 0);
		}
	}

	public void OnClickGuardian()
	{
		if (this.skillInfo == null)
		{
			return;
		}
		// Buff bit 1 lets the guardian button bypass the shared guardian cooldown.
		if ((ObjectManager.instance.playerData.objectData.buff_state & 1) == 0 && ObjectManager.instance.playerData.currGuardianGlobalCoolTime > 0f)
		{
			return;
		}
		// The transform button acts before the tutorial check, so it still works while a
		// TutorialManager exists; the other guardian actions do not.
		if (this.isTransformBtn)
		{
			ObjectManager.instance.playerData.objectData.animator.StartChangeGuardian();
			return;
		}
		if (TutorialManager.instance != null)
		{
			return;
		}
		if (this.m_SkillIndex != 0 && ObjectManager.instance.playerData != null)
		{
			if (ObjectManager.instance.playerData.guardianObject != null)
			{
				if (ObjectManager.instance.playerObject.animator != null && ObjectManager.instance.playerObject.animator.isSafeZone)
				{
					MonoSingleton<ChatManager>.instance.SendSystemMsg(20043);
					return;
				}
				// Target type 2 requires a selected non-monster with a nonzero nPID, and neither
				// the player nor that target may have GState bit 33554432 set.
				if (this.guardianskillTargetType == 2)
				{
					if (ObjectManager.instance.playerObject.animator.userSelectTargetData == null)
					{
						MonoSingleton<ChatManager>.instance.WarnningSystemMsg(20069);
						return;
					}
					if (ObjectManager.instance.playerObject.animator.userSelectTargetData.nPID != 0 && !ObjectManager.instance.playerObject.animator.userSelectTargetData.isMonster)
					{
						if ((ObjectManager.instance.playerObject.GState & 33554432L) > 0L)
						{
							MonoSingleton<ChatManager>.instance.WarnningSystemMsg(20065);
							return;
						}
						if ((ObjectManager.instance.playerObject.animator.userSelectTargetData.GState & 33554432L) > 0L)
						{
							MonoSingleton<ChatManager>.instance.WarnningSystemMsg(20066);
							return;
						}
					}
					else
					{
						MonoSingleton<ChatManager>.instance.WarnningSystemMsg(20069);
						return;
					}
				}
				ObjectManager.instance.playerData.guardianObject.GetComponent<GuardianAI>().OnSkill();
				return;
			}
			else if (ObjectManager.instance.playerObject.runningSpecial_effect != 0)
			{
				MiroZa.Network_Send.Instance.C2g_Etcp_Cancel_Buff(ObjectManager.instance.playerObject.runningSpecial_effect);
				return;
			}
		}
	}

	public void EquipTween()
	{
		// Equip scales in from double size to normal while fading from half to full alpha;
		// ResetToBeginning restarts both tweens from their from values.
		this.twScale.from = new Vector3(2f, 2f, 2f);
		this.twScale.to = new Vector3(1f, 1f, 1f);
		this.twAlpha.from = 0.5f;
		this.twAlpha.to = 1f;
		this.twScale.enabled = true;
		this.twAlpha.enabled = true;
		this.twScale.ResetToBeginning();
		this.twAlpha.ResetToBeginning();
	}

	public void ReleaseTween()
	{
		// Release scales outward from normal to double size, with the same half-to-full alpha
		// fade.
		this.twScale.from = new Vector3(1f, 1f, 1f);
		this.twScale.to = new Vector3(2f, 2f, 2f);
		this.twAlpha.from = 0.5f;
		this.twAlpha.to = 1f;
		this.twScale.enabled = true;
		this.twAlpha.enabled = true;
		this.twScale.ResetToBeginning();
		this.twAlpha.ResetToBeginning();
	}
}
