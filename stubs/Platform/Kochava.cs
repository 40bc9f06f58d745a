// Stands in for the Kochava analytics plug-in the platform build carries: events and the
// attribution callback are accepted and nothing is sent.
public static class Kochava
{
	public delegate void AttributionCallback(string data);

	public static void SetAttributionCallback(AttributionCallback callback)
	{
	}

	public static void FireEvent(string eventName, string eventData)
	{
	}
}
