/*
 * Manages a spawned effect's lifetime and ends it by destroying it, returning it to an EffectPool,
 * or first fading its meshes out through a "_HideValue" material float. Update starts the ending
 * in two ways: when the effect's ParticleSystem is no longer alive (after an optional extra
 * delay), or once a fixed lifetime has passed. DestroyThis is the single exit point, and RunHide
 * finishes the fade path. Reset clears the timers and the fade value so a pooled instance can be
 * reused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
   /// <summary>
   /// When true the object is destroyed at the end; when false it is stopped and handed back to
   /// pool under path.
   /// </summary>
   public bool isDestroy = true;
   public EffectPool pool;
   /// <summary>
   /// Extra seconds to wait after the particle system stops being alive; 0 ends the effect on that
   /// same frame.
   /// </summary>
   public float destroyDelayTime;
   /// <summary>
   /// Seconds after Reset at which the effect is ended regardless of particles; 0 or less disables
   /// this timer.
   /// </summary>
   public float immediateDestroyTime;
   ParticleSystem _ps;
   public string path;
   public bool hideAnimation;

   float _time;
   float _lifeTime;

   /// <summary>
   /// Lets the immediateDestroyTime timer fire only once per Reset; DestroyThis also clears it.
   /// </summary>
   bool _isStart = true;
   /// <summary>
   /// Keeps a second RunHide from starting while the effect is already fading, since Update keeps
   /// calling DestroyThis every frame once the particles are dead.
   /// </summary>
   bool _isHiding;

   /// <summary>
   /// Unity also calls a method named Reset in the editor when the component is added or reset;
   /// here it also restores a pooled instance to its starting state.
   /// </summary>
   public void Reset()
   {
      _time = 0;
      _lifeTime = 0;
      _isStart = true;
      _isHiding = false;
      // Sets every mesh material back to fully shown, undoing the final value of 1 written by a
      // previous RunHide.
      if (hideAnimation)
      {
         var meshes = GetComponentsInChildren<MeshRenderer>();
         foreach (var mesh in meshes)
         {
            for (int i = 0; i < mesh.materials.Length; i+=1)
            {
               if (mesh.materials[i] != null)
               {
                  mesh.materials[i].SetFloat("_HideValue", 0);
               }
            }
         }
      }
   }
   // Start is called before the first frame update
   void Start()
   {
      // Read only here, so without a ParticleSystem only the immediateDestroyTime path can end the
      // effect.
      _ps = GetComponent<ParticleSystem>();
      if(_ps==null)
      {
         Debug.Log("찾음");
      }
      Reset();
   }

   // Update is called once per frame
   void Update()
   {
      _lifeTime += Time.deltaTime;
      if (_ps && !_ps.IsAlive())
      {
         // For example, with destroyDelayTime 0.5 the _time counter grows only while the particles
         // are dead, so the effect ends on the first frame after half a second of being dead.
         if (destroyDelayTime == 0)
         {
            DestroyThis();
         }
            
         else
         {
            _time += Time.deltaTime;
            if (_time > destroyDelayTime)
            {
               DestroyThis();
            }
               
         }
      }
      if (_isStart)
      {
         // For example, with immediateDestroyTime 2 this fires on the first frame where _lifeTime
         // exceeds 2 seconds.
         if (immediateDestroyTime > 0 && immediateDestroyTime < _lifeTime)
         {
            _isStart = false;
            DestroyThis();
         }
      }
   }

   public void DestroyThis()
   {
      _isStart = false;

      // The fade path takes priority over isDestroy; the final destroy or pool return then happens
      // at the end of RunHide.
      if (hideAnimation)
      {
         if (_isHiding)
         {
            return;
         }
         _isHiding = true;
         StartCoroutine("RunHide");
      }
      else if (isDestroy)
      {
         
         Destroy(this.gameObject);
      }
      else
      {
         if (_ps != null)
         {
            _ps.Stop();
         }
         if (pool != null)
         {
            pool.ReturnEffect(path, gameObject);
         }
      }
  
   }

   protected virtual IEnumerator RunHide()
   {
      // Waits one frame before the fade starts.
      yield return null;
      float showTime = 0f;
      var skinmeshes = this.GetComponentsInChildren<MeshRenderer>();
      float _hideValue = 0;
      while (showTime < 1f)
      {
         _hideValue = showTime;
         foreach (var mesh in skinmeshes)
         {
            for (int i = 0; i < mesh.materials.Length; i += 1)
            {
               if (mesh.materials[i] != null)
               {
                  mesh.materials[i].SetFloat("_HideValue", _hideValue);
               }
            }
         }
         // The value grows at twice the frame time, so the fade takes about half a second; at 60
         // fps that is roughly 0.033 per frame, or about 30 frames.
         showTime += Time.deltaTime * 2f;
         yield return null;
      }
      // The loop stops before writing exactly 1, so the fully hidden value is set explicitly here.
      foreach (var mesh in skinmeshes)
      {
         for (int i = 0; i < mesh.materials.Length; i += 1)
         {
            if (mesh.materials[i] != null)
            {
               mesh.materials[i].SetFloat("_HideValue", 1);
            }
         }
      }
      if (isDestroy)
      {
         Destroy(this.gameObject);
      }
      else
      {
            if (_ps != null)
            {
               _ps.Stop();
            }
            if (pool != null)
            {
               pool.ReturnEffect(path, gameObject);
            }
      }
   }

}
