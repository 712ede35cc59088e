/*
 * Declares a component whose only method takes a player id.
 */
using UnityEngine;

public class UIOtherPlayerInfo : MonoBehaviour
{

    public void SetPlayerInfo(int PID)
    {
    }



}
