using UnityEngine;

public class UIDungeon_Level : MonoBehaviour {

    public UIToggle[] arrToggle;

	void OnEnable()
    {
        // Turns on the toggle indexed by the stored dungeon level.
        arrToggle[StarGateManager.instance.currentDundeonLevel].Set(true);
    }
}
