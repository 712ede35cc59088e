/*
 * Teleports the local player to mapID when they stand inside this portal's range and their
 * animator allows teleporting. Update spawns a teleport effect at the player on each entry into
 * range (InBound) and sends at most one teleport request per entry (InPlayer); leaving the range
 * clears both flags. Start seeds the flags from the starting distance, so a player who begins
 * inside the range triggers nothing until they leave and come back.
 */
using UnityEngine;
using System.Collections;
using MiroZa;

public class PortalObject : MonoBehaviour
{
    /// <summary>
    /// 이동할 맵 ID.
    /// </summary>
    public int mapID = 0;

    /// <summary>
    /// テレポートエフェクト.
    /// </summary>
    GameObject teleportEff;

    /// <summary>
    /// 포탈範囲.
    /// </summary>
    public float range = 1.0f;

    /// <summary>
    /// 범위内に.
    /// </summary>
    bool InPlayer = true;          // テレポート済みか.
    bool InBound = true;           // 範囲内か.

    void Start()
    {
        if( ObjectManager.instance != null
         && ObjectManager.instance.playerData != null
         && ObjectManager.instance.playerData.objectData != null
         && ObjectManager.instance.playerData.objectData.gameObject != null )
        {
            if( Vector3.Distance( transform.position, ObjectManager.instance.playerData.objectData.gameObject.transform.position ) < range )
            {
                InPlayer = true;
                InBound = true;
            }
            else
            {
                InPlayer = false;
                InBound = false;
            }
        }
    }

    void Update()
    {
        if( ObjectManager.instance != null
         && ObjectManager.instance.playerData != null
         && ObjectManager.instance.playerData.objectData != null
         && ObjectManager.instance.playerData.objectData.gameObject != null )
        {
            if( CommonUtil.Distance2D( transform.position, ObjectManager.instance.playerData.objectData.gameObject.transform.position ) < range )
            {
                // 範囲入る時エフェクト.
                if( !InBound )
                {
                    InBound = true;

                    teleportEff = (GameObject)MonoSingleton<ResourceManager>.instance.LoadEffect("Assets/Design/Fx/Prefabs/Opening_Eff/Teleport_Eff_cast2.prefab");
                    if (teleportEff != null)
                    {
                        // The loaded prefab only serves as a template; teleportEff is overwritten
                        // with the spawned copy, which then gets an AutoDestroy component.
                        teleportEff = (GameObject)Instantiate(teleportEff, ObjectManager.instance.playerData.objectData.gameObject.transform.position, Quaternion.identity);
                        teleportEff.AddComponent<AutoDestroy>();
                        teleportEff.transform.position = ObjectManager.instance.playerData.objectData.gameObject.transform.position;
                    }
                }

                // テレポート可能 かつ まだテレポートしていないなら.
                if( ObjectManager.instance.playerData.objectData.animator.IsPossibleTeleport && !InPlayer )
                {
                    // 一時停止.
                    ObjectManager.instance.playerData.objectData.animator.networkObjectPC.isPause = true;
                    // Started by name, so RunTeleport must keep that exact name; InPlayer is set
                    // immediately so later frames spent in range do not send a second request.
                    StartCoroutine("RunTeleport");
                    InPlayer = true;
                }
            }
            else
            {
                InPlayer = false;
                InBound = false;
            }
        }
    }

    /// <summary>
    /// Finishes in the frame it starts: stops pad input on the player object, drops the effect
    /// reference and sends the teleport request for mapID.
    /// </summary>
    IEnumerator RunTeleport()
    {
        // パッド入力終了.
        ObjectManager.instance.playerObject.animator.isUsePad = false;
        
        // 初期化.
        teleportEff = null;
        
        // テレポート.
        Network_Send.Instance.C2G_Teleport( mapID );


        yield break;
    }

}
