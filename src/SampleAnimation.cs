/*
 * Poses the object at any time of its default clip without playing it. Sample enables the clip's
 * state with the given weight and time, samples once, then disables the state again.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class SampleAnimation : MonoBehaviour
{
	// Allows *scrubbing* of animations
	// OnGUI => sampleAnim.Sample(Time.time); [time will not loop, it will stop the anim at its end]

	private Animation _animation;
	private AnimationState _animationState;

	private void Awake()
	{
		_animation = GetComponent<Animation>();
		AnimationClip clip = _animation.clip;
		// Requires the Animation to have a default clip when Awake runs.
		_animationState = _animation[clip.name];
	}
	
	public void Sample(float time, float weight = 1)
	{
		_animationState.enabled = true;
		_animationState.weight = weight;
		_animationState.time = time;
		_animation.Sample();
		_animationState.enabled = false;
	}
}
