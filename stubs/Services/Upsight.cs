// Stand-in for the Upsight analytics service: each call logs one line.
using UnityEngine;

/// <summary>Analytics; calls are only logged.</summary>
public static class Upsight
{
	public static void init(string appId, string appKey, object options) { Debug.Log("Upsight.init " + appId); }
	public static void requestAppOpen() { Debug.Log("Upsight.requestAppOpen"); }
}
