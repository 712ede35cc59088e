/*
 * Plays the Animator states "show" and "hide" on the same object, and does nothing if no Animator
 * is present.
 */
using UnityEngine;

public class HideWeapon : MonoBehaviour
{
   public void Show()
   {
      Animator animator = GetComponent<Animator>();
      if(animator!=null)
      {
         animator.Play("show");
      }
   }

   public void Hide()
   {
      Animator animator = GetComponent<Animator>();
      if(animator!=null)
      {
         animator.Play("hide");
      }
   }
}
