/*
 * Coroutine building blocks. They cover waiting a time, a frame count, a condition or another
 * coroutine before running an action, and running a callback every frame with a normalized
 * progress value. Each is a plain IEnumerator that does nothing until a MonoBehaviour starts it.
 * The hidden persistent surrogate is a host that static code can use for this. The optional
 * deltaTime function replaces Time.deltaTime, for example to count unscaled time.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Toolbox
{
    public static class Coroutines
    {
        class Surrogate : MonoBehaviour { }
        static MonoBehaviour _surrogate;
        /// <summary>
        /// Creates a hidden host object on first use so static code can start coroutines; it is kept
        /// across level loads, as is the static code's use of it.
        /// </summary>
        static Coroutines()
        {
            var go = new GameObject("[Toolbox.Coroutines.Surrogate]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            _surrogate = go.AddComponent<Surrogate>();
        }

        /// <summary>
        /// Gives callers the hidden host so they can StartCoroutine on it without owning a
        /// MonoBehaviour.
        /// </summary>
        public static MonoBehaviour surrogate { get { return _surrogate; } }

        public static IEnumerator WaitForSeconds(float seconds, Func<float> deltaTime = null)
        {
            float time = seconds;
            // With seconds at or below zero the loop never runs, so the wait ends without yielding
            // a frame.
            while (time > 0.0f)
            {
                yield return null;
                time -= (deltaTime == null) ? Time.deltaTime : deltaTime();
            }
        }

        public static IEnumerator WaitForSecondsThenDoAction(float seconds, System.Action action, Func<float> deltaTime = null)
        {
            float time = seconds;
            // Time is checked before each yield, so a zero or negative wait runs the action in the
            // same frame the coroutine starts.
            while (time > 0.0f)
            {
                yield return null;
                time -= (deltaTime == null) ? Time.deltaTime : deltaTime();
            }
            action();
        }

        public static IEnumerator WaitForFramesThenDoAction(uint frames, System.Action action)
        {
            // With frames at zero the action runs at once. Otherwise it runs after exactly that
            // many yielded frames.
            while (frames > 0)
            {
                yield return null;
                frames--;
            }
            action();
        }

        public static IEnumerator WaitForConditionThenDoAction(Func<bool> func, System.Action action)
        {
            // The condition is tested before the first yield, so an already-true condition runs
            // the action without waiting a frame.
            while (false == func())
            {
                yield return null;
            }
            action();
        }

        public static IEnumerator WaitForCoroutineThenDoAction(MonoBehaviour surrogate, IEnumerator coroutine, System.Action action)
        {
            // A null host falls back to the hidden surrogate. The nested coroutine runs there
            // while this one waits for it to finish.
            if (null == surrogate)
                surrogate = _surrogate;
            yield return surrogate.StartCoroutine(coroutine);
            action();
        }

        public static IEnumerator RepeatActionForDuration(float duration, Action<float> repeatingAction, Func<float> deltaTime = null)
        {
            float time = 0.0f;
            // Always calls with 0 first, then with clamped progress each frame until elapsed time
            // reaches the duration. For duration 1 with 0.4 s frames, the calls get 0, 0.4, 0.8,
            // then 1, since 1.2 is clamped. For duration 0, only the 0 call happens.
            repeatingAction(0.0f);
            yield return null;
            while (time < duration)
            {
                time += (deltaTime == null) ? Time.deltaTime : deltaTime();
                float t = Mathf.Clamp01(time / duration);
                repeatingAction(t);
                yield return null;
            }
        }

        public static IEnumerator RepeatActionForDurationThenDoAction(float duration, Action<float> repeatingAction, Action finalAction, Func<float> deltaTime = null)
        {
            var coroutine = RepeatActionForDuration(duration, repeatingAction, deltaTime);
            // Steps the inner enumerator by hand and passes on each value it yields, so both
            // phases run as a single coroutine.
            while (coroutine.MoveNext())
                yield return coroutine.Current;
            finalAction();
        }

        public static IEnumerator UnloadUnusedAssets()
        {
            // Unloading runs asynchronously. Polling isDone once per frame ends this coroutine
            // when the returned operation completes.
            var op = Resources.UnloadUnusedAssets();
            while (!op.isDone)
            {
                yield return null;
            }
        }
    }
}
