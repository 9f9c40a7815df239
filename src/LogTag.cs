/*
 * Toggle for one log tag whose on/off choice is stored in OPrefs under "LogTag_" plus the tag
 * name; tags that are off are dimmed to 0.55 alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogTag : MonoBehaviour
{
	public string tagName;
	public bool active = true;

	public Text tagField;
	public CanvasGroup group;


	public void Setup(string tag)
	{
		// A missing key is written as 1, so new tags start active.
		if(!OPrefs.HasKey("LogTag_"+tag))
			OPrefs.SetInt("LogTag_"+tag, 1);

		active = OPrefs.GetInt("LogTag_"+tag) == 1;
		group.alpha = active ? 1 : 0.55f;
		
		tagName = tag;
		tagField.text = tagName;

		this.name = "Log Tag \"" + tag + "\"";
	}

	public void OnClick()
	{
		active = !active;
		group.alpha = active ? 1 : 0.55f;
		OPrefs.SetInt("LogTag_"+tagName, active ? 1 : 0);
	}
}
