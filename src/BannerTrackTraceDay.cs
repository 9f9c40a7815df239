/*
 * One day cell of a shipment's track-and-trace banner. OnEvent moves the stored status through the
 * extension state machine and shows the icon for the track-and-trace-adjusted result. Clear resets
 * the status to None at inactive alpha. The localization tag comes from the same adjusted status
 * as the icon, so label and icon stay consistent.
 */
using UnityEngine;
using UnityEngine.UI;

public class BannerTrackTraceDay : MonoBehaviour
{
	[Header("Settings")]
	public float inactiveAlpha = 0.3f;

	[Header("State")]
	public BannerTrackTraceStatus status;
	public Color colorWithinRange;
	public Color colorOutsideRange;

	[Header("References")]
	public Image image;
	public LocalizedTooltipArea tooltipArea;

	public void SetWithinRange(bool withinRange)
	{
		float a = image.color.a;
		// The current alpha is read first and passed to seta along with the chosen range color.
		image.color = (withinRange ? colorWithinRange : colorOutsideRange).seta(a);
	}

	public void Clear()
	{
		status = BannerTrackTraceStatus.None;
		image.sprite = IconManager.GetBannerTrackAndTraceIcon(status);
		image.color = image.color.seta(inactiveAlpha);
	}

	public void OnEvent(BannerTrackTraceEvent shipmentEvent, bool trackTraceEnabled)
	{
		BannerTrackTraceStatus previousStatus = status;
		status = status.GetStatusAfterEvent(shipmentEvent);
		// Fail has no outgoing transitions, so once reached every later event keeps it Fail until
		// Clear is called.
		if (status == BannerTrackTraceStatus.Fail)
		{
			Debug.LogError("Could not add event (" + shipmentEvent + ") to status " + previousStatus);
		}
		// Any event, even None, makes the day fully opaque again after Clear.
		image.color = image.color.seta(1f);
		image.sprite = IconManager.GetBannerTrackAndTraceIcon(status.GetStatusAfterTT(trackTraceEnabled));
	}

	public LocalizationTag GetLocalizationTag(bool trackTraceEnabled)
	{
		// The tag is 17800 plus the enum's integer value, so tag numbering must follow the enum's
		// order.
		return (LocalizationTag)(17800 + (int)status.GetStatusAfterTT(trackTraceEnabled));
	}
}
