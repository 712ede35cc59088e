// Stand-in for Unity's HeadLookController example script (a head that turns toward a target): a
// component switched on and off; there is no skeleton to turn.
using UnityEngine;

public class HeadLookController : MonoBehaviour
{
}
