/*
 * Clears the level-up panel's effect-animation flag when that panel's instance exists.
 */
using UnityEngine;

public class UIBlackSmithEffect : MonoBehaviour {

    public void EndLevelupAnim()
    {
        if (UIBlackSmith_Levelup.instance != null)
        {
            UIBlackSmith_Levelup.instance.isPlayEffectAnim = false;
        }
    }
}
