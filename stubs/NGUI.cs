// Stand-in for NGUI, the widget kit: the widgets, buttons, toggle, tweens and UICamera's click
// delivery that the game's scripts use. Nothing is drawn; the start program's show prints the
// widgets.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int width = 100;
	public int height = 100;
	public float alpha = 1f;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
}

public class UIPanel : MonoBehaviour
{
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;	// A disabled button takes no click.
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		EventDelegate.Execute(onClick);
	}
}

public class UIToggle : MonoBehaviour
{
	private bool state;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	/// <summary>
	/// Setting a new value runs onChange.
	/// </summary>
	public bool value
	{
		get { return state; }
		set
		{
			if (state != value)
			{
				state = value;
				EventDelegate.Execute(onChange);
			}
		}
	}

	void OnClick()
	{
		value = !value;
	}
}

public class EventDelegate
{
	public delegate void Callback();

	private Callback callback;

	public EventDelegate(Callback callback)
	{
		this.callback = callback;
	}

	public static void Add(List<EventDelegate> list, Callback callback)
	{
		list.Add(new EventDelegate(callback));
	}

	public static void Remove(List<EventDelegate> list, Callback callback)
	{
		list.RemoveAll(d => d.callback == callback);
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToList())
		{
			d.callback();
		}
	}
}

public static class UICamera
{
	public class MouseOrTouch
	{
		public GameObject current;
	}

	public static GameObject genericEventHandler;	// Gets every event as well.
	public static MouseOrTouch currentTouch;

	/// <summary>
	/// A click on the active object of that name: OnClick goes to its behaviours and to
	/// genericEventHandler. Where no active, enabled button has that name it is a click on an
	/// empty part of the screen, which only genericEventHandler gets.
	/// </summary>
	public static void Click(string name)
	{
		GameObject target = GameObject.Find(name);
		UIButton button = (target == null) ? null : target.GetComponent<UIButton>();
		if (button != null && !button.isEnabled)
		{
			target = null;
		}
		currentTouch = new MouseOrTouch { current = target };
		if (target != null)
		{
			target.SendMessage("OnClick");
		}
		if (genericEventHandler != null && genericEventHandler != target)
		{
			genericEventHandler.SendMessage("OnClick");
		}
	}
}

/// <summary>
/// Plays while enabled, from the start to the end over duration; then disables itself and runs
/// onFinished.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private float factor;

	public void PlayForward()
	{
		enabled = true;
	}

	public void ResetToBeginning()
	{
		factor = 0f;
		Sample(0f);
	}

	protected abstract void Sample(float factor);

	protected void Update()
	{
		factor = Mathf.Clamp01(factor + Time.deltaTime / duration);
		Sample(factor);
		if (factor >= 1f)
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void Sample(float factor)
	{
		GetComponent<UIWidget>().alpha = from + (to - from) * factor;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float factor)
	{
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = new Vector3(1, 1, 1);
	public Vector3 to = new Vector3(1, 1, 1);

	protected override void Sample(float factor)
	{
		transform.localScale = Vector3.Lerp(from, to, factor);
	}
}

public static class NGUITools
{
	public static void Destroy(Object obj)
	{
		Object.Destroy(obj);
	}
}
