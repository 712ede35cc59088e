// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects): the base of the
// post effects; nothing is drawn, the component only keeps its state.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class PostEffectsBase : MonoBehaviour
	{
	}
}
