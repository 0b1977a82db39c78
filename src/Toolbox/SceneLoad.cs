/*
 * Loads one scene at a time, additively and asynchronously, from a coroutine on a temporary
 * GameObject. When the load completes, onSceneLoaded receives the scene name. The operation field
 * is then cleared and the host destroyed. BeginAsyncLoad ignores requests while a load is in
 * progress. isLoading, progress and WaitForLoadToFinish all read the same field.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Toolbox
{
    public static class SceneLoad
    {
        class Proxy : MonoBehaviour { }
        static AsyncOperation _asyncOperation = null;

        public static event Action<string> onSceneLoaded;

        public static bool isLoading { get { return !(null == _asyncOperation); } }
        public static float progress { get { return (null == _asyncOperation) ? 0.0f : _asyncOperation.progress; } }

        static IEnumerator LoadCoroutine(string scene, GameObject go)
        {
            // The additive load adds the scene's objects without unloading the scenes already
            // open.
            _asyncOperation = Application.LoadLevelAdditiveAsync(scene);
            yield return _asyncOperation;
            // Handlers run before the field is cleared, so during the event isLoading is still
            // true and a BeginAsyncLoad call is ignored.
            if (null != onSceneLoaded)
                onSceneLoaded(scene);
            _asyncOperation = null;
            UnityEngine.Object.Destroy(go);
        }

        public static void BeginAsyncLoad(string scene)
        {
            if (null == _asyncOperation)
            {
                // perform loading via a proxy monobehaviour
                var go = new GameObject("[Toolbox.SceneLoad.Proxy]");
                var script = go.AddComponent<Proxy>();
                script.StartCoroutine(LoadCoroutine(scene, go));
            }
        }

        public static IEnumerator WaitForLoadToFinish()
        {
            while (null != _asyncOperation)
            {
                yield return null;
            }
        }
    }
}
