using System;
using System.Collections.Generic;

/// <summary>
/// Sends named events to every listener added under that name, in the order they were added.
/// </summary>
static public class OVRMessenger
{
	static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

	static public void AddListener(string eventType, OVRCallback handler)
	{
		Delegate listeners;
		eventTable.TryGetValue(eventType, out listeners);
		eventTable[eventType] = Delegate.Combine(listeners, handler);
	}

	static public void AddListener<T>(string eventType, OVRCallback<T> handler)
	{
		Delegate listeners;
		eventTable.TryGetValue(eventType, out listeners);
		eventTable[eventType] = Delegate.Combine(listeners, handler);
	}

	static public void Broadcast(string eventType)
	{
		Delegate listeners;
		// An event nobody listens to is simply dropped.
		if (eventTable.TryGetValue(eventType, out listeners))
			((OVRCallback)listeners)();
	}

	static public void Broadcast<T>(string eventType, T arg1)
	{
		Delegate listeners;
		if (eventTable.TryGetValue(eventType, out listeners))
			((OVRCallback<T>)listeners)(arg1);
	}
}
