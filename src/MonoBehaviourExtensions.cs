/*
 * Runs an action after a scaled-time delay, on a coroutine owned by the given behaviour, so
 * stopping that behaviour's coroutines cancels it.
 */
using UnityEngine;
using System;
using System.Collections;


public static class MonoBehaviourExtensions
{
    public static void WaitForSecondsThenDoAction(this MonoBehaviour monoBehaviour, Action action, float seconds)
    {
        monoBehaviour.StartCoroutine(WaitForSecondsThenDoActionCR(action, seconds));
    }

    static IEnumerator WaitForSecondsThenDoActionCR(Action action, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }
}
