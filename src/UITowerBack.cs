/*
 * Places the tower backdrop on wake: each top piece goes to y = maxFloor × 150 − 100, which is
 * 1400 for 10 floors, and the bottom pieces step down by 60 each, starting at −60.
 */
using UnityEngine;

public class UITowerBack : MonoBehaviour
{
    public GameObject[] bottomList = null;
    public GameObject[] topList = null;

    public int maxFloor = 10;

    void Awake()
    {
        for (int i = 0; i < topList.Length; i++)
        {
            topList[i].transform.localPosition = new Vector3(0, maxFloor * 150 - 100f, 0);
        }

        for (int i = 0; i < bottomList.Length; i++)
        {
            bottomList[i].transform.localPosition = new Vector3(0, (i +1) * -60, 0);
        }
    }
}
