using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Supersonic
{
    public class Vungle : MonoBehaviour
    {
        private static Vungle _instance;
        public static Vungle instance
        {
            get
            {
                return _instance;
            }
        }
        void Awake ()
        {
            _instance = this;
        }

        void OnDestroy()
        {
            _instance = null;
            VGLSystem.onAdOpened -= OnVungleAdOpened;
            VGLSystem.onAdPlayed -= OnVungleAdPlayed;
            VGLSystem.onAdClosed -= OnVungleAdClosed;
        }

        IEnumerator Start ()
        {
            yield return StartCoroutine(VungleInit());
        }

        IEnumerator VungleInit()
        {
            while(VGLManager.system == null)
            {
                yield return null;
            }
            // Initialize Vungle with userId, initial gender (optional) and initial age (optional).
            string userId = string.Empty;

    #if UNITY_IOS
            userId = UnityEngine.iOS.Device.advertisingIdentifier;
    #elif UNITY_ANDROID
            userId = UnityEngine.SystemInfo.deviceUniqueIdentifier;
    #else
            // user id can be anything that is relevant to company
            // for example: email / userName / userId ...
            userId = "unityDemoUserId";
    #endif
            VGL.Gender gender = VGL.Gender.Unknown;
            int? age = null;
            VGLManager.system.Init(userId, gender, age);

            // Global delegates
            VGLSystem.onAdOpened += OnVungleAdOpened;
            VGLSystem.onAdPlayed += OnVungleAdPlayed;
            VGLSystem.onAdClosed += OnVungleAdClosed;
        }

        void OnVungleAdOpened()
        {
            
        }
 
        void OnVungleAdPlayed(int percentagePlayed)
        {
           
        }

        void OnVungleAdClosed()
        {
         
        }
    }
}
