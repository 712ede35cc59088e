// Stand-in for Unity's Standard Assets MotionBlur image effect: a component switched on and off;
// nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class MotionBlur : MonoBehaviour
	{
	}
}
