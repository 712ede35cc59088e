/*
 * Shows and edits the player's PvP options (counter attack, auto PK, target UI display, and
 * whether party or guild members may be attacked). OnEnable loads each option from
 * ObjectManager.instance.playerData into a bool field and into the matching tab visuals. The Click
 * handlers flip the bool and the tabs together. Counter attack, auto PK and target UI values go
 * back into playerData and are saved through StarGateManager. Party and guild choices are merged
 * into the PK mode bit flag by SetState and sent to the server.
 */
using UnityEngine;
public class UIPvpSetting : MonoBehaviour {
	public UITabBase[] counterAttackTabs;
	public UITabBase PartyMemberAttackToggle;
	public UITabBase GuildMemberAttackToggle;
	public UITabBase[] PkOnOffTabs;
	public UITabBase[] TargetOnOffTabs;

	bool isCounterAttack;
	bool isPartyMemberAttack;
	bool isGuildMemberAttack;
	bool isPKOn;
	bool isShowTargetUI;
	public TweenScale tween;
	void OnEnable()
	{
		// Registers this window as an open popup with the game menu each time it is enabled.
		UIGameMenu.instance.uiPopupObjList.Add(this.gameObject);

		tween.enabled = true;
		tween.ResetToBeginning();

		// Clears every tab before the one matching the stored value is lit; indexes all three
		// arrays by counterAttackTabs.Length, so the other two must be at least as long.
		for(int i = 0; i < counterAttackTabs.Length; i++)
		{
			counterAttackTabs[i].NonActive();
			PkOnOffTabs[i].NonActive();
			TargetOnOffTabs[i].NonActive();
		}

		if(ObjectManager.instance.playerData.CounterAttack == 1)
		{
			counterAttackTabs[0].Active();
			isCounterAttack = true;
		}else{
			counterAttackTabs[1].Active();
			isCounterAttack = false;
			// With counter attack off, any remembered counter target on the player's animator is
			// dropped.
			ObjectManager.instance.playerObject.animator.counterTargetData = null; 
		}

		if(ObjectManager.instance.playerData.isShowTargetUI == 1)
		{
			TargetOnOffTabs[0].Active();
			isShowTargetUI = true;
		}else{
			TargetOnOffTabs[1].Active();
			isShowTargetUI = false;
		}

		int Pk_mode_type_flag = ObjectManager.instance.playerData.Pk_mode_type_flag;
		// For the member toggles the visual is inverted: a set bit (attack allowed) shows
		// NonActive, a clear bit shows Active.
		if((Pk_mode_type_flag & (int)PK_MODE_TYPE.PMTF_GUILD) > 0)
		{
			GuildMemberAttackToggle.NonActive();
			isGuildMemberAttack = true;
		} else {
			GuildMemberAttackToggle.Active();
			isGuildMemberAttack = false;
		}
		if((Pk_mode_type_flag & (int)PK_MODE_TYPE.PMTF_PARTY) > 0)
		{
			PartyMemberAttackToggle.NonActive();
			isPartyMemberAttack = true;
		} else {
			PartyMemberAttackToggle.Active();
			isPartyMemberAttack = false;
		}

		if(ObjectManager.instance.playerData.AutoPkOption == 1){
			PkOnOffTabs[0].Active();
			isPKOn = true;
		}else{
			PkOnOffTabs[1].Active();
			isPKOn = false;
		}

	}

	public void ClickGuildMemberTab()
	{
		// While the chaos buff bit is set, the guild toggle cannot be changed.
		if((ObjectManager.instance.playerObject.buff_state & (int)VelveVio.BUFF_STATE.BSF_CHAOS) > 0)
		{
			return;
		}

		if(isGuildMemberAttack)
		{
			isGuildMemberAttack = false;
			GuildMemberAttackToggle.Active();
		} else {
			isGuildMemberAttack = true;
			GuildMemberAttackToggle.NonActive();
		}

		SetState();

	}

	public void ClickPartyMemberTab()
	{
		if((ObjectManager.instance.playerObject.buff_state & (int)VelveVio.BUFF_STATE.BSF_CHAOS) > 0)
		{
			return;
		}

		if(isPartyMemberAttack)
		{
			isPartyMemberAttack = false;
			PartyMemberAttackToggle.Active();
		} else {
			isPartyMemberAttack = true;
			PartyMemberAttackToggle.NonActive();
		}

		SetState();
	}

	/// <summary>
	/// Tab name "0" means on and any other name means off; clicking the tab already in that state
	/// does nothing, so the two tabs stay opposite after Toggle.
	/// </summary>
	public void ClickCounterAttackTab(string name)
	{
		bool b = false;
		if(name == "0")
		{
			b = true;
		} else {
			b = false;
		}

		if(isCounterAttack == b) return;


		foreach(UITabBase t in counterAttackTabs)
		{
			t.Toggle();
		}

		isCounterAttack = b;

		if(isCounterAttack)
		{
			ObjectManager.instance.playerData.CounterAttack = 1;
		}else{
			ObjectManager.instance.playerData.CounterAttack = 0;
		}
		StarGateManager.SaveCounterAttack();
	}

	public void ClickPkOnOffTab(string name)
	{
		bool b = false;
		if(name == "0")
		{
			b = true;
		} else {
			b = false;
		}

		if(isPKOn == b) return;


		foreach(UITabBase t in PkOnOffTabs)
		{
			t.Toggle();
		}

		isPKOn = b;

		if(isPKOn)
		{
			ObjectManager.instance.playerData.AutoPkOption = 1;
		}else{
			ObjectManager.instance.playerData.AutoPkOption = 0;
		}

		StarGateManager.SaveCounterAttack();
	}

	public void ClickTargetUIOnOffTab(string name)
	{
		bool b = false;
		if(name == "0")
		{
			b = true;
		} else {
			b = false;
		}

		if(isShowTargetUI == b) return;


		foreach(UITabBase t in TargetOnOffTabs)
		{
			t.Toggle();
		}

		isShowTargetUI = b;

		if(isShowTargetUI)
		{
			ObjectManager.instance.playerData.isShowTargetUI = 1;
		}else{
			ObjectManager.instance.playerData.isShowTargetUI = 0;
		}

		StarGateManager.SaveShowTargetUI();
	}	
	/// <summary>
	/// Starts from the current flag so bits other than party and guild are kept, then sets or
	/// clears just those two from the bool fields before sending.
	/// </summary>
	public void SetState()
	{
		int PK_STATE = ObjectManager.instance.playerData.Pk_mode_type_flag;

		if(isPartyMemberAttack)
		{
			PK_STATE |= (int)PK_MODE_TYPE.PMTF_PARTY;
		} else {
			PK_STATE &= ~(int)PK_MODE_TYPE.PMTF_PARTY;
		}

		if(isGuildMemberAttack)
		{
			PK_STATE |= (int)PK_MODE_TYPE.PMTF_GUILD;
		} else {
			PK_STATE &= ~(int)PK_MODE_TYPE.PMTF_GUILD;
		}

		MiroZa.Network_Send.Instance.C2G_PK_Mode_Type_flag(PK_STATE);
	}

	public void ClickInit()
	{
		// Returns early when auto PK, party, guild and counter attack are already off; the target
		// UI setting alone does not start a reset.
		if(!isPKOn && !isPartyMemberAttack && !isGuildMemberAttack && !isCounterAttack) return;

		// Counter attack is turned off through its click handler, which also writes and saves
		// playerData.CounterAttack.
		ClickCounterAttackTab("1");
		GuildMemberAttackToggle.Active();
		PartyMemberAttackToggle.Active();
		PkOnOffTabs[1].Active();
		PkOnOffTabs[0].NonActive();

		TargetOnOffTabs[1].Active();
		TargetOnOffTabs[0].NonActive();

		isPKOn = false;
		isPartyMemberAttack = false;
		isGuildMemberAttack = false;
		isShowTargetUI = false;
		ObjectManager.instance.playerData.AutoPkOption = 0;
		ObjectManager.instance.playerData.isShowTargetUI = 0;

		StarGateManager.SaveCounterAttack();
		StarGateManager.SaveShowTargetUI();
		SetState();
	}

	public void Close()
	{
		this.gameObject.SetActive(false);
	}
}
