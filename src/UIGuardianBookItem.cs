/*
 * Displays one guardian entry in the guardian book. SetGuardianData fills the icon, background,
 * grade, skill-type and ownership sprites from a GuardianData and sizes the BoxCollider to the
 * icon. ClickGuardianItem passes the item to the book manager's info page.
 */
using UnityEngine;

public class UIGuardianBookItem : MonoBehaviour
{
    public UISprite IconSpr;

    public UISprite BgSpr;
    public UISprite NonSpr;
    public UISprite equipIcon;
    public UISprite gradeIcon;

    public UISprite skillType;

    public VelveVio.GuardianData guardianData;

    private bool isEquipItem = false;

    /// <summary>
    /// isEquipItem selects the compact form: the background and equip marker are hidden, and the
    /// _ss icon is used instead of _s. The collider is sized after MakePixelPerfect so the click
    /// area matches the icon's native size.
    /// </summary>
    public void SetGuardianData(VelveVio.GuardianData data, bool isEquipItem = false)
    {
        this.isEquipItem = isEquipItem;
        guardianData = data;

        if (isEquipItem == false)
        {
            BgSpr.spriteName = CommonUtil.GetGuardianGradeBGName(data.grade);
            IconSpr.spriteName = guardianData.guardianicon + "_s";
            IconSpr.MakePixelPerfect();

            if (data.isSlotEquip)
            {
                equipIcon.gameObject.SetActive(true);
            }
            else
            {
                equipIcon.gameObject.SetActive(false);
            }
        }
        else
        {
            BgSpr.gameObject.SetActive(false);
            IconSpr.spriteName = guardianData.guardianicon + "_ss";
            IconSpr.MakePixelPerfect();

            if (equipIcon != null)
            {
                equipIcon.gameObject.SetActive(false);
            }
        }

        gameObject.GetComponent<BoxCollider>().size = new Vector3(IconSpr.width, IconSpr.height, 1);

        gradeIcon.spriteName = CommonUtil.GetItemGradeName(data.grade);

        // A skill_index of 0 always shows the passive icon. Otherwise ui_skillicon_type 0, 1 or 2
        // picks the icon, and any other value leaves the previous sprite in place.
        if (data.skill_index != 0)
        {
            switch (guardianData.ui_skillicon_type)
            {

                case 0:
                    skillType.spriteName = "guardian_passive_ss";
                    break;

                case 1:
                    skillType.spriteName = "guardian_transform_ss";
                    break;

                case 2:
                    skillType.spriteName = "guardian_signature_ss";
                    break;


            }

        }
        else
        {
            skillType.spriteName = "guardian_passive_ss";
        }

        // NonSpr marks guardians the player does not own.
        if (data.ishave == true)
        {
            NonSpr.gameObject.SetActive(false);
        }
        else
        {
            NonSpr.gameObject.SetActive(true);
        }
    }

    public void ClickGuardianItem()
    {
        UIGuardianBookManager.instance.guardianinfoPage.ClickEquipItem(this);
    }

    public void BtnEffectFunc_Orgin(GameObject obj)
    {
        UIGameMenu.instance.PlayUIEffect("UI_touch", obj);
    }
}
