using UnityEngine;

public class LDStatsCollector
{    
    /// <summary>
    /// Events are sent only on the WELMEZA platform and dropped elsewhere.
    /// </summary>
    public static void CollectStats(string Key, string Data)
    {
        if(Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
            Kochava.FireEvent(Key, Data);
    }
}
