// Stand-in for UnionAssets.FLE, the event dispatcher of the dialog and Google Play plug-ins:
// listeners by event name, and an event's dispatcher and data.
using System.Collections.Generic;
using System.Linq;

namespace UnionAssets.FLE
{
	public delegate void DataEventHandlerFunction(CEvent e);

	public class CEvent
	{
		public string name;
		public EventDispatcher dispatcher;
		public object data;
	}

	public class EventDispatcher
	{
		private Dictionary<string, List<DataEventHandlerFunction>> listeners = new Dictionary<string, List<DataEventHandlerFunction>>();

		public void addEventListener(string eventName, DataEventHandlerFunction handler)
		{
			if (!listeners.ContainsKey(eventName))
			{
				listeners[eventName] = new List<DataEventHandlerFunction>();
			}
			listeners[eventName].Add(handler);
		}

		public void removeEventListener(string eventName, DataEventHandlerFunction handler)
		{
			if (listeners.ContainsKey(eventName))
			{
				listeners[eventName].Remove(handler);
			}
		}

		public void dispatch(string eventName, object data)
		{
			if (listeners.ContainsKey(eventName))
			{
				CEvent e = new CEvent { name = eventName, dispatcher = this, data = data };
				foreach (DataEventHandlerFunction handler in listeners[eventName].ToList())
				{
					handler(e);
				}
			}
		}
	}
}
