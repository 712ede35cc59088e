/*
 * Drives the signature skill slot tied to the equipped weapon, with a rage gauge. OnEnable finds
 * the first weapon in activeItemList and passes it to OnRecvActiveWeaponChange. That method stores
 * the weapon's Skill_Index, which the _skillIndex setter also copies into
 * playerData.signature_index, sets the icon, and hides the whole slot when the weapon has no skill
 * or the skill table has no such row. Update colours the gauge by the rage fraction and plays the
 * particle effect once the gauge is full. OnClickSkill fires the skill only when a skill is set,
 * the player is outside a safe zone and rage is full.
 */
using UnityEngine;

public class UISignatureSlot : MonoBehaviour
{
    /// <summary>
    /// True only after a weapon skill was found in the skill table; OnClickSkill does nothing while
    /// it is false.
    /// </summary>
    bool _skillActive;
    private int skillIndex = 0;
    public UISprite skillIcon;
    public UISprite rageGage;
    public ParticleSystem EffectObj;

    /// <summary>
    /// Every assignment, including the reset to 0, is also written into playerData.signature_index.
    /// </summary>
    public int _skillIndex
    {
        get
        {
            return skillIndex;
        }
        set
        {
            skillIndex = value;

            if (ObjectManager.instance.playerData != null)
            {
                ObjectManager.instance.playerData.signature_index = skillIndex;
            }
        }
    }

    void Update()
    {
        if (!this.gameObject.activeSelf)
        {
            return;
        }

        if (ObjectManager.instance == null)
        {
            return;
        }

        if (ObjectManager.instance.playerData == null)
        {
            return;
        }

        // A rageMax of zero or less skips the division and shows an empty gauge.
        if (ObjectManager.instance.playerData.rageMax > 0)
        {
            rageGage.fillAmount = (float)ObjectManager.instance.playerData.rageCurrent / (float)ObjectManager.instance.playerData.rageMax;
            // Bands: below 0.5 is green, up to 0.8 amber, up to 1.0 red, and a full gauge keeps
            // its last colour and shows the effect; e.g. rage 45 of 60 gives 0.75, which is amber.
            if (rageGage.fillAmount < 0.5f)
            {
                rageGage.color = new Color(0, 1, 0);
                if (EffectObj.gameObject.activeSelf)
                    EffectObj.gameObject.SetActive(false);
            }
            else if (rageGage.fillAmount < 0.8f)
            {
                rageGage.color = new Color(1f, 0.79f, 0.04f);
                if (EffectObj.gameObject.activeSelf)
                    EffectObj.gameObject.SetActive(false);
            }
            else if (rageGage.fillAmount >= 0.8f && rageGage.fillAmount < 1.0f)
            {
                rageGage.color = new Color(1, 0, 0);
                if (EffectObj.gameObject.activeSelf)
                    EffectObj.gameObject.SetActive(false);
            }
            else if (rageGage.fillAmount >= 1.0f)
            {
                // The effect starts only when it was hidden, so it restarts once per filling
                // instead of every frame.
                if (EffectObj.gameObject.activeSelf == false)
                {
                    EffectObj.gameObject.SetActive(true);
                    // Stopping before playing restarts the particle system from its beginning.
                    EffectObj.Stop();
                    EffectObj.Play();
                }
            }
        }
        else
        {
            rageGage.fillAmount = 0;
            if (EffectObj.gameObject.activeSelf)
                EffectObj.gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {
        if (ObjectManager.instance != null && ObjectManager.instance.playerData != null)
        {
            for (int i = 0; i < ObjectManager.instance.playerData.activeItemList.Count; ++i)
            {
                if (ObjectManager.instance.playerData.activeItemList[i].maintype == VelveVio.INVEN_TAB_TYPE.WEAPON)
                {
                    // Only the first weapon in the list is used.
                    OnRecvActiveWeaponChange(ObjectManager.instance.playerData.activeItemList[i].itemUID);
                    break;
                }
            }
        }
    }

    public void OnRecvActiveWeaponChange(long itemUID)
    {
        ItemData itemData;

        _skillActive = false;
        // The reset runs before the null checks, so signature_index is cleared even when the
        // lookup then fails.
        _skillIndex = 0;

        if (ObjectManager.instance == null)
        {
            return;
        }

        if (ObjectManager.instance.playerData == null)
        {
            return;
        }

        if (ObjectManager.instance.playerData.itemList.TryGetValue(itemUID, out itemData))
        {
            _skillIndex = itemData.Skill_Index;
            if (itemData.Skill_Index != 0)
            {
                LantaRex.XML_Skill_Table xml_skill = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Skill_Table>() as LantaRex.XML_Skill_Table;
                var skill = xml_skill.skill.Find(s => s.index == itemData.Skill_Index);
                if (skill != null)
                {
                    // Deactivating this object in the branches below also stops Update until the
                    // slot is enabled again.
                    this.gameObject.SetActive(true);
                    skillIcon.spriteName = skill.icon_name;
                    _skillActive = true;
                }
                else
                {
                    this.gameObject.SetActive(false);
                    skillIcon.spriteName = "item_slot";
                }
            }
            else
            {
                this.gameObject.SetActive(false);
                skillIcon.spriteName = "item_slot";
            }
        }
        else
        {
            this.gameObject.SetActive(false);
            skillIcon.spriteName = "item_slot";
        }
    }

    public void OnClickSkill()
    {
        if (!_skillActive)
        {
            return;
        }

        if (ObjectManager.instance.playerObject.animator != null && ObjectManager.instance.playerObject.animator.isSafeZone)
        {
            MonoSingleton<ChatManager>.instance.SendSystemMsg(20043);
            return;
        }

        // Use needs rageCurrent to reach rageMax, so 99 of 100 returns without firing.
        if (ObjectManager.instance.playerData.rageMax > ObjectManager.instance.playerData.rageCurrent) //분노게이지 가득일때만 사용가능하게
        {
            return;
        }

        // The skill runs through the player's animator with the stored index and a fixed second
        // argument of 1.
        ObjectManager.instance.playerData.objectData.animator.OnSkill(_skillIndex, 1f);
    }
}
