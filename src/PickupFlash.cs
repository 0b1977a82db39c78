/*
 * Plays a single animated flash object at a given position with a random spin and hides it again
 * when the animation ends.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class PickupFlash : MonoBehaviour
{
  private static PickupFlash _instance;

  private Animation _flashAnimation;
  private GameObject _flashRoot;

  public static PickupFlash instance
  {
    get { return _instance; }
  }

  private void Awake()
  {
    _instance = this;

    _flashAnimation = GetComponentInChildren<Animation>();
    // The animation's parent is the object that is shown and hidden, and it starts hidden.
    _flashRoot = _flashAnimation.transform.parent.gameObject;

    _flashRoot.SetActive(false);
  }

  public void Trigger(Vector3 p)
  {
    StartCoroutine(FlashCR(p));
  }

  /// <summary>
  /// Overlapping triggers share one flash object, so a new trigger moves it and plays again, and
  /// each coroutine hides it once playback stops.
  /// </summary>
  private IEnumerator FlashCR(Vector3 p)
  {
    _flashRoot.SetActive(true);
    // p is applied as a local position, relative to the flash root's parent.
    _flashRoot.transform.localPosition = p;
    _flashRoot.transform.localEulerAngles = new Vector3(0, 0, Random.value * 360f);

    _flashAnimation.Play();
    while (_flashAnimation.isPlaying)
    {
      yield return null;
    }

    _flashAnimation.Reset();
    _flashRoot.SetActive(false);

    yield break;
  }
}
