// Stand-in for the small Android clipboard plug-in (ClipBoard.ExportString): keeps the text and prints a line.
using UnityEngine;

public static class ClipBoard
{
	public static string text = string.Empty;

	public static void ExportString(string value)
	{
		text = value;
		Host.Print("Clipboard: " + value);
	}
}
