/*
 * Bridges Unity code to an Android Java helper class for local notifications, screen brightness
 * and the device country. The helper class and the current activity are each created once on first
 * use and cached in static fields. The notification and brightness setters post their Java calls
 * onto the activity's UI thread. The brightness getter and the country lookup call the helper
 * directly on the calling thread.
 */
using System.Runtime.InteropServices;
using UnityEngine;


public class NativeUtil
{


    private static UnityEngine.AndroidJavaClass _androidnativeUtil = null;

    /// <summary>
    /// Built on first access and reused afterwards.
    /// </summary>
    private static AndroidJavaClass androidnativeUtil
    {
        get
        {
            if (_androidnativeUtil == null)
            {
                _androidnativeUtil = new AndroidJavaClass("com.privitia.privitialib.PriviTiaUtil");
            }

            return _androidnativeUtil;
        }
    }

    private static AndroidJavaObject _unityActivity = null;
    private static AndroidJavaClass _unityPlayer = null;

    /// <summary>
    /// The UnityPlayer class is resolved first, because currentActivity is read from its static
    /// field. The activity reference is cached and never refreshed.
    /// </summary>
    public static AndroidJavaObject UnityActivity
    {
        get
        {
            if (_unityPlayer == null)
            {
                _unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            }

            if (_unityActivity == null)
            {
                _unityActivity = _unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            }

            return _unityActivity;
        }
    }

    [DllImport("__Internal")]
    public static extern string getDeviceLanguage();

    /// <summary>
    /// The lambda captures the arguments and runs later on the UI thread. This method returns
    /// before the native notification is scheduled.
    /// </summary>
    public static void SetNoti(string title, string message, int alertTime, int alertIndex)
    {
        Debug.Log("call SetNoti : alertTime =" + alertTime + ", alertIndex =" + alertIndex);
        UnityActivity.Call ("runOnUiThread", new AndroidJavaRunnable (() => { androidnativeUtil.CallStatic ("SetNoti", title, message, alertTime, alertIndex); }));
    }

    public static void RemoveNoti(int alertIndex)
    {
        Debug.Log("call RemoveNoti : alertIndex =" + alertIndex);
        // The same alertIndex passed to SetNoti identifies which notification to cancel.
        UnityActivity.Call ("runOnUiThread", new AndroidJavaRunnable (() => { androidnativeUtil.CallStatic ("RemoveNoti", alertIndex); }));
    }

    public static void RemoveAllBadge()
    {
    }

    public static void SetBrightness(int value)
    {
        Debug.Log("call SetBrightness : brightness =" + value);
        UnityActivity.Call ("runOnUiThread", new AndroidJavaRunnable (() => { androidnativeUtil.CallStatic ("SetBrightness", value); }));
    }

    /// <summary>
    /// Calls the native getter directly and returns its result.
    /// </summary>
    public static int GetBrightness()
    {
        return androidnativeUtil.CallStatic<int>("GetBrightness");
    }

    public static LANGUAGE_TYPE GetDeviceCountry()
    {
        string country = string.Empty;

        country = androidnativeUtil.CallStatic<string>("GetCountry");


        // Only five codes are mapped. Any other code falls through to ENG, for example "FR", and
        // so does a null result, since a null string matches no case.
        switch (country)
        {
            case "KR": return LANGUAGE_TYPE.KOR;
            case "US": return LANGUAGE_TYPE.ENG;
            case "CN": return LANGUAGE_TYPE.CHN;
            case "JP": return LANGUAGE_TYPE.JPN;
            case "TW": return LANGUAGE_TYPE.TW;
        }

        return LANGUAGE_TYPE.ENG;
    }
}
