/*
 * A component with no members; it can only be found and tagged by its type.
 */
using UnityEngine;
using UnityEngine.AI;

public class TargetController : MonoBehaviour
{
}
