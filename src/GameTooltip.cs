/*
 * On hover, shows the localized text for key if it exists, or else the plain tooltip string; hides
 * the tooltip when show is false.
 */
using UnityEngine;

public class GameTooltip : MonoBehaviour 
{
	public string key = string.Empty;
	public string tooltip = string.Empty;

	void OnTooltip (bool show)
	{
		if (show)
		{
			if (Localization.Exists(key))
			{
				UITooltip.Show(Localization.Get(key));
			}
			else
			{
				UITooltip.Show(tooltip);
			}
		}
		else UITooltip.Hide ();
	}
}
