/*
 * Plays a particle system on real elapsed time rather than game time, so it also runs in edit
 * mode. Each frame it adds the real-time delta, times the global and per-object speed, to an
 * accumulated time and calls Simulate with that total. It also applies the speed to its own and
 * child Animators, and destroys the object once the particles are no longer alive.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ParticlePlay : MonoBehaviour {

	public static float playTimeScale = 1.0f;//整体粒子播放速度

	/// <summary>
	/// Static, so setting it pauses every instance at once.
	/// </summary>
	public static bool isStop = false;

	public float speed = 1f;

	private float _playTime = 0;
	private float _preTime = 0;

	public Animator playerAnimator;
	private Animator[] aniChild;
	private Animator animator;

    // Use this for initialization
    void Awake () {

		_preTime = Time.realtimeSinceStartup;
		_playTime = 0;

		animator = GetComponent<Animator>();
		aniChild = GetComponentsInChildren<Animator>();

		if (animator != null)
		{
			animator.SetLayerWeight(0,0);
			animator.Play(0,0,0);
		}

		if (aniChild != null && aniChild.Length > 0)
		{
			for (int i = 0; i < aniChild.Length; i++)
			{
				aniChild[i].SetLayerWeight(0,0);
				aniChild[i].Play(0,0,0);
			}
		}
    }

	void Update () {

		ParticleSystem particle = GetComponent<ParticleSystem>();

		if(particle!=null && !isStop){
			//特效的播放速度 speed
			_playTime += (Time.realtimeSinceStartup - _preTime) * playTimeScale * speed;

			if (animator != null)
			{
				animator.speed = speed;
			}
			
			if (aniChild != null && aniChild.Length > 0)
			{
				for (int i = 0; i < aniChild.Length; i++)
				{
					aniChild[i].speed = speed;

					if (!Application.isPlaying)
					{
						// In edit mode, Animators do not advance by themselves, so each child is
						// stepped manually by the scaled real-time delta.
						float modeltime = (Time.realtimeSinceStartup - _preTime) * playTimeScale;
						aniChild[i].Update(modeltime);	
					}
				}
			}

			particle.Simulate(_playTime);
		
			_preTime = Time.realtimeSinceStartup;
			
			if(!particle.IsAlive())
			{
				DestroyImmediate(gameObject);
			}
		}
		else
		{
			// While paused, only the timestamp moves, so the paused time is not added to _playTime
			// on resume.
			_preTime = Time.realtimeSinceStartup;
		}
	}

	public void StopPaticle()
	{
		isStop = true;
	}

	public void PlayPaticle()
	{
		isStop = false;
	}
}
