/*
 * Routes events from broadcasters to registered callbacks. Events are keyed either by a boxed enum
 * value or by a non-empty string, and the two kinds live in separate static tables. AddListener
 * checks each request through OnListenerAdding before appending the delegate. RemoveListener runs
 * OnListenerRemoving, removes the delegate, then lets OnListenerRemoved drop any key whose list
 * has emptied. Broadcast copies one key's listeners, sets aside those whose target prints as
 * "null", and calls the rest after casting each to the delegate type implied by the call's generic
 * arguments; it then purges the set-aside ones from every key. All listeners of one key share one
 * delegate type, fixed by the first one added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics; // compile "[Conditional("_DEBUG")]"
using UnityEngine;

public static class EventManager {
	/// <summary>
	/// Raised by listener validation: a null or empty event ID, a null callback, a callback whose
	/// delegate type differs from those already stored for the ID, and, for string IDs only, a
	/// removal with a mismatched delegate type.
	/// </summary>
	public class ListenerException : Exception {
		public ListenerException(string message) : base(message) { }
	}

	/// <summary>
	/// Raised when a broadcast meets a listener whose delegate type does not match the broadcast's
	/// generic arguments, and by the OnBroadcasting checks.
	/// </summary>
	public class BroadcastException : Exception {
		public BroadcastException(string message) : base(message) { }
	}
	
	/// <summary>
	/// Listeners per enum event. Keys are boxed enum values, and Enum.Equals also compares the enum
	/// type, so two enum types with the same underlying value never share a key. Each list holds
	/// delegates of one runtime type with no duplicates, and a key is dropped once its list
	/// empties.
	/// </summary>
	private static Dictionary<Enum, List<Delegate>> m_EnumListener = new Dictionary<Enum, List<Delegate>>();	
	/// <summary>
	/// String-keyed counterpart of m_EnumListener. The tables are independent, so an enum ID and a
	/// string spelled like it are different events. Keys are never null or empty, because every add
	/// path rejects those first.
	/// </summary>
	private static Dictionary<string, List<Delegate>> m_StringListener = new Dictionary<string, List<Delegate>>();

	//////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////
	// LISTENER MANAGEMENT FUNCTIONS
	//////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////


    // ADDING LISTENERS
    /// <summary>
    /// Invoked when adding a listener
    /// </summary>
    private static bool OnListenerAdding(Enum eventID, Delegate listenerBeingAdded) {
		// A null ID is refused before any dictionary access, since Dictionary throws
		// ArgumentNullException on a null key. The method returns true when the caller should
		// append, false when the callback is already stored, and throws when it cannot be stored.
		if (eventID == null) {
			throw new ListenerException(string.Format("EventManager: Attempting to add listener for inconsistent signature for event ID null."));
		}
		if (listenerBeingAdded == null) {
			throw new ListenerException(string.Format("EventManager: Attempting to add listener with event ID {0}, But current listener is null.", eventID));
		}
		// The list is created here so that every AddListener can index m_EnumListener[eventID]
		// right after a true result without a KeyNotFoundException.
		if (m_EnumListener.ContainsKey(eventID) == false) {
			m_EnumListener.Add(eventID, new List<Delegate>());
		}

        // An empty list accepts any delegate type; the first listener fixes the signature that
        // every later listener for this ID must share.
        if (m_EnumListener[eventID].Count < 1) {
			return true;
		}

        // Duplicates are skipped silently, using delegate equality (same method and same target).
        // A listener therefore sits in the list at most once, and a single List.Remove takes it
        // out.
        if (m_EnumListener[eventID].Contains(listenerBeingAdded)) {
			return false;
		}

        // Checking only the first entry is enough, because every entry passed this same comparison
        // on the way in. Example: with an Action<int> stored, adding another Action<int> passes,
        // while an Action<string> or a Func<int> throws. Type.Name leaves out generic arguments,
        // so the message can read Action`1 on both sides.
        Delegate d = m_EnumListener[eventID][0];
		if (d != null && d.GetType() != listenerBeingAdded.GetType())
        {
			throw new ListenerException(string.Format("EventManager: Attempting to add listener with inconsistent signature for event ID {0}. Current listeners have type {1} and listener being added has type {2}", eventID, d.GetType().Name, listenerBeingAdded.GetType().Name));
		}

		return true;
	}

    private static bool OnListenerAdding(string eventID, Delegate listenerBeingAdded)
    {
        // Same rules as the enum overload, except that an empty string is refused along with null.
        if (string.IsNullOrEmpty(eventID))
        {
            throw new ListenerException(string.Format("EventManager: Attempting to add listener for inconsistent signature for event ID null."));
        }
        if (listenerBeingAdded == null)
        {
            throw new ListenerException(string.Format("EventManager: Attempting to add listener with event ID {0}, But current listener is null.", eventID));
        }
        // Creating the list here lets the string AddListener overloads index
        // m_StringListener[eventID] directly after a true result.
        if (m_StringListener.ContainsKey(eventID) == false)
        {
            m_StringListener.Add(eventID, new List<Delegate>());
        }

        if (m_StringListener[eventID].Count < 1)
        {
            return true;
        }

        // The callback is already present, so false tells the caller not to append a second copy.
        if (m_StringListener[eventID].Contains(listenerBeingAdded))
        {
            return false;
        }

        // Every stored entry shares the first entry's runtime type, so one comparison covers the
        // whole list.
        Delegate d = m_StringListener[eventID][0];
        if (d != null && d.GetType() != listenerBeingAdded.GetType())
        {
            throw new ListenerException(string.Format("EventManager: Attempting to add listener with inconsistent signature for event ID {0}. Current listeners have type {1} and listener being added has type {2}", eventID, d.GetType().Name, listenerBeingAdded.GetType().Name));
        }

        return true;
    }

    // REMOVING LISTENER
    private static bool OnListenerRemoving(Enum eventID, Delegate listenerBeingRemoved) {
        // Unlike the string overload, this check neither compares delegate types nor looks for the
        // callback. A callback that is not in the list reaches List.Remove, which returns false
        // and leaves the list unchanged.
        if (eventID == null)
        {
            throw new ListenerException(string.Format("EventManager: Attempting to remove listener for inconsistent signature for event ID null."));
        }
		if (listenerBeingRemoved == null) {
			throw new ListenerException(string.Format("EventManager: Attempting to remove listener with event ID {0}, But current listener is null.", eventID));
		}

        // False when nothing is registered, so the caller skips the indexer, which would throw
        // KeyNotFoundException for a missing key.
        if (m_EnumListener.ContainsKey(eventID) == false || m_EnumListener[eventID].Count < 1)
        {
            return false;
        }
		return true;
	}

    private static bool OnListenerRemoving(string eventID, Delegate listenerBeingRemoved)
    {
        // Null and empty IDs are refused, matching what the string add path allows to be stored.
        if (string.IsNullOrEmpty(eventID))
        {
            throw new ListenerException(string.Format("EventManager: Attempting to remove listener for inconsistent signature for event ID null."));
        }
        if (listenerBeingRemoved == null)
        {
            throw new ListenerException(string.Format("EventManager: Attempting to remove listener with event ID {0}, But current listener is null.", eventID));
        }

        // Only a registered ID with a non-empty list can yield true; every other case returns
        // false and the caller leaves the table alone.
        if (m_StringListener.ContainsKey(eventID) && m_StringListener[eventID].Count > 0)
        {
            Delegate d = m_StringListener[eventID][0];
            // A delegate type that differs from the stored type throws instead of returning false.
            // For example, removing an Action<string> from an ID holding Action<int> listeners
            // raises ListenerException.
            if (d.GetType() != listenerBeingRemoved.GetType())
            {
                throw new ListenerException(string.Format("EventManager: Attempting to remove listener with inconsistent signature for event ID {0}. Current listeners have type {1} and listener being removed has type {2}", eventID, d.GetType().Name, listenerBeingRemoved.GetType().Name));
            }
            else if (m_StringListener[eventID].Contains(listenerBeingRemoved) == false)
            {
                return false;
            }
        }
        else
        {
            return false;
        }
        return true;
    }


    // REMOVED
    private static void OnListenerRemoved(Enum eventID) {
		// Pruning keeps the rule that no key maps to an empty list. Once the last listener goes,
		// the ID is gone: Broadcast then finds nothing, and the next AddListener may register a
		// different delegate type.
		if (m_EnumListener.ContainsKey(eventID))
        {
            if (m_EnumListener[eventID] == null || m_EnumListener[eventID].Count < 1)
            {
				m_EnumListener.Remove(eventID);
			}
		}
	}

    private static void OnListenerRemoved(string eventID)
    {
        // String-table version of the same pruning; a missing key is a no-op.
        if (m_StringListener.ContainsKey(eventID))
        {
            if (m_StringListener[eventID] == null || m_StringListener[eventID].Count < 1)
            {
                m_StringListener.Remove(eventID);
            }
        }
    }

    // BROADCASTING
    [Conditional("_DEBUG")]
    private static void OnBroadcasting(Enum eventID) { 
		// The Conditional attribute makes the compiler drop every call to this method, argument
		// evaluation included, unless the _DEBUG symbol is defined where the call is compiled.
		// When a call is kept, it throws for a null ID or for an ID with no registered listeners.
		if (eventID == null) {
			throw new BroadcastException(string.Format("EventManager: Broadcasting message, but event ID is null"));
		}
		if (m_EnumListener.ContainsKey(eventID) == false) {
			throw new BroadcastException(string.Format("Broadcasting message \"{0}\" but no listener found.", eventID));
		}
	}

    [Conditional("_DEBUG")]
    private static void OnBroadcasting(string eventID)
    {
        // Debug-only check for string IDs: a null or empty ID, or an ID without listeners, throws
        // BroadcastException.
        if (string.IsNullOrEmpty(eventID))
        {
            throw new BroadcastException(string.Format("EventManager: Broadcasting message, but event ID is null"));
        }
        if (m_StringListener.ContainsKey(eventID) == false)
        {
            throw new BroadcastException(string.Format("Broadcasting message \"{0}\" but no listener found.", eventID));
        }
    }


    //////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////
    // REMOVING CALLBACK
    //////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////

    private static void RemoveListener(Delegate callback) {

        // Removes one callback from every event it is registered under, in both tables. Keys are
        // collected in a first pass and changed in a second, because removing Dictionary entries
        // while a foreach enumerates the dictionary throws InvalidOperationException.
        List<KeyValuePair<Enum, Delegate>> tmpEnumListeners = new List<KeyValuePair<Enum, Delegate>>();
        foreach (KeyValuePair<Enum, List<Delegate>> item in m_EnumListener)
        {
            if (item.Value.Contains(callback))
                tmpEnumListeners.Add(new KeyValuePair<Enum, Delegate>( item.Key, callback));
        }

        // Each collected key is checked, the callback is removed, and the key is pruned if its
        // list is now empty. Example: a callback registered for A and B, where B holds only that
        // callback, leaves A without it and drops B altogether.
        foreach (KeyValuePair<Enum, Delegate> item in tmpEnumListeners)
        {
            if (OnListenerRemoving(item.Key, item.Value))
                m_EnumListener[item.Key].Remove(item.Value);

            OnListenerRemoved(item.Key);
        }

        // Same two-pass removal for string-keyed events.
        List<KeyValuePair<string, Delegate>> tmpStringListeners = new List<KeyValuePair<string, Delegate>>(); 
        foreach (KeyValuePair<string, List<Delegate>> item in m_StringListener)
        {
            if (item.Value.Contains(callback))
                tmpStringListeners.Add(new KeyValuePair<string, Delegate>(item.Key, callback));
        }

        foreach (KeyValuePair<string, Delegate> item in tmpStringListeners)
        {
            // The string OnListenerRemoving also compares delegate types. The callback was found
            // in this list and every entry shares one type, so the comparison matches.
            if (OnListenerRemoving(item.Key, item.Value))
                m_StringListener[item.Key].Remove(item.Value);

            OnListenerRemoved(item.Key);
        }
    }

    //////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////
    // ADDING LISTENER - ENUM
    //////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////

    // NO PARAMS
    public static void AddListener(Enum eventID, Action callback) {
		// The callback is stored only when OnListenerAdding returns true. A duplicate returns
		// false and is skipped, while a null ID, a null callback or a mismatched delegate type
		// throws before anything is stored.
		if (OnListenerAdding(eventID, callback)) {
			m_EnumListener[eventID].Add(callback);
		}
	}
	
	// Single parameter
	public static void AddListener<T>(Enum eventID, Action<T> callback) {
		// The stored type is Action<T>, so later listeners for this ID must use the same T.
		// Example: after AddListener<int>(id, f), AddListener<float>(id, g) throws
		// ListenerException.
		if (OnListenerAdding(eventID, callback)) {
			m_EnumListener[eventID].Add(callback);
		}
	}
	
	// Two parameters
	public static void AddListener<T1, T2>(Enum eventID, Action<T1, T2> callback) {
		// Two-argument actions; T1 and T2 both become part of the signature the ID is locked to.
		if (OnListenerAdding(eventID, callback)) {
			m_EnumListener[eventID].Add(callback);
		}
	}
	
	// Three parameters
	public static void AddListener<T1, T2, T3>(Enum eventID, Action<T1, T2, T3> callback) {
		// Three-argument actions are checked and appended the same way.
		if (OnListenerAdding(eventID, callback)) {
			m_EnumListener[eventID].Add(callback);
		}
	}
	
	// Four parameters
	public static void AddListener<T1, T2, T3, T4>(Enum eventID, Action<T1, T2, T3, T4> callback) {
		// Four-argument actions, the largest action arity this class offers.
		if (OnListenerAdding(eventID, callback)) {
			m_EnumListener[eventID].Add(callback);
		}
	}
	
	// Return a value
	public static void AddListener<TResult>(Enum eventID, Func<TResult> callback) {
		// Func<TResult> is a different type from Action, so one ID cannot mix Action and Func
		// listeners.
		if (OnListenerAdding(eventID, callback)) {
			m_EnumListener[eventID].Add(callback);
		}
	}
	
	// Single parameter and return a value
	public static void AddListener<T, TResult>(Enum eventID, Func<T, TResult> callback) {
		// When its target is a MonoBehaviour and it returns IEnumerator, the one-argument Func
		// broadcast starts this listener as a coroutine instead of calling it.
		if (OnListenerAdding(eventID, callback)) {
			m_EnumListener[eventID].Add(callback);
		}
	}
	
	// Two parameters and return a value
	public static void AddListener<T1, T2, TResult>(Enum eventID, Func<T1, T2, TResult> callback) {
		// Two-argument Func listener; broadcasts of this arity call it directly.
		if (OnListenerAdding(eventID, callback)) {
			m_EnumListener[eventID].Add(callback);
		}
	}

	// Three parameters and return a value
	public static void AddListener<T1, T2, T3, TResult>(Enum eventID, Func<T1, T2, T3, TResult> callback) {
		// Three-argument Func listener, appended after the same checks.
		if (OnListenerAdding(eventID, callback)) {
			m_EnumListener[eventID].Add(callback);
		}
	}
	
	// Four parameters and return a value
	public static void AddListener<T1, T2, T3, T4, TResult>(Enum eventID, Func<T1, T2, T3, T4, TResult> callback) {
		// Four-argument Func listener, appended after the same checks.
		if (OnListenerAdding(eventID, callback)) {
			m_EnumListener[eventID].Add(callback);
		}
	}


	//////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////
    // ADDING LISTENER - STRING
    //////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////


    // NO PARAMS
    public static void AddListener(string eventID, Action callback)
    {
        // A true result from OnListenerAdding means the list exists, so this indexer cannot throw
        // KeyNotFoundException.
        if (OnListenerAdding(eventID, callback))
        {
            m_StringListener[eventID].Add(callback);
        }
    }

    // Single parameter
    public static void AddListener<T>(string eventID, Action<T> callback)
    {
        // String IDs follow the same one-type-per-ID rule as enum IDs.
        if (OnListenerAdding(eventID, callback))
        {
            m_StringListener[eventID].Add(callback);
        }
    }

    // Two parameters
    public static void AddListener<T1, T2>(string eventID, Action<T1, T2> callback)
    {
        // Two-argument action registered under a string ID.
        if (OnListenerAdding(eventID, callback))
        {
            m_StringListener[eventID].Add(callback);
        }
    }

    // Three parameters
    public static void AddListener<T1, T2, T3>(string eventID, Action<T1, T2, T3> callback)
    {
        // Three-argument action registered under a string ID.
        if (OnListenerAdding(eventID, callback))
        {
            m_StringListener[eventID].Add(callback);
        }
    }

    // Four parameters
    public static void AddListener<T1, T2, T3, T4>(string eventID, Action<T1, T2, T3, T4> callback)
    {
        // Four-argument action registered under a string ID.
        if (OnListenerAdding(eventID, callback))
        {
            m_StringListener[eventID].Add(callback);
        }
    }

    // Return a value
    public static void AddListener<TResult>(string eventID, Func<TResult> callback)
    {
        // Every broadcast ignores the return values of Func listeners.
        if (OnListenerAdding(eventID, callback))
        {
            m_StringListener[eventID].Add(callback);
        }
    }

    // Single parameter and return a value
    public static void AddListener<T, TResult>(string eventID, Func<T, TResult> callback)
    {
        // One-argument Func; the string broadcast of this arity can also start it as a coroutine.
        if (OnListenerAdding(eventID, callback))
        {
            m_StringListener[eventID].Add(callback);
        }
    }

    // Two parameters and return a value
    public static void AddListener<T1, T2, TResult>(string eventID, Func<T1, T2, TResult> callback)
    {
        // Two-argument Func, called directly when broadcast.
        if (OnListenerAdding(eventID, callback))
        {
            m_StringListener[eventID].Add(callback);
        }
    }

    // Three parameters and return a value
    public static void AddListener<T1, T2, T3, TResult>(string eventID, Func<T1, T2, T3, TResult> callback)
    {
        // Three-argument Func, stored after validation.
        if (OnListenerAdding(eventID, callback))
        {
            m_StringListener[eventID].Add(callback);
        }
    }

    // Four parameters and return a value
    public static void AddListener<T1, T2, T3, T4, TResult>(string eventID, Func<T1, T2, T3, T4, TResult> callback)
    {
        // Four-argument Func, stored after validation.
        if (OnListenerAdding(eventID, callback))
        {
            m_StringListener[eventID].Add(callback);
        }
    }


	//////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////
    // REMOVING LISTENER - ENUM
    //////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////
    
	public static void RemoveListener(Enum eventID) {
        // Drops every listener for the ID at once. A null ID throws ListenerException, and an
        // unknown ID does nothing.
        if (eventID == null)
        {
            throw new ListenerException(string.Format("EventManager: Attempting to remove listener for inconsistent signature for event ID null."));
        }

        if (m_EnumListener.ContainsKey(eventID))
        {
            m_EnumListener.Remove(eventID);
        }

        // The key is already gone at this point, so this pruning call finds nothing to do.
        OnListenerRemoved(eventID);
    }

    // NO PARAM
    public static void RemoveListener(Enum eventID, Action callback) {
		// OnListenerRemoving returns false when the ID has no listeners, which keeps the indexer
		// below from throwing. A callback that is not registered is left to List.Remove, which
		// ignores it.
		if (OnListenerRemoving(eventID, callback)) {
			m_EnumListener[eventID].Remove(callback);
		}
		// Prunes the ID if this was its last listener, which frees it for a new signature.
		OnListenerRemoved(eventID);
	}
	
	// Single parameter
	public static void RemoveListener<T>(Enum eventID, Action<T> callback) {
		// A method group passed here builds a new delegate instance, yet it equals the stored one
		// because delegate equality compares method and target. The generic arguments must match
		// those used when adding: an Action<long> never equals a stored Action<int>.
		if (OnListenerRemoving(eventID, callback)) {
			m_EnumListener[eventID].Remove(callback);
		}
		OnListenerRemoved(eventID);
	}

	// Two parameters
	public static void RemoveListener<T1, T2>(Enum eventID, Action<T1, T2> callback) {
		// Same remove-then-prune steps for two-argument actions.
		if (OnListenerRemoving(eventID, callback)) {
			m_EnumListener[eventID].Remove(callback);
		}
		OnListenerRemoved(eventID);
	}

	// Three parameters
	public static void RemoveListener<T1, T2, T3>(Enum eventID, Action<T1, T2, T3> callback) {
		// Three-argument actions: check, remove, then prune an emptied key.
		if (OnListenerRemoving(eventID, callback)) {
			m_EnumListener[eventID].Remove(callback);
		}
		OnListenerRemoved(eventID);
	}
	
	// Four parameters
	public static void RemoveListener<T1, T2, T3, T4>(Enum eventID, Action<T1, T2, T3, T4> callback) {
		// Four-argument actions follow the same steps.
		if (OnListenerRemoving(eventID, callback)) {
			m_EnumListener[eventID].Remove(callback);
		}
		OnListenerRemoved(eventID);
	}


	// Return a value
	public static void RemoveListener<TResult>(Enum eventID, Func<TResult> callback) {
		// For equality to hold, the TResult given must match the stored delegate's return type.
		if (OnListenerRemoving(eventID, callback)) {
			m_EnumListener[eventID].Remove(callback);
		}
		OnListenerRemoved(eventID);
	}
	
	// Single parameter and return a value
	public static void RemoveListener<T, TResult>(Enum eventID, Func<T, TResult> callback) {
		// One-argument Func removal, followed by pruning.
		if (OnListenerRemoving(eventID, callback)) {
			m_EnumListener[eventID].Remove(callback);
		}
		OnListenerRemoved(eventID);
	}
	
	// Two parameters and return a value
	public static void RemoveListener<T1, T2, TResult>(Enum eventID, Func<T1, T2, TResult> callback) {
		// Two-argument Func removal, followed by pruning.
		if (OnListenerRemoving(eventID, callback)) {
			m_EnumListener[eventID].Remove(callback);
		}
		OnListenerRemoved(eventID);
	}
	
	// Three parameters and return a value
	public static void RemoveListener<T1, T2, T3, TResult>(Enum eventID, Func<T1, T2, T3, TResult> callback) {
		// Three-argument Func removal, followed by pruning.
		if (OnListenerRemoving(eventID, callback)) {
			m_EnumListener[eventID].Remove(callback);
		}
		OnListenerRemoved(eventID);
	}

	// Four parameters and return a value
	public static void RemoveListener<T1, T2, T3, T4, TResult>(Enum eventID, Func<T1, T2, T3, T4, TResult> callback) {
		// Four-argument Func removal, followed by pruning.
		if (OnListenerRemoving(eventID, callback)) {
			m_EnumListener[eventID].Remove(callback);
		}
		OnListenerRemoved(eventID);
	}



    //////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////
    // REMOVING LISTENER - STRING
    //////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////

    public static void RemoveListener(string eventID)
    {
        // Drops every listener for the string ID. A null or empty ID throws, and an unknown ID
        // does nothing.
        if (string.IsNullOrEmpty(eventID))
        {
            throw new ListenerException(string.Format("EventManager: Attempting to remove listener for inconsistent signature for event ID null."));
        }

        if (m_StringListener.ContainsKey(eventID))
        {
            m_StringListener.Remove(eventID);
        }

        // Nothing is left to prune, because the key was removed just above.
        OnListenerRemoved(eventID);
    }

    // NO PARAM
    public static void RemoveListener(string eventID, Action callback)
    {
        // The string OnListenerRemoving throws when the delegate type differs from the stored one,
        // and returns false when the callback is absent, so Remove runs only for a callback that
        // is present.
        if (OnListenerRemoving(eventID, callback))
        {
            m_StringListener[eventID].Remove(callback);
        }
        // Prunes the key if the list is now empty.
        OnListenerRemoved(eventID);
    }

    // Single parameter
    public static void RemoveListener<T>(string eventID, Action<T> callback)
    {
        // One-argument action removed by equality of method and target.
        if (OnListenerRemoving(eventID, callback))
        {
            m_StringListener[eventID].Remove(callback);
        }
        OnListenerRemoved(eventID);
    }

    // Two parameters
    public static void RemoveListener<T1, T2>(string eventID, Action<T1, T2> callback)
    {
        // Two-argument action; a type mismatch throws inside OnListenerRemoving.
        if (OnListenerRemoving(eventID, callback))
        {
            m_StringListener[eventID].Remove(callback);
        }
        OnListenerRemoved(eventID);
    }

    // Three parameters
    public static void RemoveListener<T1, T2, T3>(string eventID, Action<T1, T2, T3> callback)
    {
        // Three-argument action, same check-remove-prune order.
        if (OnListenerRemoving(eventID, callback))
        {
            m_StringListener[eventID].Remove(callback);
        }
        OnListenerRemoved(eventID);
    }

    // Four parameters
    public static void RemoveListener<T1, T2, T3, T4>(string eventID, Action<T1, T2, T3, T4> callback)
    {
        // Four-argument action, same check-remove-prune order.
        if (OnListenerRemoving(eventID, callback))
        {
            m_StringListener[eventID].Remove(callback);
        }
        OnListenerRemoved(eventID);
    }


    // Return a value
    public static void RemoveListener<TResult>(string eventID, Func<TResult> callback)
    {
        // Func<TResult> removal; TResult must match the stored return type or OnListenerRemoving
        // throws.
        if (OnListenerRemoving(eventID, callback))
        {
            m_StringListener[eventID].Remove(callback);
        }
        OnListenerRemoved(eventID);
    }

    // Single parameter and return a value
    public static void RemoveListener<T, TResult>(string eventID, Func<T, TResult> callback)
    {
        // One-argument Func removal.
        if (OnListenerRemoving(eventID, callback))
        {
            m_StringListener[eventID].Remove(callback);
        }
        OnListenerRemoved(eventID);
    }

    // Two parameters and return a value
    public static void RemoveListener<T1, T2, TResult>(string eventID, Func<T1, T2, TResult> callback)
    {
        // Two-argument Func removal.
        if (OnListenerRemoving(eventID, callback))
        {
            m_StringListener[eventID].Remove(callback);
        }
        OnListenerRemoved(eventID);
    }

    // Three parameters and return a value
    public static void RemoveListener<T1, T2, T3, TResult>(string eventID, Func<T1, T2, T3, TResult> callback)
    {
        // Three-argument Func removal.
        if (OnListenerRemoving(eventID, callback))
        {
            m_StringListener[eventID].Remove(callback);
        }
        OnListenerRemoved(eventID);
    }

    // Four parameters and return a value
    public static void RemoveListener<T1, T2, T3, T4, TResult>(string eventID, Func<T1, T2, T3, T4, TResult> callback)
    {
        // Four-argument Func removal.
        if (OnListenerRemoving(eventID, callback))
        {
            m_StringListener[eventID].Remove(callback);
        }
        OnListenerRemoved(eventID);
    }



    //////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////
    // BROADCASTING - ENUM
    //////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////

    // NO PARAMS
    public static void Broadcast(Enum eventID) {
		// tmpAll receives the listeners to call and tmpDelete those to purge. Calling from this
		// copy instead of the stored list lets a listener add or remove listeners for this ID
		// without breaking the loop; such changes take effect on the next broadcast.
		List<Delegate> tmpAll = new List<Delegate>();
		List<Delegate> tmpDelete = new List<Delegate>();

		List<Delegate> callbacks;
		// TryGetValue throws ArgumentNullException for a null ID, and an ID with no entry makes
		// the broadcast do nothing.
		if (m_EnumListener.TryGetValue(eventID, out callbacks)) {
			foreach (Delegate callback in callbacks) {
				// A listener whose target is non-null but whose ToString() returns the text "null"
				// is skipped and purged later. Static methods have no target, so they always run.
				if (callback.Target != null && callback.Target.ToString() == "null")
					tmpDelete.Add(callback);
				else
					tmpAll.Add(callback);
			}

			foreach (Delegate callback in tmpAll) {
				// The cast succeeds only for a plain Action. The first listener that fails it
				// throws: listeners before it have already run, and the set-aside ones are not
				// purged.
				Action action = callback as Action;
				if (action != null) {
					action();
				} else {
					throw new BroadcastException(string.Format("Broadcasting message \"{0}\" but listeners have a different signature than the broadcaster.", eventID));
				}
			}

			// Purging happens after the calls, through RemoveListener(Delegate). That removes each
			// stale callback from every event in both tables, not only from this ID.
			foreach (Delegate d in tmpDelete) {
				RemoveListener(d);
			}
		}
	}
	
	// Single parameter
	public static void Broadcast<T>(Enum eventID, T arg1) {
		// Same copy, call and purge steps as the parameterless form, with arg1 passed to each
		// listener in registration order.
		List<Delegate> tmpAll = new List<Delegate>();
		List<Delegate> tmpDelete = new List<Delegate>();
		
		List<Delegate> callbacks;
		if (m_EnumListener.TryGetValue(eventID, out callbacks)) {
			foreach (Delegate callback in callbacks) {
				if (callback.Target != null && callback.Target.ToString() == "null")
					tmpDelete.Add(callback);
				else
					tmpAll.Add(callback);
			}
			
			foreach (Delegate callback in tmpAll) {
				// T is inferred from arg1 at the call site, so for value types it must match the
				// listener's type exactly. Example: a listener added as Action<int> runs for
				// Broadcast(id, 5), but Broadcast(id, 5L) infers T = long, the cast yields null,
				// and BroadcastException is thrown.
				Action<T> action = callback as Action<T>;
				if (action != null) {
					action(arg1);
				} else {
					throw new BroadcastException(string.Format("Broadcasting message \"{0}\" but listeners have a different signature than the broadcaster.", eventID));
				}
			}
			
			foreach (Delegate d in tmpDelete) {
				RemoveListener(d);
			}
		}
	}

	// Two parameters
	public static void Broadcast<T1, T2>(Enum eventID, T1 arg1, T2 arg2) {
		// Two-argument form: both arguments go to every listener.
		List<Delegate> tmpAll = new List<Delegate>();
		List<Delegate> tmpDelete = new List<Delegate>();
		
		List<Delegate> callbacks;
		if (m_EnumListener.TryGetValue(eventID, out callbacks)) {
			foreach (Delegate callback in callbacks) {
				if (callback.Target != null && callback.Target.ToString() == "null")
					tmpDelete.Add(callback);
				else
					tmpAll.Add(callback);
			}
			
			foreach (Delegate callback in tmpAll) {
				// Both T1 and T2 must match the stored Action's type arguments for this cast to
				// succeed.
				Action<T1, T2> action = callback as Action<T1, T2>;
				if (action != null) {
					action(arg1, arg2);
				} else {
					throw new BroadcastException(string.Format("Broadcasting message \"{0}\" but listeners have a different signature than the broadcaster.", eventID));
				}
			}
			
			foreach (Delegate d in tmpDelete) {
				RemoveListener(d);
			}
		}
	}

	// Three parameters
	public static void Broadcast<T1, T2, T3>(Enum eventID, T1 arg1, T2 arg2, T3 arg3) {
		// Three-argument form of the same copy, call and purge sequence.
		List<Delegate> tmpAll = new List<Delegate>();
		List<Delegate> tmpDelete = new List<Delegate>();
		
		List<Delegate> callbacks;
		if (m_EnumListener.TryGetValue(eventID, out callbacks)) {
			foreach (Delegate callback in callbacks) {
				if (callback.Target != null && callback.Target.ToString() == "null")
					tmpDelete.Add(callback);
				else
					tmpAll.Add(callback);
			}
			
			foreach (Delegate callback in tmpAll) {
				// A mismatch in any of the three type arguments makes the cast null and ends the
				// broadcast with an exception.
				Action<T1, T2, T3> action = callback as Action<T1, T2, T3>;
				if (action != null) {
					action(arg1, arg2, arg3);
				} else {
					throw new BroadcastException(string.Format("Broadcasting message \"{0}\" but listeners have a different signature than the broadcaster.", eventID));
				}
			}
			
			foreach (Delegate d in tmpDelete) {
				RemoveListener(d);
			}
		}
	}
	
	// Four parameters
	public static void Broadcast<T1, T2, T3, T4>(Enum eventID, T1 arg1, T2 arg2, T3 arg3, T4 arg4) {
		// Four-argument form of the same sequence.
		List<Delegate> tmpAll = new List<Delegate>();
		List<Delegate> tmpDelete = new List<Delegate>();
		
		List<Delegate> callbacks;
		if (m_EnumListener.TryGetValue(eventID, out callbacks)) {
			foreach (Delegate callback in callbacks) {
				if (callback.Target != null && callback.Target.ToString() == "null")
					tmpDelete.Add(callback);
				else
					tmpAll.Add(callback);
			}
			
			foreach (Delegate callback in tmpAll) {
				// All four type arguments must match those the listeners were added with.
				Action<T1, T2, T3, T4> action = callback as Action<T1, T2, T3, T4>;
				if (action != null) {
					action(arg1, arg2, arg3, arg4);
				} else {
					throw new BroadcastException(string.Format("Broadcasting message \"{0}\" but listeners have a different signature than the broadcaster.", eventID));
				}
			}
			
			foreach (Delegate d in tmpDelete) {
				RemoveListener(d);
			}
		}
	}

	// Return a value
	public static void Broadcast<TResult>(Enum eventID) {
		// Calls Func<TResult> listeners and discards their results. There is no argument to infer
		// TResult from, so the caller must name it, for example Broadcast<IEnumerator>(id).
		List<Delegate> tmpAll = new List<Delegate>();
		List<Delegate> tmpDelete = new List<Delegate>();
		
		List<Delegate> callbacks;
		if (m_EnumListener.TryGetValue(eventID, out callbacks)) {
			foreach (Delegate callback in callbacks) {
				if (callback.Target != null && callback.Target.ToString() == "null")
					tmpDelete.Add(callback);
				else
					tmpAll.Add(callback);
			}
			
			foreach (Delegate callback in tmpAll) {
				Func<TResult> func = callback as Func<TResult>;
				// A listener that is an IEnumerator method on a MonoBehaviour is started by name
				// through StartCoroutine, which Unity resolves on that behaviour; any other Func
				// is called directly. Calling an iterator method directly only creates the
				// enumerator and runs none of its body.
				if (func != null) {
					//check coroutine
					if (func.Target is MonoBehaviour && func.Method.ReturnType == typeof(IEnumerator)) {
						(func.Target as MonoBehaviour).StartCoroutine(func.Method.Name);
					} else {
						// Plain call; the returned value is dropped.
						func();
					}
				} else {
					throw new BroadcastException(string.Format("Broadcasting message \"{0}\" but listeners have a different signature than the broadcaster.", eventID));
				}
			}
			
			// Stale listeners are purged from all events after the calls have finished.
			foreach (Delegate d in tmpDelete) {
				RemoveListener(d);
			}
		}
	}
	
	// Single parameter and return a value
	public static void Broadcast<T, TResult>(Enum eventID, T arg1) {
		// One-argument Func form; results are discarded here as well.
		List<Delegate> tmpAll = new List<Delegate>();
		List<Delegate> tmpDelete = new List<Delegate>();
		
		List<Delegate> callbacks;
		if (m_EnumListener.TryGetValue(eventID, out callbacks)) {
			foreach (Delegate callback in callbacks) {
				if (callback.Target != null && callback.Target.ToString() == "null")
					tmpDelete.Add(callback);
				else
					tmpAll.Add(callback);
			}
			
			foreach (Delegate callback in tmpAll) {
				Func<T, TResult> func = callback as Func<T, TResult>;
				// In the coroutine case arg1 is passed through StartCoroutine(string, object), the
				// name-based overload that forwards a single value.
				if (func != null) {
					//check coroutine
					if (func.Target is MonoBehaviour && func.Method.ReturnType == typeof(IEnumerator)) {
						(func.Target as MonoBehaviour).StartCoroutine(func.Method.Name, arg1);
					} else {
						// Non-coroutine listeners get arg1 directly.
						func(arg1);
					}
				} else {
					throw new BroadcastException(string.Format("Broadcasting message \"{0}\" but listeners have a different signature than the broadcaster.", eventID));
				}
			}
			
			foreach (Delegate d in tmpDelete) {
				RemoveListener(d);
			}
		}
	}
	
	// Two parameters and return a value
	public static void Broadcast<T1, T2, TResult>(Enum eventID, T1 arg1, T2 arg2) {
		// Two-argument Func form. Unlike the zero- and one-argument Func forms, it has no
		// coroutine branch: each listener is called directly and its result discarded.
		List<Delegate> tmpAll = new List<Delegate>();
		List<Delegate> tmpDelete = new List<Delegate>();
		
		List<Delegate> callbacks;
		if (m_EnumListener.TryGetValue(eventID, out callbacks)) {
			foreach (Delegate callback in callbacks) {
				if (callback.Target != null && callback.Target.ToString() == "null")
					tmpDelete.Add(callback);
				else
					tmpAll.Add(callback);
			}
			
			foreach (Delegate callback in tmpAll) {
				// T1, T2 and TResult must all match the stored delegate for the cast to succeed.
				Func<T1, T2, TResult> func = callback as Func<T1, T2, TResult>;
				if (func != null) {
					func(arg1, arg2);
				} else {
					throw new BroadcastException(string.Format("Broadcasting message \"{0}\" but listeners have a different signature than the broadcaster.", eventID));
				}
			}
			
			foreach (Delegate d in tmpDelete) {
				RemoveListener(d);
			}
		}
	}
	
	// Three parameters and return a value
	public static void Broadcast<T1, T2, T3, TResult>(Enum eventID, T1 arg1, T2 arg2, T3 arg3) {
		// Three-argument Func form, called directly with no coroutine branch.
		List<Delegate> tmpAll = new List<Delegate>();
		List<Delegate> tmpDelete = new List<Delegate>();
		
		List<Delegate> callbacks;
		if (m_EnumListener.TryGetValue(eventID, out callbacks)) {
			foreach (Delegate callback in callbacks) {
				if (callback.Target != null && callback.Target.ToString() == "null")
					tmpDelete.Add(callback);
				else
					tmpAll.Add(callback);
			}
			
			foreach (Delegate callback in tmpAll) {
				// A mismatch in any type argument, including TResult, throws BroadcastException.
				Func<T1, T2, T3, TResult> func = callback as Func<T1, T2, T3, TResult>;
				if (func != null) {
					func(arg1, arg2, arg3);
				} else {
					throw new BroadcastException(string.Format("Broadcasting message \"{0}\" but listeners have a different signature than the broadcaster.", eventID));
				}
			}
			
			foreach (Delegate d in tmpDelete) {
				RemoveListener(d);
			}
		}
	}
	
	// Four parameters and return a value
	public static void Broadcast<T1, T2, T3, T4, TResult>(Enum eventID, T1 arg1, T2 arg2, T3 arg3, T4 arg4) {
		// Four-argument Func form, called directly with no coroutine branch.
		List<Delegate> tmpAll = new List<Delegate>();
		List<Delegate> tmpDelete = new List<Delegate>();
		
		List<Delegate> callbacks;
		if (m_EnumListener.TryGetValue(eventID, out callbacks)) {
			foreach (Delegate callback in callbacks) {
				if (callback.Target != null && callback.Target.ToString() == "null")
					tmpDelete.Add(callback);
				else
					tmpAll.Add(callback);
			}
			
			foreach (Delegate callback in tmpAll) {
				// The cast needs all five type arguments to match the stored Func.
				Func<T1, T2, T3, T4, TResult> func = callback as Func<T1, T2, T3, T4, TResult>;
				if (func != null) {
					func(arg1, arg2, arg3, arg4);
				} else {
					throw new BroadcastException(string.Format("Broadcasting message \"{0}\" but listeners have a different signature than the broadcaster.", eventID));
				}
			}
			
			foreach (Delegate d in tmpDelete) {
				RemoveListener(d);
			}
		}
	}


    //////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////
    // BROADCASTING - STRING
    //////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////

    // NO PARAMS
    public static void Broadcast(string eventID)
    {
        // String-keyed twin of the parameterless enum broadcast: copy, set aside stale targets,
        // call, then purge.
        List<Delegate> tmpAll = new List<Delegate>();
        List<Delegate> tmpDelete = new List<Delegate>();

        List<Delegate> callbacks;
        // A null ID makes TryGetValue throw ArgumentNullException, and an unknown ID returns
        // quietly.
        if (m_StringListener.TryGetValue(eventID, out callbacks))
        {
            foreach (Delegate callback in callbacks)
            {
                // Targets whose ToString() yields "null" are set aside; targets that are null, as
                // for static methods, are called.
                if (callback.Target != null && callback.Target.ToString() == "null")
                    tmpDelete.Add(callback);
                else
                    tmpAll.Add(callback);
            }

            foreach (Delegate callback in tmpAll)
            {
                // Only listeners stored as plain Action pass this cast; the first one that fails
                // stops the broadcast.
                Action action = callback as Action;
                if (action != null)
                {
                    action();
                }
                else
                {
                    throw new BroadcastException(string.Format("Broadcasting message \"{0}\" but listeners have a different signature than the broadcaster.", eventID));
                }
            }

            // Each stale callback is removed from every enum and string event it appears in.
            foreach (Delegate d in tmpDelete)
            {
                RemoveListener(d);
            }
        }
    }

    // Single parameter
    public static void Broadcast<T>(string eventID, T arg1)
    {
        // One-argument string broadcast; listeners run in the order they were added.
        List<Delegate> tmpAll = new List<Delegate>();
        List<Delegate> tmpDelete = new List<Delegate>();

        List<Delegate> callbacks;
        if (m_StringListener.TryGetValue(eventID, out callbacks))
        {
            foreach (Delegate callback in callbacks)
            {
                if (callback.Target != null && callback.Target.ToString() == "null")
                    tmpDelete.Add(callback);
                else
                    tmpAll.Add(callback);
            }

            foreach (Delegate callback in tmpAll)
            {
                // T comes from arg1's compile-time type, so it must equal the T used in
                // AddListener<T>.
                Action<T> action = callback as Action<T>;
                if (action != null)
                {
                    action(arg1);
                }
                else
                {
                    throw new BroadcastException(string.Format("Broadcasting message \"{0}\" but listeners have a different signature than the broadcaster.", eventID));
                }
            }

            // Purge runs only if every call above completed without throwing.
            foreach (Delegate d in tmpDelete)
            {
                RemoveListener(d);
            }
        }
    }

    // Two parameters
    public static void Broadcast<T1, T2>(string eventID, T1 arg1, T2 arg2)
    {
        // Two-argument string broadcast.
        List<Delegate> tmpAll = new List<Delegate>();
        List<Delegate> tmpDelete = new List<Delegate>();

        List<Delegate> callbacks;
        if (m_StringListener.TryGetValue(eventID, out callbacks))
        {
            foreach (Delegate callback in callbacks)
            {
                if (callback.Target != null && callback.Target.ToString() == "null")
                    tmpDelete.Add(callback);
                else
                    tmpAll.Add(callback);
            }

            foreach (Delegate callback in tmpAll)
            {
                // Cast to Action<T1, T2>; any other stored type aborts with BroadcastException.
                Action<T1, T2> action = callback as Action<T1, T2>;
                if (action != null)
                {
                    action(arg1, arg2);
                }
                else
                {
                    throw new BroadcastException(string.Format("Broadcasting message \"{0}\" but listeners have a different signature than the broadcaster.", eventID));
                }
            }

            // Stale listeners are purged after all calls.
            foreach (Delegate d in tmpDelete)
            {
                RemoveListener(d);
            }
        }
    }

    // Three parameters
    public static void Broadcast<T1, T2, T3>(string eventID, T1 arg1, T2 arg2, T3 arg3)
    {
        // Three-argument string broadcast.
        List<Delegate> tmpAll = new List<Delegate>();
        List<Delegate> tmpDelete = new List<Delegate>();

        List<Delegate> callbacks;
        if (m_StringListener.TryGetValue(eventID, out callbacks))
        {
            foreach (Delegate callback in callbacks)
            {
                if (callback.Target != null && callback.Target.ToString() == "null")
                    tmpDelete.Add(callback);
                else
                    tmpAll.Add(callback);
            }

            foreach (Delegate callback in tmpAll)
            {
                // All three type arguments must match the stored listeners.
                Action<T1, T2, T3> action = callback as Action<T1, T2, T3>;
                if (action != null)
                {
                    action(arg1, arg2, arg3);
                }
                else
                {
                    throw new BroadcastException(string.Format("Broadcasting message \"{0}\" but listeners have a different signature than the broadcaster.", eventID));
                }
            }

            foreach (Delegate d in tmpDelete)
            {
                RemoveListener(d);
            }
        }
    }

    // Four parameters
    public static void Broadcast<T1, T2, T3, T4>(string eventID, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
    {
        // Four-argument string broadcast.
        List<Delegate> tmpAll = new List<Delegate>();
        List<Delegate> tmpDelete = new List<Delegate>();

        List<Delegate> callbacks;
        if (m_StringListener.TryGetValue(eventID, out callbacks))
        {
            foreach (Delegate callback in callbacks)
            {
                if (callback.Target != null && callback.Target.ToString() == "null")
                    tmpDelete.Add(callback);
                else
                    tmpAll.Add(callback);
            }

            foreach (Delegate callback in tmpAll)
            {
                // All four type arguments must match the stored listeners.
                Action<T1, T2, T3, T4> action = callback as Action<T1, T2, T3, T4>;
                if (action != null)
                {
                    action(arg1, arg2, arg3, arg4);
                }
                else
                {
                    throw new BroadcastException(string.Format("Broadcasting message \"{0}\" but listeners have a different signature than the broadcaster.", eventID));
                }
            }

            foreach (Delegate d in tmpDelete)
            {
                RemoveListener(d);
            }
        }
    }

    // Return a value
    public static void Broadcast<TResult>(string eventID)
    {
        // Func<TResult> string broadcast; the caller names TResult explicitly and results are
        // discarded.
        List<Delegate> tmpAll = new List<Delegate>();
        List<Delegate> tmpDelete = new List<Delegate>();

        List<Delegate> callbacks;
        if (m_StringListener.TryGetValue(eventID, out callbacks))
        {
            foreach (Delegate callback in callbacks)
            {
                if (callback.Target != null && callback.Target.ToString() == "null")
                    tmpDelete.Add(callback);
                else
                    tmpAll.Add(callback);
            }

            foreach (Delegate callback in tmpAll)
            {
                // This cast needs the stored listeners to be Func<TResult> with the same TResult.
                Func<TResult> func = callback as Func<TResult>;
                // MonoBehaviour methods returning IEnumerator are started as coroutines by method
                // name; every other Func is called directly.
                if (func != null)
                {
                    //check coroutine
                    if (func.Target is MonoBehaviour && func.Method.ReturnType == typeof(IEnumerator))
                    {
                        (func.Target as MonoBehaviour).StartCoroutine((func.Method.Name));
                    }
                    else
                    {
                        func();
                    }
                }
                else
                {
                    throw new BroadcastException(string.Format("Broadcasting message \"{0}\" but listeners have a different signature than the broadcaster.", eventID));
                }
            }

            foreach (Delegate d in tmpDelete)
            {
                // Stale listeners are purged from both tables after the loop.
                RemoveListener(d);
            }
        }
    }

    // Single parameter and return a value
    public static void Broadcast<T, TResult>(string eventID, T arg1)
    {
        // One-argument Func string broadcast, with the same coroutine handling as the
        // zero-argument form.
        List<Delegate> tmpAll = new List<Delegate>();
        List<Delegate> tmpDelete = new List<Delegate>();

        List<Delegate> callbacks;
        if (m_StringListener.TryGetValue(eventID, out callbacks))
        {
            foreach (Delegate callback in callbacks)
            {
                if (callback.Target != null && callback.Target.ToString() == "null")
                    tmpDelete.Add(callback);
                else
                    tmpAll.Add(callback);
            }

            foreach (Delegate callback in tmpAll)
            {
                Func<T, TResult> func = callback as Func<T, TResult>;
                // In the coroutine branch arg1 is forwarded through StartCoroutine(string,
                // object); otherwise the Func is called with arg1.
                if (func != null)
                {
                    //check coroutine
                    if (func.Target is MonoBehaviour && func.Method.ReturnType == typeof(IEnumerator))
                    {
                        (func.Target as MonoBehaviour).StartCoroutine((func.Method.Name), arg1);
                    }
                    else
                    {
                        func(arg1);
                    }
                }
                else
                {
                    throw new BroadcastException(string.Format("Broadcasting message \"{0}\" but listeners have a different signature than the broadcaster.", eventID));
                }
            }

            // Purge of stale listeners after all calls.
            foreach (Delegate d in tmpDelete)
            {
                RemoveListener(d);
            }
        }
    }

    // Two parameters and return a value
    public static void Broadcast<T1, T2, TResult>(string eventID, T1 arg1, T2 arg2)
    {
        // Two-argument Func string broadcast. It has no coroutine branch, so an IEnumerator result
        // is discarded without being iterated.
        List<Delegate> tmpAll = new List<Delegate>();
        List<Delegate> tmpDelete = new List<Delegate>();

        List<Delegate> callbacks;
        if (m_StringListener.TryGetValue(eventID, out callbacks))
        {
            foreach (Delegate callback in callbacks)
            {
                if (callback.Target != null && callback.Target.ToString() == "null")
                    tmpDelete.Add(callback);
                else
                    tmpAll.Add(callback);
            }

            foreach (Delegate callback in tmpAll)
            {
                // T1, T2 and TResult must match the stored Func exactly.
                Func<T1, T2, TResult> func = callback as Func<T1, T2, TResult>;
                if (func != null)
                {
                    func(arg1, arg2);
                }
                else
                {
                    throw new BroadcastException(string.Format("Broadcasting message \"{0}\" but listeners have a different signature than the broadcaster.", eventID));
                }
            }

            foreach (Delegate d in tmpDelete)
            {
                RemoveListener(d);
            }
        }
    }

    // Three parameters and return a value
    public static void Broadcast<T1, T2, T3, TResult>(string eventID, T1 arg1, T2 arg2, T3 arg3)
    {
        // Three-argument Func string broadcast, called directly.
        List<Delegate> tmpAll = new List<Delegate>();
        List<Delegate> tmpDelete = new List<Delegate>();

        List<Delegate> callbacks;
        if (m_StringListener.TryGetValue(eventID, out callbacks))
        {
            foreach (Delegate callback in callbacks)
            {
                if (callback.Target != null && callback.Target.ToString() == "null")
                    tmpDelete.Add(callback);
                else
                    tmpAll.Add(callback);
            }

            foreach (Delegate callback in tmpAll)
            {
                // A stored type other than Func<T1, T2, T3, TResult> throws BroadcastException.
                Func<T1, T2, T3, TResult> func = callback as Func<T1, T2, T3, TResult>;
                if (func != null)
                {
                    func(arg1, arg2, arg3);
                }
                else
                {
                    throw new BroadcastException(string.Format("Broadcasting message \"{0}\" but listeners have a different signature than the broadcaster.", eventID));
                }
            }

            foreach (Delegate d in tmpDelete)
            {
                RemoveListener(d);
            }
        }
    }

    // Four parameters and return a value
    public static void Broadcast<T1, T2, T3, T4, TResult>(string eventID, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
    {
        // Four-argument Func string broadcast, called directly.
        List<Delegate> tmpAll = new List<Delegate>();
        List<Delegate> tmpDelete = new List<Delegate>();

        List<Delegate> callbacks;
        if (m_StringListener.TryGetValue(eventID, out callbacks))
        {
            foreach (Delegate callback in callbacks)
            {
                if (callback.Target != null && callback.Target.ToString() == "null")
                    tmpDelete.Add(callback);
                else
                    tmpAll.Add(callback);
            }

            foreach (Delegate callback in tmpAll)
            {
                // A stored type other than Func<T1, T2, T3, T4, TResult> throws
                // BroadcastException.
                Func<T1, T2, T3, T4, TResult> func = callback as Func<T1, T2, T3, T4, TResult>;
                if (func != null)
                {
                    func(arg1, arg2, arg3, arg4);
                }
                else
                {
                    throw new BroadcastException(string.Format("Broadcasting message \"{0}\" but listeners have a different signature than the broadcaster.", eventID));
                }
            }

            // Stale listeners collected above are removed from every event, and any key left empty
            // is pruned.
            foreach (Delegate d in tmpDelete)
            {
                RemoveListener(d);
            }
        }
    }
}
