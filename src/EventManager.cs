/*
 * Keeps listener, packet and handler entries and calls each handler whose packet matches a reply.
 * TriggerEvent walks a copy of the list, so handlers may start or stop listening while it runs,
 * and the Contains check skips entries removed during that walk.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Hands the server's replies to the objects listening for their packet id.
/// </summary>
public static class EventManager
{
	public enum EVENT_PACKET : uint
	{
		EVENT_PACKET_SET_CORESLOT = 16,
		EVENT_PACKET_UNSET_CORESLOT = 17,
		/// <summary>
		/// Takes the value 18, one past the previous member.
		/// </summary>
		EVENT_PACKET_PCRESTORE_ADD
	}

	private static readonly List<(object listener, EVENT_PACKET packet, Action<LO_ClientNetwork.WebResponseState> handler)> _listListener = new List<(object, EVENT_PACKET, Action<LO_ClientNetwork.WebResponseState>)>();

	public static void StartListening(object listener, EVENT_PACKET packet, Action<LO_ClientNetwork.WebResponseState> handler)
	{
		// Duplicates are kept, so the same handler added twice runs twice.
		_listListener.Add((listener, packet, handler));
	}

	// Drops every handler of this listener.
	public static void StopListening(object listener)
	{
		_listListener.RemoveAll(l => l.listener == listener);
	}

	public static void TriggerEvent(EVENT_PACKET packet, LO_ClientNetwork.WebResponseState response)
	{
		foreach (var l in _listListener.ToArray())
		{
			if (l.packet == packet && _listListener.Contains(l))
			{
				l.handler(response);
			}
		}
	}
}
