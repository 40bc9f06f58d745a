/// <summary>
/// Wraps UnityEngine.Debug under the same name and forwards calls to Unity's logger. Only the
/// one-argument Log is gated by IsPrintLog. The other calls always forward, and Assert throws
/// rather than logging.
/// </summary>
public static class Debug
{
	static Debug()
	{
	}

	/// <summary>
	/// False by default, so Log(message) prints nothing until this is set to true. Log with a
	/// context ignores this flag.
	/// </summary>
	public static bool		IsPrintLog = false;
	public static bool		isDebugBuild { get { return UnityEngine.Debug.isDebugBuild; } }

	public static void Log(object message)
	{
		if( IsPrintLog )
			UnityEngine.Debug.Log ( message );
	}
	public static void Log(object message, UnityEngine.Object context)
	{
		UnityEngine.Debug.Log(message, context);
	}
	
	public static void LogError(object message)
	{
		UnityEngine.Debug.LogError(message);
	}
	public static void LogError(object message, UnityEngine.Object context)
	{
		UnityEngine.Debug.LogError(message, context);
	}
	
	public static void LogWarning(object message)
	{
        // ToString is called on the message, so a null message throws here instead of being
        // logged.
        UnityEngine.Debug.LogWarning(message.ToString ());
	}	
	public static void LogWarning(object message, UnityEngine.Object context)
	{
		UnityEngine.Debug.LogWarning(message.ToString (), context);
	}
	
	public static void DrawLine(UnityEngine.Vector3 start, UnityEngine.Vector3 end, UnityEngine.Color color = default(UnityEngine.Color), float duration = 0.0f, bool depthTest = true)
	{
		UnityEngine.Debug.DrawLine(start, end, color, duration, depthTest);
	}

	public static void DrawRay(UnityEngine.Vector3 start, UnityEngine.Vector3 dir, UnityEngine.Color color = default(UnityEngine.Color), float duration = 0.0f, bool depthTest = true)
	{
		UnityEngine.Debug.DrawRay(start, dir, color, duration, depthTest);
	}
	
	public static void Assert(bool condition)
	{
		// A false condition throws a plain System.Exception with no message, whatever the build
		// type.
		if( condition == false )
		{
			throw new System.Exception();
		}
	}
}
