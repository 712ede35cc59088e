/*
 * Shakes a set of Cinemachine virtual cameras for a fixed time. RunShake starts a coroutine that
 * sets the amplitude and frequency gains on each camera's CinemachineBasicMultiChannelPerlin noise
 * component, waits shakeTime seconds, and then sets both gains to 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CinemaShake : MonoBehaviour
{
    public Cinemachine.CinemachineVirtualCamera[] arrVCam;

   public float shakeTime = 1f;
   public float AmplitudeGain = 1f;
   public float FrequencyGain = 1f;

   public void RunShake()
   {
      StartCoroutine("RunningShake");
   }

   IEnumerator RunningShake()
   {
      for(int i=0; i<arrVCam.Length; i++)
      {
         Cinemachine.CinemachineBasicMultiChannelPerlin perlin = arrVCam[i].GetCinemachineComponent<Cinemachine.CinemachineBasicMultiChannelPerlin>();
         // Cameras without a Perlin noise component are skipped.
         if(perlin!=null)
         {
            perlin.m_AmplitudeGain = AmplitudeGain;
            perlin.m_FrequencyGain = FrequencyGain;
         }
      }

      yield return new WaitForSeconds(shakeTime);

      for(int i=0; i<arrVCam.Length; i++)
      {
         Cinemachine.CinemachineBasicMultiChannelPerlin perlin = arrVCam[i].GetCinemachineComponent<Cinemachine.CinemachineBasicMultiChannelPerlin>();
         if(perlin!=null)
         {
            // Ending sets the gains to 0 instead of restoring earlier values.
            perlin.m_AmplitudeGain = 0;
            perlin.m_FrequencyGain = 0;
         }
      }
   }
}
