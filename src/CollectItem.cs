/*
 * Component that tags a game object with an integer item number.
 */
using UnityEngine;

public class CollectItem : MonoBehaviour {

    public int itemNum;
}
