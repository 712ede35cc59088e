/*
 * Builds a scrolling column of tower floors and links it to the challenge panel. Awake clones the
 * single UITowerItem child until there are maxFloor rows, numbered from the top floor down. The
 * first time centering finishes, the list jumps to the player's progress floor. After that, each
 * finished centering sends the centered row's floor to OnRecvChallengeFloor, and OnRecvResetFloor
 * sets the first flag again to repeat the jump.
 */
using UnityEngine;
using System;

public class UITowerList : MonoBehaviour 
{
    public UIChallengeTown.E_TOWER_TYPE eTowerType = UIChallengeTown.E_TOWER_TYPE.E_INFINITY;

    GameObject center = null;
    GameObject towerItem = null;
    GameObject floor = null;

    UITowerItem[] arrFloor = null;

    public int maxFloor = 50;

    /// <summary>
    /// True until the next finished centering has jumped to the progress floor.
    /// </summary>
    bool first = true;

    void Awake()
    {
        // The inspector value is overridden, so the list always has 50 rows.
        maxFloor = 50;
        GetComponent<UICenterOnChild>().onCenter = OnCenterCallback;
        GetComponent<UICenterOnChild>().onFinished = OnFinished;

        towerItem = GetComponentInChildren<UITowerItem>().gameObject;

        arrFloor = new UITowerItem[maxFloor];
        arrFloor[0] = towerItem.GetComponent<UITowerItem>();
        // The existing child becomes the top floor and the clones count down, so row 1 is floor 49
        // and row 49 is floor 1.
        arrFloor[0].floor = maxFloor;

        floor = null;
        for (int i = 1; i < maxFloor; i++)
        {
            floor = GameObject.Instantiate(towerItem) as GameObject;
            arrFloor[i] = floor.GetComponent<UITowerItem>();
            arrFloor[i].floor = maxFloor - i;

            floor.transform.parent = towerItem.transform.parent;

            floor.transform.localPosition = Vector3.zero;
            floor.transform.localScale = Vector3.one;
            floor.transform.localRotation = Quaternion.identity;
        }

        GetComponent<UICenterOnChild>().Recenter();
        GetComponent<UIGrid>().Reposition();
    }

    void OnCenterCallback(GameObject centeredObject)
    {
        center = centeredObject;
    }

    public void OnRecvResetFloor()
    {
        first = true;
        OnFinished();
    }

    void OnFinished()
    {
        if (first == true)
        {
            float springStrength = 1000;
            int serverFloor = 0;
            if (eTowerType == UIChallengeTown.E_TOWER_TYPE.E_INFINITY)
                serverFloor = ObjectManager.instance.playerObject.status.infinity_tower_floor;
            else if (eTowerType == UIChallengeTown.E_TOWER_TYPE.E_FREEFIGHT)
                serverFloor = ObjectManager.instance.playerObject.status.infinity_honor_floor;

            for (int i = 0; i < arrFloor.Length; i++)
            {
                if (arrFloor[i].floor == serverFloor)
                {
                    // The spring is stiffened for this jump and set to 10 right after the call.
                    GetComponent<UICenterOnChild>().springStrength = springStrength;
                    GetComponent<UICenterOnChild>().CenterOn(arrFloor[i].transform);
                    GetComponent<UICenterOnChild>().springStrength = 10;

                    break;
                }
            }

            first = false;
        }
        else
        {
            if (center != null)
            {
                // Each row whose object is the centered one sends its floor number to the
                // challenge panel.
                for (int i = 0; i < arrFloor.Length; i++)
                {
                    if (arrFloor[i].gameObject == center)
                    {
                        CommonUtil.SendMSG("OnRecvChallengeFloor", new System.Object[] { arrFloor[i].floor });
                    }
                }
            }
        }
    }
}
