/*
 * Shows one guardian slot of a collection: the grade background, the small icon, and an overlay
 * that is visible only when the player does not own that guardian.
 */
using UnityEngine;

public class UIGuardianCollectionIcon : MonoBehaviour
{
    public int index;
    public UISprite IconSpr;
    public UISprite BgSpr;
    public UISprite NonSpr;

    public void SetGuardianData(VelveVio.GuardianData data)
    {
        index = data.index;
        BgSpr.spriteName = CommonUtil.GetGuardianGradeBGName(data.grade);
        // The small icon sprite name is the guardian's icon name with "_s" appended.
        IconSpr.spriteName = data.guardianicon+"_s";
        VelveVio.GuardianData getdata;
        if (ObjectManager.instance.playerData.GuardianList.TryGetValue(index, out getdata))
        {
            NonSpr.gameObject.SetActive(false);
        }
        else
        {
            NonSpr.gameObject.SetActive(true);
        }
    }
}
