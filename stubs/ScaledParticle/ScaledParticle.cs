// Stand-in for the ScaledParticle helper of a particle-effect pack (it rescales the effect's particle
// systems): keeps the scale that the effect was resized to.
using UnityEngine;

public class ScaledParticle : MonoBehaviour
{
	public float scale = 1f;

	public void Resize(float newScale)
	{
		scale = newScale;
	}
}
