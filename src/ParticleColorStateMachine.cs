/*
 * Recolours the stateChangeParticle of the animator's CharEvents for the length of an animator
 * state. Entry saves the current start colour range and applies startColorMin and startColorMax;
 * exit puts the saved pair back.
 */
using UnityEngine;

public class ParticleColorStateMachine : StateMachineBehaviour
{
    CharEvents events;
    public Color startColorMin = Color.white;
    public Color startColorMax = Color.white;
    Color orgColorMin = Color.white;
    Color orgColorMax = Color.white;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (events == null)
        {
            events = animator.GetComponent<CharEvents>();
        }
        ParticleSystem particle = events.stateChangeParticle;
        // MainModule is a struct, but assigning startColor through this copy still changes the
        // particle system.
        ParticleSystem.MainModule main = particle.main;
        // Only colorMin and colorMax are kept, so exit restores a two-colour range.
        orgColorMin = main.startColor.colorMin;
        orgColorMax = main.startColor.colorMax;
        main.startColor = new ParticleSystem.MinMaxGradient
        {
            colorMin = startColorMin,
            colorMax = startColorMax
        };
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        ParticleSystem particle = events.stateChangeParticle;
        ParticleSystem.MainModule main = particle.main;
        main.startColor = new ParticleSystem.MinMaxGradient
        {
            colorMin = orgColorMin,
            colorMax = orgColorMax
        };
    }
}
