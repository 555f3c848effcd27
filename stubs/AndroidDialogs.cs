// Stand-in for the Android dialog plug-in: a dialog or message prints its title and text and stays
// open until the start program answers; the answer dispatches "complete" with the result.
using System;
using UnionAssets.FLE;

public enum AndroidDialogResult
{
	YES,
	NO
}

public class AndroidPopUp : EventDispatcher
{
	internal static AndroidPopUp open;

	protected static T Open<T>(T popUp, string title, string message) where T : AndroidPopUp
	{
		Console.WriteLine("dialog \"" + title + "\": " + message);
		open = popUp;
		return popUp;
	}

	/// <summary>
	/// Answers the open dialog or message; false when none is open.
	/// </summary>
	public static bool Answer(AndroidDialogResult result)
	{
		AndroidPopUp answered = open;
		open = null;
		if (answered != null)
		{
			answered.dispatch("complete", result);
		}
		return answered != null;
	}
}

public class AndroidDialog : AndroidPopUp
{
	public static AndroidDialog Create(string title, string message)
	{
		return Open(new AndroidDialog(), title, message);
	}
}

public class AndroidMessage : AndroidPopUp
{
	public static AndroidMessage Create(string title, string message)
	{
		return Open(new AndroidMessage(), title, message);
	}
}
