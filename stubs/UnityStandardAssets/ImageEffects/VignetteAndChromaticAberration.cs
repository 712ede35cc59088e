// Stand-in for Unity's Standard Assets VignetteAndChromaticAberration image effect: keeps its intensity;
// nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class VignetteAndChromaticAberration : PostEffectsBase
	{
		public float intensity = 0.036f;
	}
}
