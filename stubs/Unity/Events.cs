// Stand-in for Unity's UnityEngine.Events: UnityAction and UnityEvent, a list of listeners called
// in the order they were added.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		private readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			listeners.Add(call);
		}

		// Removes every registration of the given listener.
		public void RemoveListener(UnityAction call)
		{
			listeners.RemoveAll(l => l == call);
		}

		public void Invoke()
		{
			// A copy, so listeners may add or remove listeners while being called.
			foreach (UnityAction call in listeners.ToArray())
			{
				if (call != null)
					call();
			}
		}
	}
}
