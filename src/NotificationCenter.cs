using System.Collections.Generic;

/// <summary>
/// A listener of one NotificationType.
/// </summary>
public delegate void OnNotificationDelegate(Notification note);

/// <summary>
/// Hands each posted notification to the listeners of its type, in the order they were added.
/// </summary>
public class NotificationCenter
{
	private static NotificationCenter instance;

	private Dictionary<NotificationType, List<OnNotificationDelegate>> listeners = new Dictionary<NotificationType, List<OnNotificationDelegate>>();

	public static NotificationCenter defaultCenter
	{
		get
		{
			if (instance == null)
			{
				instance = new NotificationCenter();
			}
			return instance;
		}
	}

	public void addListener(OnNotificationDelegate newListener, NotificationType type)
	{
		if (!listeners.ContainsKey(type))
		{
			listeners.Add(type, new List<OnNotificationDelegate>());
		}
		listeners[type].Add(newListener);
	}

	public void removeListener(OnNotificationDelegate listener, NotificationType type)
	{
		if (listeners.ContainsKey(type))
		{
			listeners[type].Remove(listener);
		}
	}

	public void postNotification(Notification note)
	{
		if (listeners.ContainsKey(note.Type))
		{
			// A copy is walked, so a listener may add or remove listeners while the post runs.
			foreach (OnNotificationDelegate listener in listeners[note.Type].ToArray())
			{
				listener(note);
			}
		}
	}
}
