// Stand-in for the game's event bus (outside code that can't be had): listeners kept by event name,
// called by Broadcast. Not the real library; see README.md.
using System;
using System.Collections.Generic;

/// <summary>Listeners are kept by event name; a broadcast calls those of that name that take its
/// argument type.</summary>
public static class Messenger
{
	static readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

	public static void AddListener(string eventName, Action handler) { Add(eventName, handler); }
	public static void AddListener<T>(string eventName, Action<T> handler) { Add(eventName, handler); }

	public static void Broadcast(string eventName)
	{
		foreach (Delegate d in ListenersOf(eventName))
			if (d is Action)
				((Action)d)();
	}

	public static void Broadcast<T>(string eventName, T arg)
	{
		foreach (Delegate d in ListenersOf(eventName))
			if (d is Action<T>)
				((Action<T>)d)(arg);
	}

	/// <summary>Forgets every listener.</summary>
	public static void Cleanup() { listeners.Clear(); }

	static void Add(string eventName, Delegate handler)
	{
		List<Delegate> list;
		if (!listeners.TryGetValue(eventName, out list))
			listeners[eventName] = list = new List<Delegate>();
		list.Add(handler);
	}

	/// <summary>A copy, so that a listener may add listeners while it is being called.</summary>
	static Delegate[] ListenersOf(string eventName)
	{
		List<Delegate> list;
		return listeners.TryGetValue(eventName, out list) ? list.ToArray() : new Delegate[0];
	}
}
