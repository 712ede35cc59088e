/*
 * Stores a message string; nothing in this class reads it.
 */
using UnityEngine;
using UnityEngine.AI;

public class TriggerSendMSG : MonoBehaviour
{
   public string msg;
}
