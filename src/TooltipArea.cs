/*
 * Defines regions that supply tooltip text and an anchor offset. BaseTooltipArea declares GetText,
 * SimpleTooltipArea returns a fixed string, and LocalizedTooltipArea looks its text up by a
 * LocalizationTag. The localized variant's buttons step that tag through the list from
 * EnumUtils.List by ±1 or ±10, passing the shifted index to GetLooped.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class BaseTooltipArea : MonoBehaviour {
	
	[PositionHandle(Space.Self)]
	public Vector3 tooltipAnchor;


	public abstract string GetText();
}
public class LocalizedTooltipArea : BaseTooltipArea {

	[EnumSubmenus(2, "_", null, null)]
	public LocalizationTag localizedTooltip;
	
	[Buttons("-10","Minus10","-1","Minus","+1","Plus","+10","Plus10")]
	public Nothing buttons;

	public void Minus10 () {
		List<LocalizationTag> tags = EnumUtils.List<LocalizationTag>();
		// IndexOf returns -1 for a tag that is not in the list, so the step then starts from -1.
		int i = tags.IndexOf(this.localizedTooltip);
		this.localizedTooltip = tags.GetLooped(i - 10);
	}
	public void Minus () {
		List<LocalizationTag> tags = EnumUtils.List<LocalizationTag>();
		int i = tags.IndexOf(this.localizedTooltip);
		this.localizedTooltip = tags.GetLooped(i-1);
	}
	public void Plus10 () {
		List<LocalizationTag> tags = EnumUtils.List<LocalizationTag>();
		int i = tags.IndexOf(this.localizedTooltip);
		this.localizedTooltip = tags.GetLooped(i+10);
	}
	public void Plus () {
		List<LocalizationTag> tags = EnumUtils.List<LocalizationTag>();
		int i = tags.IndexOf(this.localizedTooltip);
		this.localizedTooltip = tags.GetLooped(i+1);
	}
	
	public override string GetText() {
		return Localization.GetText(localizedTooltip);
	}
}
public class SimpleTooltipArea : BaseTooltipArea {
	[TextArea(3,10)]
	public string tooltip;

	public override string GetText() {
		return this.tooltip;
	}
}
