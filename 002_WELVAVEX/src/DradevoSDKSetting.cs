/*
 * Loads SDK settings from a text asset in Resources and exposes them through read-only static
 * properties. Load fetches the asset and hands its text to ParseSettings, which fills the static
 * fields. Until Load succeeds, each accessor returns its field's default value (null, zero or the
 * enum's default). Failures are logged with Debug.LogError rather than thrown, except for a game
 * code that is not a number.
 */
using UnityEngine;
using System;

public static class DradevoSDKSetting
{
    #region SDK errors
    const string errorMsgFailedToLoad = "Failed to load Welmeza settings - you must configure SDK in the Unity Editor by using the Welmeza menu before deploying builds!";
    const string errorMsgCorrupt = "Local settings file is corrupt - you must configure SDK in the Unity Editor by using the Welmeza menu before deploying builds!";
    #endregion

    // setting variables
    static string clientSecretKey;
    static int gameCode;
    static LogLevel logLevel;
    static Market market;


    static string facebookAppId;
    static string googleClientId;
    static string naverClientId;
    static string naverSecretKey;
    static string naverClientName;
    static string naverCallbackURL;
    static string gcmId;

    /// <summary>
    /// Name passed to Resources.Load, given without a file extension.
    /// </summary>
    const string persistentFilename = "JoyLocalSettings";

    #region Accessors

    public static string ClientSecretKey {
        get { return clientSecretKey; }
    }

    public static int GameCode {
        get { return gameCode; }
    }

    public static Market AppMarket {
        get { return market; }
    }

    public static LogLevel LogLevel {
        get { return logLevel; }
    }

    public static string FacebookAppId {
        get { return facebookAppId; }
    }

    public static string GooglePlusClientId {
        get { return googleClientId; }
    }

    public static string NaverClientId {
        get { return naverClientId; }
    }

    public static string NaverSecretKey {
        get { return naverSecretKey; }
    }

    public static string NaverClientName {
        get { return naverClientName; }
    }

    public static string NaverCallbackURL {
        get { return naverCallbackURL; }
    }

    public static string GcmId {
        get { return gcmId; }
    }
    #endregion    


    /// <summary>
    /// Call before reading any accessor; a missing asset logs the load error and leaves every field
    /// unchanged.
    /// </summary>
    public static void Load()
    {
        var jsonAsset = Resources.Load(persistentFilename) as TextAsset;

        if (jsonAsset == null)
        {
            Debug.LogError(errorMsgFailedToLoad);

            return;
        }

        ParseSettings(jsonAsset.text);
    }

    private static void ParseSettings(string settings)
    {        
        if (settings == null)
        {
            Debug.LogError(errorMsgFailedToLoad);
        }

        if (settings != null)
        {
            if (string.IsNullOrEmpty(settings))
            {
                Debug.LogError(errorMsgCorrupt);
                return;
            }

            // The text must split into exactly three lines: secret key, game code, Facebook app
            // id. A trailing newline yields four pieces, so that text is rejected as corrupt.
            string[] configure = settings.Split('\n');

            if (configure.Length != 3)
            {
                Debug.LogError(errorMsgCorrupt);
                return;
            }
            
            // Fields are assigned only after the line count check passes, so text with the wrong
            // line count keeps earlier values.
            DradevoSDKSetting.clientSecretKey = configure[0];
            // Convert.ToInt32 throws FormatException on text such as "abc", but accepts
            // surrounding whitespace such as a trailing "\r".
            DradevoSDKSetting.gameCode = System.Convert.ToInt32(configure[1]);            
            DradevoSDKSetting.facebookAppId = configure[2];            
        }
    }
}
