/*
 * Restarts the object's particle system half a second after each time it is enabled.
 */
using UnityEngine;

public class UIMainBtnEffect : MonoBehaviour
{
	private ParticleSystem particle1;

	void OnEnable()
	{
		particle1 = GetComponent<ParticleSystem>();
		Invoke("Restart", 0.5f);
	}

	public void Restart()
	{
		particle1.Stop();
		particle1.Play();
	}
}
