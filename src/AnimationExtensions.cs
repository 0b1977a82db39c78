/*
 * Extension methods that act on every AnimationState of a legacy Animation at once. A Sample
 * helper poses the object at one clip time without leaving that clip playing.
 */
using UnityEngine;


public static class AnimationExtensions
{
    public static void Pause(this Animation animation)
    {
        foreach (AnimationState animationState in animation)
        {
            animationState.speed = 0.0f;
        }
    }

    public static void Resume(this Animation animation)
    {
        foreach (AnimationState animationState in animation)
        {
            // Resume writes a fixed speed of 1, so any custom per-state speed set before Pause is
            // lost.
            animationState.speed = 1.0f;
        }
    }

    public static void Reset(this Animation animation)
    {
        animation.Stop();
        foreach (AnimationState animationState in animation)
        {
            animationState.speed = 1.0f;
        }
    }

    public static void Sample(this Animation animation, string clipName, float time, float weight = 1)
    {
        AnimationState animationState = animation[clipName];
        animationState.enabled = true;
        animationState.weight = weight;
        animationState.time = time;
        animation.Sample();
        // Turning the state off again after Sample keeps the clip from advancing on later frames,
        // so only the sampled pose remains.
        animationState.enabled = false;
    }
}
