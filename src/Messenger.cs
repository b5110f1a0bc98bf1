using System;
using System.Collections.Generic;



	/// <summary>
	/// Typed front end over the table shared with MessengerInternal. Every arity writes to that one
	/// dictionary, so each event name can hold only one delegate signature.
	/// </summary>
	public static class Messenger<T> {
		private static Dictionary<string, Delegate> eventTable = MessengerInternal.eventTable;

		public static void AddListener(string eventType, Callback<T> handler) {
			MessengerInternal.OnListenerAdding(eventType, handler);
			// The indexer read needs an entry for eventType to exist already. The cast throws if
			// the stored delegate has a different signature.
			eventTable[eventType] = (Callback<T>)eventTable[eventType] + handler;
		}

		public static void RemoveListener(string eventType, Callback<T> handler) {
			MessengerInternal.OnListenerRemoving(eventType, handler);
			// Removing the last handler leaves a null delegate here. OnListenerRemoved runs after
			// this, so it sees that result.
			eventTable[eventType] = (Callback<T>)eventTable[eventType] - handler;
			MessengerInternal.OnListenerRemoved(eventType);
		}

		public static void Broadcast(string eventType, T arg1) {
			Broadcast(eventType, arg1, MessengerInternal.DEFAULT_MODE);
		}

		public static void Broadcast(string eventType, T arg1, MessengerMode mode) {
			MessengerInternal.OnBroadcasting(eventType, mode);
			Delegate d;
			// An event with no entry is ignored silently. A null entry, or one of another
			// signature, throws instead.
			if (eventTable.TryGetValue(eventType, out d)) {
				Callback<T> callback = d as Callback<T>;
				
				if (callback != null) {
					callback(arg1);
				} else {
					throw MessengerInternal.CreateBroadcastSignatureException(eventType);
				}
			}
		}
	}

	/// <summary>
	/// Same pattern as Messenger&lt;T&gt;, with two arguments.
	/// </summary>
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

	/// <summary>
	/// Same pattern as Messenger&lt;T&gt;, with three arguments.
	/// </summary>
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
