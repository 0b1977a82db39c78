/*
 * Drives every legacy Animation component found under this object as one group. Awake caches them
 * once, and the play, stop, pause and resume calls loop over that cached array with the same
 * count.
 */
using UnityEngine;

// Need this script on a Gameobject parent of prefab HUD with all animations
// Received list of events by game state to play/stop animations
// Example when Counter is needed to play only with boost inventory > 0 => need to be instantiated when playing
//  otherwise will display counter on screen even sprites are not visible/popups
//  but HUD will be intantiated by default => follow the boost inventory check to control it
public class Anims : MyMonoBehaviour {


    Animation[] _animations;
    int numAnimations;

    protected override void Awake() {
        base.Awake();
        // Only components present when Awake runs are collected, so Animation components added to
        // children later are never controlled.
        _animations = GetComponentsInChildren<Animation>();
        numAnimations = _animations.Length;
    }

	public void PlayAnimations() {
        for (int i = 0; i < numAnimations; i++) _animations[i].Play();
    }

    public void StopAnimations() {
        for (int i = 0; i < numAnimations; i++) _animations[i].Stop();
    }

    public void PauseAnimations()
    {
        for (int i = 0; i < numAnimations; i++) _animations[i].Pause();
    }

    public void ResumeAnimations()
    {
        for (int i = 0; i < numAnimations; i++) _animations[i].Resume();
    }
}
