/*
 * Runs one WWW download at a time. A coroutine on a temporary GameObject polls until the request
 * finishes or times out, calls the optional callback, then destroys its host. The static _www
 * field both holds the request and marks the downloader busy. BeginDownload ignores calls while it
 * is set, and isDownloading, progress and WaitForDownloadToFinish all read it.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Toolbox
{
    public static class Download
    {
        class Proxy : MonoBehaviour { }
        static WWW _www;

        /// <summary>
        /// ObsoleteAttribute with error set to true makes any reference to this field a compile
        /// error.
        /// </summary>
        [Obsolete("Do not use. Please see Robin.", true)]
        public static Action<bool, WWW, object> onDownloadFinished = null;

        public static bool isDownloading { get { return !(null == _www); } }
        public static float progress { get { return (null == _www) ? 0.0f : _www.progress; } }

        static IEnumerator DownloadCoroutine(string url, float timeOut, object context, Action<bool, WWW, object> action, GameObject go)
        {
            _www = new WWW(url);
            var startTime = Time.realtimeSinceStartup;
            while (!_www.isDone)
            {
                // A timeout of zero or less means no limit. Real time is used, so changes to
                // Time.timeScale do not affect it.
                if (timeOut > 0.0f)
                {
                    var duration = Time.realtimeSinceStartup - startTime;
                    if (duration > timeOut)
                    {
                        _www.Dispose();
                        _www = null;
                        break;
                    }
                }
                yield return null;
            }
            if (null != _www)
            {
                // Success means the request finished with a null error string.
                bool success = (null == _www.error);
                if (null != action)
                    action(success, _www, context);
                // The field is cleared only after the callback returns. A BeginDownload called
                // from inside the callback is therefore ignored.
                _www = null;
            }
            else
            {
                if (null != action)
                    action(false, null, context);
            }
            // The host GameObject is destroyed on every path: completion, error and timeout.
            UnityEngine.Object.Destroy(go);
        }

        public static void BeginDownload(string url, float timeOut, object context = null, Action<bool, WWW, object> action = null)
        {
            if (null == _www)
            {
                // perform downloading via a proxy monobehaviour
                var go = new GameObject("[Toolbox.Download.Proxy]");
                var script = go.AddComponent<Proxy>();
                script.StartCoroutine(DownloadCoroutine(url, timeOut, context, action, go));
            }
        }

        public static IEnumerator WaitForDownloadToFinish()
        {
            while (null != _www)
            {
                yield return null;
            }
        }
    }
}
