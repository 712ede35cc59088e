/*
 * Moves a support group toward the player along NavMesh paths, one frame at a time, inside a
 * coroutine that runs while the component is enabled. Each frame it waits until a player object
 * exists. It pushes itself away from nearby NavMesh edges, pulls _agent's transform toward itself,
 * and steps itself toward the player, each step at up to 10 units per second along a computed
 * path. If endPos is set, it then faces the fixed direction from its start point toward endPos,
 * and copies the agent's position and that rotation onto pos. The static instance holds the last
 * instance that ran Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class SupportGroupAI : MonoBehaviour
{
    public Transform pos;
    public NavMeshAgent _agent = null;
    public Transform endPos = null;
    public static SupportGroupAI instance {
        get {
          return _instance; 
        }
        set 
        {
         _instance = value; 
        }
    }

    private static SupportGroupAI _instance = null;
    /// <summary>
    /// Created once and reused by both path calculations in a frame: the agent's path is computed
    /// and used first, then overwritten by the path toward the player.
    /// </summary>
    NavMeshPath path = null;
    NavMeshHit hit;
   /// <summary>
   /// Minimum distance kept from the nearest NavMesh edge.
   /// </summary>
   public float size = 7f;
    /// <summary>
    /// Recorded on each enable and used as the start of the fixed facing direction toward endPos.
    /// </summary>
    Vector3 _startPos = Vector3.zero;
    public float distance = 3f;

    private void Awake()
   {
      _instance = this;
   }

   void OnEnable()
   {
      _startPos = transform.position;
      // Started and stopped by name, so disabling the component ends the loop and enabling it
      // starts a new one.
      StartCoroutine("Running");
   }

   void OnDisable()
   {
      StopCoroutine("Running");
   }

    IEnumerator Running()
    {
        while (true)
        {
            if (ObjectManager.instance == null)
            {
                yield return null;
                continue;
            }
            if (ObjectManager.instance.playerObject == null)
            {
                yield return null;
                continue;
            }
         
            if (ObjectManager.instance.playerObject.gameObject == null)
            {
                yield return null;
                continue;
            }
            Vector3 targetPos = ObjectManager.instance.playerObject.gameObject.transform.position;

            if (NavMesh.FindClosestEdge(transform.position, out hit, NavMesh.AllAreas))
            {
                float dist = Vector3.Distance(transform.position, hit.position);
                // When closer than size to an edge, the group is moved size + 0.1 along the edge
                // normal, for example 7.1 units with the default size of 7.
                if (dist < size)
                {
                    transform.position = hit.position + hit.normal * (size + 0.1f);
                }
            }

            if (_agent != null)
            {
            // The agent follows only when more than 1 unit away.
            if (Vector3.Distance(_agent.transform.position, transform.position)>1f)
               {
                  if (path == null)
                  {
                     path = new NavMeshPath();
                  }
                  if (NavMesh.CalculatePath(_agent.transform.position, transform.position, NavMesh.AllAreas, path))
                  {
                           if (path.corners.Length > 1)
                           {
                              Vector3 pos = path.corners[0];
                              // Walks the path corners, spending the step distance segment by
                              // segment. For example, with a step of 0.16 and a first segment of
                              // 0.1, Lerp's t is 1.6, clamped to 1, leaving 0.06; on a next
                              // segment of 2 it lands 0.06 along it. If the whole path is shorter
                              // than the step, the point ends at the last corner.
                              float remain = (10f*Time.deltaTime);
                              float length = 0;
                              Vector3 dir = (path.corners[1] - path.corners[0]).normalized;
                              for (int i = 0; i < path.corners.Length-1; i++)
                              {
                                 length = (path.corners[i + 1] - path.corners[i]).magnitude;
                                 pos = Vector3.Lerp(path.corners[i], path.corners[i + 1], remain / length);
                                 dir = (path.corners[i + 1] - path.corners[i]).normalized;
                                 if (length > remain)
                                 {
                                    break;
                                 }
                                 else
                                 {
                                    remain -= length;
                                 }
                              }

                              _agent.transform.position = pos;
                           }      
                  }
               }
            }

            // The group stops moving toward the player once within 3 units.
            if (Vector3.Distance(targetPos,transform.position) > 3f)
            {
                if (path == null)
                {
                    path = new NavMeshPath();
                }
                if (NavMesh.CalculatePath(transform.position, targetPos, NavMesh.AllAreas, path))
                {
                    if (path.corners.Length > 1)
                    {
                        Vector3 pos = path.corners[0];
                        float remain = (10f * Time.deltaTime);
                        float length = 0;
                        Vector3 dir = (path.corners[1] - path.corners[0]).normalized;
                        for (int i = 0; i < path.corners.Length - 1; i++)
                        {
                            length = (path.corners[i + 1] - path.corners[i]).magnitude;
                            pos = Vector3.Lerp(path.corners[i], path.corners[i + 1], remain / length);
                            dir = (path.corners[i + 1] - path.corners[i]).normalized;
                            if (length > remain)
                            {
                                break;
                            }
                            else
                            {
                                remain -= length;
                            }
                        }

                        transform.position = pos;

                        dir = new Vector3(dir.x, 0, dir.z);

                        // Turns at most 5 degrees per frame, only around the vertical axis,
                        // because the y part of the direction is removed.
                        transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir.normalized), 5f);
                    }
                }
            }
            // When endPos is set, this fixed facing replaces the rotation set above in every
            // frame.
            if(endPos!=null)
            {
                Vector3 dir = (endPos.position - _startPos).normalized;
                dir = new Vector3(dir.x, 0, dir.z);
                transform.rotation =  Quaternion.LookRotation(dir.normalized);
                if (pos != null)
                {
                    if (_agent != null)
                    {
                        pos.position = _agent.transform.position;
                        pos.rotation = transform.rotation;
                    }
                }
            }
            yield return null;
        }
    }
}
