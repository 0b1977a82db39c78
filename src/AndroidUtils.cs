/*
 * Holds static build settings and flags read across the game, plus two device queries.
 */
using UnityEngine;
using System;
	
public static class AndroidUtils {
    public static bool isAmazonBuild = false;
    public static string bundleid = "com.example.tgrts";

    public static string licenseKey = "YOUR_LICENSE_KEY";

    public static string version = "3.0";

    public static bool fromLBorAchievements = false;
    public static bool fromBoot = true;
    
    public static bool fbInitForLowSpecKindle;

    public static SystemLanguage GetApplicationSystemLanguage()
    {
        // Asks Java for the default locale's language name written in US English, such as French,
        // then parses it as a SystemLanguage; names the enum lacks fall back to English.
        AndroidJavaClass localeObj = new AndroidJavaClass("java/util/Locale");
        AndroidJavaObject defLocale = localeObj.CallStatic<AndroidJavaObject>("getDefault");
        AndroidJavaObject USLocale = localeObj.GetStatic<AndroidJavaObject>("US");

        string systemLanguage = defLocale.Call<string>("getDisplayLanguage", USLocale);
        // The Java object references are disposed once the name is read.
        USLocale.Dispose(); defLocale.Dispose(); localeObj.Dispose();
        
        SystemLanguage result = SystemLanguage.English;
        try
        {
            result = (SystemLanguage)Enum.Parse(typeof (SystemLanguage), systemLanguage);    
        }
        catch
        {
            return SystemLanguage.English;
        }
        return result;
    }

    public static bool getLowSpecKindle() {
        string kindlemod = SystemInfo.deviceModel;
        // Matches the device model string against two fixed model substrings.
        if (kindlemod.Contains("KFTT")) return true;
        if (kindlemod.Contains("KFOT")) return true;
        return false;
    }
}
