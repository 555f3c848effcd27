using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start program: does the Unity engine's part on the stand-in engine. It builds the first
/// scene's objects, loads MainMenu, then runs one command a line from standard input.
/// </summary>
public static class Program
{
	private const float frameTime = 1f / 60f;

	private static List<Touch> touches = new List<Touch>();	// Delivered with the next frame.
	private static List<string> clicks = new List<string>();	// Delivered with the next frame.

	public static void Main()
	{
		// The listeners of these are parts of the larger game that are not in this code.
		NotificationType[] outside = { NotificationType.OnSpawnEnemy, NotificationType.OnSpawnMultipleEnemies, NotificationType.OnTouchedScreenAccel, NotificationType.OnTouchedScreenFire, NotificationType.OnSpeedUp };
		foreach (NotificationType type in outside)
		{
			NotificationCenter.defaultCenter.addListener(PrintNotification, type);
		}
		Scenes.Start();
		
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length > 0 && !line.StartsWith("#"))
			{
				Console.WriteLine("> " + line);
				Execute(line);
			}
		}
	}

	/// <summary>
	/// Runs one command; an unknown one or a bad argument is told and skipped.
	/// </summary>
	public static void Execute(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// kill and show take no argument, touch takes its own, the others one.
		bool bare = (words[0] == "kill" || words[0] == "show");
		float number = 0f;
		bool numeric = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
		switch ((words[0] == "touch" || (words.Length == 1) == bare) ? words[0] : "")
		{
			case "load":
				Application.LoadLevel(words[1]);
				break;
			case "wait":
				if (!numeric)
				{
					goto default;
				}
				for (int i = 0; i < Math.Round(number / frameTime); i++)
				{
					Frame();
				}
				break;
			case "touch":
				QueueTouch(words);
				break;
			case "click":
				clicks.Add(words[1]);
				break;
			case "answer":
				if (words[1] != "yes" && words[1] != "no")
				{
					goto default;
				}
				if (!AndroidPopUp.Answer(words[1] == "yes" ? AndroidDialogResult.YES : AndroidDialogResult.NO))
				{
					Console.WriteLine("no dialog is open");
				}
				break;
			case "platform":
				RuntimePlatform platform;
				if (!Enum.TryParse(words[1], out platform))
				{
					goto default;
				}
				Application.platform = platform;
				break;
			case "badge":
				if (!numeric)
				{
					goto default;
				}
				Playhaven.ReportBadgeCount((int)number);
				break;
			case "hit":
				PlayerControls airplane = Engine.Objects.Select(o => o.GetComponent<PlayerControls>()).FirstOrDefault(p => p != null);
				if (!numeric || airplane == null)
				{
					goto default;
				}
				airplane.ReceiveDamage(number);
				break;
			case "kill":
				NotificationCenter.defaultCenter.postNotification(new Notification(NotificationType.OnEnemyDestroyed));
				break;
			case "show":
				Show();
				break;
			default:
				Console.WriteLine("cannot run: " + line);
				break;
		}
	}

	private static void Frame()
	{
		string[] clicked = clicks.ToArray();
		clicks.Clear();
		Touch[] touched = touches.ToArray();
		touches.Clear();
		Engine.Step(frameTime, touched, () => Array.ForEach(clicked, UICamera.Click));
	}

	/// <summary>
	/// touch X Y began|ended [FINGER]
	/// </summary>
	private static void QueueTouch(string[] words)
	{
		float x = 0f, y = 0f;
		int finger = 0;
		bool valid = (words.Length == 4 || words.Length == 5)
			&& float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
			&& float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y)
			&& (words[3] == "began" || words[3] == "ended")
			&& (words.Length == 4 || int.TryParse(words[4], out finger));
		if (valid)
		{
			touches.Add(new Touch { fingerId = finger, position = new Vector3(x, y, 0), phase = (words[3] == "began") ? TouchPhase.Began : TouchPhase.Ended });
		}
		else
		{
			Console.WriteLine("cannot run: " + string.Join(" ", words));
		}
	}

	/// <summary>
	/// The loaded scene, then what each active object shows.
	/// </summary>
	private static void Show()
	{
		Console.WriteLine("scene " + Engine.LoadedScene);
		foreach (GameObject o in Engine.Objects.Where(o => o.activeInHierarchy))
		{
			string shown = "";
			UILabel label = o.GetComponent<UILabel>();
			UISprite sprite = o.GetComponent<UISprite>();
			UIWidget widget = o.GetComponent<UIWidget>();
			Camera camera = o.GetComponent<Camera>();
			shown += (label != null) ? " text=\"" + label.text + "\"" : "";
			shown += (sprite != null) ? " fill=" + Number(sprite.fillAmount) : "";
			shown += (widget != null) ? " alpha=" + Number(widget.alpha) : "";
			shown += (camera != null) ? " fov=" + Number(camera.fieldOfView) : "";
			if (shown.Length > 0)
			{
				Console.WriteLine("  " + o.name + ":" + shown);
			}
		}
	}

	private static string Number(float value)
	{
		return value.ToString("0.##", CultureInfo.InvariantCulture);
	}

	private static void PrintNotification(Notification note)
	{
		string value = "";
		if (note is BoolNotification)
		{
			value = " " + ((BoolNotification)note).varBool.ToString().ToLower();
		}
		else if (note is FloatNotification)
		{
			value = " " + Number(((FloatNotification)note).varFloat);
		}
		Console.WriteLine("notification " + note.Type + value);
	}
}
