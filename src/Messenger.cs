/*
 * A string-keyed event bus: handlers taking zero to three arguments are stored per event name in
 * one shared dictionary, and broadcasts call them synchronously. Before each front end changes the
 * table, it runs a check in MessengerInternal. Adding creates the entry and requires the same
 * delegate type as the handlers already there. Removing requires an existing entry of that type,
 * and the entry is dropped once empty. Broadcasting applies the mode check, then casts the stored
 * delegate to the caller's exact signature and throws if it does not match.
 */
using System;
using System.Collections.Generic;

	/// <summary>
	/// These are the handler signatures for zero to three arguments. The checks compare exact
	/// delegate types, so Callback&lt;int&gt; and Callback&lt;string&gt; count as different
	/// signatures.
	/// </summary>
	public delegate void Callback();
	public delegate void Callback<T>(T arg1);
	public delegate void Callback<T, U>(T arg1, U arg2);
	public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);

	/// <summary>
	/// DONT_REQUIRE_LISTENER ignores a broadcast that no one has ever listened to; REQUIRE_LISTENER
	/// throws for it.
	/// </summary>
	public enum MessengerMode {
		DONT_REQUIRE_LISTENER,
		REQUIRE_LISTENER,
	}

	/// <summary>
	/// The one event table every arity shares, and the checks each front end runs around it.
	/// </summary>
	public static class MessengerInternal {
		/// <summary>
		/// Maps each event name to the combined multicast delegate of its handlers. Every front end
		/// points its own eventTable field at this one instance, so an event registered through
		/// Messenger&lt;int&gt; is also seen by plain Messenger, which then rejects it through the
		/// type checks.
		/// </summary>
		static public readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();
		/// <summary>
		/// The Broadcast overloads without a mode use this, so by default an event with no entry is
		/// skipped without error.
		/// </summary>
		static public readonly MessengerMode DEFAULT_MODE = MessengerMode.DONT_REQUIRE_LISTENER;

		/// <summary>
		/// Creates the event's entry, and refuses a handler whose signature differs from the one
		/// the event already holds.
		/// </summary>
		static public void OnListenerAdding(string eventType, Delegate listenerBeingAdded) {
			// The null placeholder lets the caller read eventTable[eventType] and combine onto it;
			// adding a delegate to null yields that delegate.
			if (!eventTable.ContainsKey(eventType)) {
				eventTable.Add(eventType, null);
			}

			Delegate d = eventTable[eventType];
			// Example: an event holding a Callback, followed by Messenger<int>.AddListener on the
			// same name, compares Callback with Callback`1 and throws, leaving the entry
			// unchanged.
			if (d != null && d.GetType() != listenerBeingAdded.GetType()) {
				throw new ListenerException(string.Format("Event {0} holds {1} handlers; a {2} handler can't join them.", eventType, d.GetType().Name, listenerBeingAdded.GetType().Name));
			}
		}

		/// <summary>
		/// Runs before the subtraction, so a failed check leaves the table as it was. A handler of
		/// the right type that was never added passes these checks, and the subtraction then leaves
		/// the delegate unchanged.
		/// </summary>
		static public void OnListenerRemoving(string eventType, Delegate listenerBeingRemoved) {
			if (eventTable.ContainsKey(eventType)) {
				Delegate d = eventTable[eventType];

				if (d == null) {
					throw new ListenerException(string.Format("Event {0} has no handlers left to remove.", eventType));
				} else if (d.GetType() != listenerBeingRemoved.GetType()) {
					throw new ListenerException(string.Format("Event {0} holds {1} handlers; a {2} handler can't be removed from it.", eventType, d.GetType().Name, listenerBeingRemoved.GetType().Name));
				}
			} else {
				throw new ListenerException(string.Format("Event {0} was never listened to, so there is nothing to remove.", eventType));
			}
		}

		/// <summary>
		/// Clears away the null entry that removing the last handler leaves.
		/// </summary>
		static public void OnListenerRemoved(string eventType) {
			// The indexer cannot miss here because OnListenerRemoving has already thrown for a
			// missing key. Dropping the key makes a later REQUIRE_LISTENER broadcast of this event
			// throw.
			if (eventTable[eventType] == null) {
				eventTable.Remove(eventType);
			}
		}

		static public void OnBroadcasting(string eventType, MessengerMode mode) {
			// Only the presence of a key is checked here; each Broadcast checks the signature
			// after its lookup.
			if (mode == MessengerMode.REQUIRE_LISTENER && !eventTable.ContainsKey(eventType)) {
				throw new BroadcastException(string.Format("Event {0} was sent, but nothing listens to it.", eventType));
			}
		}

		static public BroadcastException CreateBroadcastSignatureException(string eventType) {
			return new BroadcastException(string.Format("Event {0} was sent with arguments its handlers don't take.", eventType));
		}

		public class BroadcastException : Exception {
			public BroadcastException(string msg)
				: base(msg) {
			}
		}

		public class ListenerException : Exception {
			public ListenerException(string msg)
				: base(msg) {
			}
		}
	}

	/// <summary>
	/// Front end for events without arguments, over the same table.
	/// </summary>
	public static class Messenger {
		private static Dictionary<string, Delegate> eventTable = MessengerInternal.eventTable;

		public static void AddListener(string eventType, Callback handler) {
			MessengerInternal.OnListenerAdding(eventType, handler);
			// The cast turns the stored Delegate back into Callback so that + combines them. A
			// handler added twice sits in the invocation list twice and runs twice per broadcast.
			eventTable[eventType] = (Callback)eventTable[eventType] + handler;
		}

		public static void RemoveListener(string eventType, Callback handler) {
			MessengerInternal.OnListenerRemoving(eventType, handler);
			// Subtracting the last handler yields null, which OnListenerRemoved then deletes along
			// with the key.
			eventTable[eventType] = (Callback)eventTable[eventType] - handler;
			MessengerInternal.OnListenerRemoved(eventType);
		}

		public static void Broadcast(string eventType) {
			Broadcast(eventType, MessengerInternal.DEFAULT_MODE);
		}

		public static void Broadcast(string eventType, MessengerMode mode) {
			MessengerInternal.OnBroadcasting(eventType, mode);
			Delegate d;
			// With no entry, which is only possible in DONT_REQUIRE_LISTENER mode after the check
			// above, the broadcast does nothing.
			if (eventTable.TryGetValue(eventType, out d)) {
				// as yields null when the event holds handlers of another arity or other type
				// arguments, and this is reported as a BroadcastException instead of an invalid
				// cast.
				Callback callback = d as Callback;

				if (callback != null) {
					// Handlers run in the order they were added; an exception from one stops the
					// rest and reaches the caller.
					callback();
				} else {
					throw MessengerInternal.CreateBroadcastSignatureException(eventType);
				}
			}
		}
	}



	public static class Messenger<T> {
		private static Dictionary<string, Delegate> eventTable = MessengerInternal.eventTable;

		public static void AddListener(string eventType, Callback<T> handler) {
			MessengerInternal.OnListenerAdding(eventType, handler);
			eventTable[eventType] = (Callback<T>)eventTable[eventType] + handler;
		}

		public static void RemoveListener(string eventType, Callback<T> handler) {
			MessengerInternal.OnListenerRemoving(eventType, handler);
			eventTable[eventType] = (Callback<T>)eventTable[eventType] - handler;
			MessengerInternal.OnListenerRemoved(eventType);
		}

		public static void Broadcast(string eventType, T arg1) {
			Broadcast(eventType, arg1, MessengerInternal.DEFAULT_MODE);
		}

		public static void Broadcast(string eventType, T arg1, MessengerMode mode) {
			MessengerInternal.OnBroadcasting(eventType, mode);
			Delegate d;
			if (eventTable.TryGetValue(eventType, out d)) {
				// For example, Messenger<int>.Broadcast on an event whose handlers are
				// Callback<float> fails here, because T must match exactly.
				Callback<T> callback = d as Callback<T>;
				
				if (callback != null) {
					callback(arg1);
				} else {
					throw MessengerInternal.CreateBroadcastSignatureException(eventType);
				}
			}
		}
	}

	public static class Messenger<T, U> {
		private static Dictionary<string, Delegate> eventTable = MessengerInternal.eventTable;
		
		public static void AddListener(string eventType, Callback<T, U> handler) {
			MessengerInternal.OnListenerAdding(eventType, handler);
			eventTable[eventType] = (Callback<T, U>)eventTable[eventType] + handler;
		}

		public static void RemoveListener(string eventType, Callback<T, U> handler) {
			MessengerInternal.OnListenerRemoving(eventType, handler);
			eventTable[eventType] = (Callback<T, U>)eventTable[eventType] - handler;
			MessengerInternal.OnListenerRemoved(eventType);
		}

		public static void Broadcast(string eventType, T arg1, U arg2) {
			Broadcast(eventType, arg1, arg2, MessengerInternal.DEFAULT_MODE);
		}

		public static void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode) {
			MessengerInternal.OnBroadcasting(eventType, mode);
			Delegate d;
			if (eventTable.TryGetValue(eventType, out d)) {
				Callback<T, U> callback = d as Callback<T, U>;
				
				if (callback != null) {
					callback(arg1, arg2);
				} else {
					throw MessengerInternal.CreateBroadcastSignatureException(eventType);
				}
			}
		}
	}

	public static class Messenger<T, U, V> {
		private static Dictionary<string, Delegate> eventTable = MessengerInternal.eventTable;
		
		public static void AddListener(string eventType, Callback<T, U, V> handler) {
			MessengerInternal.OnListenerAdding(eventType, handler);
			eventTable[eventType] = (Callback<T, U, V>)eventTable[eventType] + handler;
		}

		public static void RemoveListener(string eventType, Callback<T, U, V> handler) {
			MessengerInternal.OnListenerRemoving(eventType, handler);
			eventTable[eventType] = (Callback<T, U, V>)eventTable[eventType] - handler;
			MessengerInternal.OnListenerRemoved(eventType);
		}

		public static void Broadcast(string eventType, T arg1, U arg2, V arg3) {
			Broadcast(eventType, arg1, arg2, arg3, MessengerInternal.DEFAULT_MODE);
		}

		public static void Broadcast(string eventType, T arg1, U arg2, V arg3, MessengerMode mode) {
			MessengerInternal.OnBroadcasting(eventType, mode);
			Delegate d;
			if (eventTable.TryGetValue(eventType, out d)) {
				Callback<T, U, V> callback = d as Callback<T, U, V>;

				if (callback != null) {
					callback(arg1, arg2, arg3);
				} else {
					throw MessengerInternal.CreateBroadcastSignatureException(eventType);
				}
			}
		}
	}
