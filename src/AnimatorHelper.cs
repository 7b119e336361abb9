/*
 * Adds an Animator extension that crossfades to a state on layer 0, starting it from time 0.
 */
using UnityEngine;

public static class AnimatorHelper
{
    public static void ActivateDefaultTransition(this Animator animator, string stateName, float transitionDuration = 0f)
    {
        animator.CrossFadeInFixedTime(stateName, transitionDuration, 0, 0f);
    }
}
