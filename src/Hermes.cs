using UnityEngine;
using System.Collections.Generic;
using System;

// o---------------------------------o
// |- Hermes message pasing utility.  
// o---------------------------------o
// |- note: no type checking, so you can pass any arguments you want to any callback closure

public static class Hermes {
    // NOTE: using enums for this is very useful, because enums are very useful, and also prevent you from mis-typing the event type as a string.
	public static Dictionary<Enum,Delegate> eventTable = new Dictionary<Enum, Delegate>();

///////////////////////////////////////////////////////////////////////////////
// Message passing (hermes) interface

    // returns the number of events currently registered
    public static int Count()
    {
        return eventTable.Count;
    }

    // add callback handlers
    public static void AddListener(Enum eventId, Callback handler)
    {
        // Combining with the null placeholder yields just the handler. Delegate.Combine throws if
        // this id already holds a different callback type, so each id takes one signature.
        if(!eventTable.ContainsKey(eventId))
            eventTable.Add(eventId, null);
        eventTable[eventId] = Delegate.Combine(eventTable[eventId], handler);
    }
    public static void AddListenerArray<T>(Enum eventId, CallbackArray<T> handler)
    {
        if(!eventTable.ContainsKey(eventId))
            eventTable.Add(eventId, null);
		eventTable[eventId] = Delegate.Combine(eventTable[eventId], handler);
    }
	public static void AddListener<T>(Enum eventId, Callback<T> handler)
	{
		if(!eventTable.ContainsKey(eventId))
			eventTable.Add(eventId, null);
		eventTable[eventId] = Delegate.Combine(eventTable[eventId], handler);
	}

    // remove callback handlers
    public static void RemoveListener(Enum eventId, Callback handler)
    {
        try
        { eventTable[eventId] = Delegate.Remove(eventTable[eventId], handler);
          // Removing the last handler leaves null. Dropping the entry keeps Count equal to ids
          // that still have listeners.
          if ( eventTable[eventId] == null )
          {   
              eventTable.Remove(eventId);
          }
        }
        catch (Exception)
        {   
            // suppress exception and silently "fail"
        }
    }
	public static void RemoveListener<T>(Enum eventId, Callback<T> handler)
	{
		try
		{
			eventTable[eventId] = Delegate.Remove(eventTable[eventId], handler);
			if ( eventTable[eventId] == null )
			{   
				eventTable.Remove(eventId);
			}
		}
		catch (Exception)
		{   
            // suppress exception and silently "fail"
		}
	}
	public static void RemoveListenerArray<T>(Enum eventId, CallbackArray<T> handler)
	{
		try
		{
			eventTable[eventId] = Delegate.Remove(eventTable[eventId], handler);
			if ( eventTable[eventId] == null )
			{   
				eventTable.Remove(eventId);
			}
		}
		catch (Exception)
		{   
            // suppress exception and silently "fail"
		}
	}

    // broadcast callback events
    public static void Broadcast(Enum eventId)
    {
        Delegate d;
        if (eventTable.TryGetValue(eventId, out d))
        {
            // The type must match exactly. Broadcast<int> on an id holding Callback<float> calls
            // nothing and raises no error.
            Callback callback = d as Callback;

            if (callback != null)
            {
                callback();
            }
        }
    }
	public static void Broadcast<T>(Enum eventId, T arg)
	{
		Delegate d;
		if (eventTable.TryGetValue(eventId, out d))
		{
			Callback<T> callback = d as Callback<T>;

			if (callback != null)
			{
				callback(arg);
			}
		}
	}
    public static void BroadcastArray<T>(Enum eventId, params T[] args)
    {
        Delegate d;
        if (eventTable.TryGetValue(eventId, out d))
        {
            CallbackArray<T> callback = d as CallbackArray<T>;

            if (callback != null)
            {
                // The params array is passed through as is, so BroadcastArray(id, 1, 2) hands
                // listeners new[] {1, 2}.
                callback(args);
            }
        }
    }
}
