/*
 * Keeps a fixed set of collectible item objects, brings each one back after it has been hidden for
 * three seconds, and finds the position of an active item by its item number.
 */
using UnityEngine;
using VelveVio;
using LantaRex;
using MiroZa;

public class CollectItemManager : MonoSingleton<CollectItemManager>
{
    public GameObject[] arrItems;

    public float[] waitTime;

    public CollectItem[] arrItemInfo;

	public override void Init()
	{
    }

    //아이템 번호로 해당 아이템 찾기
    public Vector3 getItemPos(out int index, int itemNum)
    {
        index = -1;
        for(int i = 0; i < arrItems.Length; i++)
        {
            // arrItemInfo is filled in Start in the same order as arrItems, so i indexes both; the
            // first active match wins, and with no match index stays -1 and Vector3.zero is
            // returned.
            if (arrItems[i].activeSelf && arrItemInfo[i].itemNum == itemNum)
            {
                index = i;
                return arrItems[i].transform.position;
            }
        }
        return Vector3.zero;
    }

    // Use this for initialization
    void Start ()
    {
        waitTime = new float[arrItems.Length];
        arrItemInfo = new CollectItem[arrItems.Length];
        for(int i = 0; i < arrItems.Length; i++)
        {
            arrItemInfo[i] = arrItems[i].GetComponent<CollectItem>();
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
        for (int i = 0; i < arrItems.Length; i++)
        {
            if (!arrItems[i].activeSelf)
            {
                waitTime[i] += Time.deltaTime;

                // Hidden time builds up only while the item stays inactive and is reset while it
                // is shown, so an item reappears after more than 3 seconds hidden in a row.
                if (waitTime[i] > 3f)
                {
                    arrItems[i].SetActive(true);
                    waitTime[i] = 0f;
                }
            }
            else
            {
                waitTime[i] = 0;
            }
        }
	}
}
