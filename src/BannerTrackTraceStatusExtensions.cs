/// <summary>
/// Two pure functions over the banner status enum. GetStatusAfterEvent is a state machine in which
/// each shipment event can extend the status along one of three routes (port, north or south), each
/// ending at the destination. An event keeps the status when it is None or repeats the latest step,
/// and returns Fail when it comes out of order. GetStatusAfterTT maps the detailed status to the
/// one displayed: almost unchanged with track and trace on, collapsed into a few coarse stages with
/// it off. BannerTrackTraceDay calls the first on each event and the second for its icon and label.
/// </summary>
public static class BannerTrackTraceStatusExtensions
{
	/// <summary>
	/// Maps a detailed status to the displayed one. For example,
	/// PickupPort_DeliverNorth_PickupNorth becomes PickupPort when tracking is off and stays
	/// unchanged when it is on.
	/// </summary>
	public static BannerTrackTraceStatus GetStatusAfterTT(this BannerTrackTraceStatus status, bool trackTraceEnabled)
	{
		if (trackTraceEnabled)
		{
			// This is the only change made with tracking on: the untracked en-route status is
			// upgraded to its tracked form.
			if (status == BannerTrackTraceStatus.EnRoute_noTT)
			{
				return BannerTrackTraceStatus.EnRoute_TT;
			}
			return status;
		}
		// Without tracking, the result is always one of five values: None, Fail, EnRoute_noTT,
		// PickupPort or DeliverDesti.
		switch (status)
		{
		case BannerTrackTraceStatus.Fail:
		case BannerTrackTraceStatus.None:
			return status;
		case BannerTrackTraceStatus.EnRoute_noTT:
		case BannerTrackTraceStatus.EnRoute_TT:
			return BannerTrackTraceStatus.EnRoute_noTT;
		// North and south legs without a port pickup show as plain en route, so their progress
		// stays hidden until the destination is reached.
		case BannerTrackTraceStatus.DeliverNorth:
		case BannerTrackTraceStatus.DeliverNorth_PickupNorth:
		case BannerTrackTraceStatus.PickupNorth:
		case BannerTrackTraceStatus.DeliverSouth:
		case BannerTrackTraceStatus.DeliverSouth_PickupSouth:
		case BannerTrackTraceStatus.PickupSouth:
			return BannerTrackTraceStatus.EnRoute_noTT;
		// Any chain that began with the port pickup shows as PickupPort until the destination
		// delivery.
		case BannerTrackTraceStatus.PickupPort:
		case BannerTrackTraceStatus.PickupPort_DeliverNorth:
		case BannerTrackTraceStatus.PickupPort_DeliverNorth_PickupNorth:
		case BannerTrackTraceStatus.PickupPort_DeliverSouth:
		case BannerTrackTraceStatus.PickupPort_DeliverSouth_PickupSouth:
			return BannerTrackTraceStatus.PickupPort;
		// Every chain ending in DeliverDesti shows as delivered, whichever route it took.
		case BannerTrackTraceStatus.PickupPort_DeliverDesti:
		case BannerTrackTraceStatus.DeliverDesti:
		case BannerTrackTraceStatus.PickupPort_DeliverNorth_PickupNorth_DeliverDesti:
		case BannerTrackTraceStatus.DeliverNorth_PickupNorth_DeliverDesti:
		case BannerTrackTraceStatus.PickupNorth_DeliverDesti:
		case BannerTrackTraceStatus.PickupPort_DeliverSouth_PickupSouth_DeliverDesti:
		case BannerTrackTraceStatus.DeliverSouth_PickupSouth_DeliverDesti:
		case BannerTrackTraceStatus.PickupSouth_DeliverDesti:
			return BannerTrackTraceStatus.DeliverDesti;
		// Any status value not listed above displays as Fail.
		default:
			return BannerTrackTraceStatus.Fail;
		}
	}

	/// <summary>
	/// Returns the status after applying one event. The input enum value is not changed, so callers
	/// must store the result, as BannerTrackTraceDay.OnEvent does.
	/// </summary>
	public static BannerTrackTraceStatus GetStatusAfterEvent(this BannerTrackTraceStatus status, BannerTrackTraceEvent ttEvent)
	{
		switch (status)
		{
		// From the starting statuses, any event other than None starts a route. A route may
		// therefore begin at its north or south pickup without a prior delivery there.
		case BannerTrackTraceStatus.None:
		case BannerTrackTraceStatus.EnRoute_noTT:
		case BannerTrackTraceStatus.EnRoute_TT:
			switch (ttEvent)
			{
			case BannerTrackTraceEvent.None:
				return status;
			case BannerTrackTraceEvent.PickupPort:
				return BannerTrackTraceStatus.PickupPort;
			// An EnRoute event gives the tracked en-route status even when the current one is
			// EnRoute_noTT.
			case BannerTrackTraceEvent.EnRoute:
				return BannerTrackTraceStatus.EnRoute_TT;
			case BannerTrackTraceEvent.DeliverNorth:
				return BannerTrackTraceStatus.DeliverNorth;
			case BannerTrackTraceEvent.PickupNorth:
				return BannerTrackTraceStatus.PickupNorth;
			case BannerTrackTraceEvent.DeliverSouth:
				return BannerTrackTraceStatus.DeliverSouth;
			case BannerTrackTraceEvent.PickupSouth:
				return BannerTrackTraceStatus.PickupSouth;
			case BannerTrackTraceEvent.DeliverDesti:
				return BannerTrackTraceStatus.DeliverDesti;
			}
			// Reached only for an event value not listed above; the break leads to the Fail
			// returned at the end.
			break;
		// After the port pickup, only a delivery can follow.
		case BannerTrackTraceStatus.PickupPort:
			switch (ttEvent)
			{
			case BannerTrackTraceEvent.None:
			case BannerTrackTraceEvent.EnRoute:
			case BannerTrackTraceEvent.PickupPort:
				return status;
			case BannerTrackTraceEvent.DeliverNorth:
				return BannerTrackTraceStatus.PickupPort_DeliverNorth;
			case BannerTrackTraceEvent.DeliverSouth:
				return BannerTrackTraceStatus.PickupPort_DeliverSouth;
			case BannerTrackTraceEvent.DeliverDesti:
				return BannerTrackTraceStatus.PickupPort_DeliverDesti;
			// Picking up at north or south straight after the port pickup skips the matching
			// delivery, so it fails.
			case BannerTrackTraceEvent.PickupNorth:
			case BannerTrackTraceEvent.PickupSouth:
				return BannerTrackTraceStatus.Fail;
			}
			break;
		// Statuses ending in DeliverDesti are terminal: only None or a repeated DeliverDesti keeps
		// them, and any other event fails.
		case BannerTrackTraceStatus.PickupPort_DeliverDesti:
			switch (ttEvent)
			{
			case BannerTrackTraceEvent.None:
			case BannerTrackTraceEvent.DeliverDesti:
				return status;
			case BannerTrackTraceEvent.EnRoute:
			case BannerTrackTraceEvent.PickupPort:
			case BannerTrackTraceEvent.DeliverNorth:
			case BannerTrackTraceEvent.PickupNorth:
			case BannerTrackTraceEvent.DeliverSouth:
			case BannerTrackTraceEvent.PickupSouth:
				return BannerTrackTraceStatus.Fail;
			}
			break;
		case BannerTrackTraceStatus.DeliverDesti:
			switch (ttEvent)
			{
			case BannerTrackTraceEvent.None:
			case BannerTrackTraceEvent.DeliverDesti:
				return status;
			case BannerTrackTraceEvent.EnRoute:
			case BannerTrackTraceEvent.PickupPort:
			case BannerTrackTraceEvent.DeliverNorth:
			case BannerTrackTraceEvent.PickupNorth:
			case BannerTrackTraceEvent.DeliverSouth:
			case BannerTrackTraceEvent.PickupSouth:
				return BannerTrackTraceStatus.Fail;
			}
			break;
		// Within a route, None, EnRoute and a repeat of the last step keep the status; only the
		// next step of the same route advances it.
		case BannerTrackTraceStatus.PickupPort_DeliverNorth:
			switch (ttEvent)
			{
			case BannerTrackTraceEvent.None:
			case BannerTrackTraceEvent.EnRoute:
			case BannerTrackTraceEvent.DeliverNorth:
				return status;
			case BannerTrackTraceEvent.PickupNorth:
				return BannerTrackTraceStatus.PickupPort_DeliverNorth_PickupNorth;
			// Jumping ahead to the destination, or switching to the south route before the north
			// pickup, fails.
			case BannerTrackTraceEvent.PickupPort:
			case BannerTrackTraceEvent.DeliverSouth:
			case BannerTrackTraceEvent.PickupSouth:
			case BannerTrackTraceEvent.DeliverDesti:
				return BannerTrackTraceStatus.Fail;
			}
			break;
		// Worked trace: PickupPort, DeliverNorth, PickupNorth and DeliverDesti applied to None
		// pass through PickupPort and PickupPort_DeliverNorth, then this status, and end at its
		// DeliverDesti form.
		case BannerTrackTraceStatus.PickupPort_DeliverNorth_PickupNorth:
			switch (ttEvent)
			{
			case BannerTrackTraceEvent.None:
			case BannerTrackTraceEvent.EnRoute:
			case BannerTrackTraceEvent.PickupNorth:
				return status;
			case BannerTrackTraceEvent.DeliverDesti:
				return BannerTrackTraceStatus.PickupPort_DeliverNorth_PickupNorth_DeliverDesti;
			case BannerTrackTraceEvent.PickupPort:
			case BannerTrackTraceEvent.DeliverNorth:
			case BannerTrackTraceEvent.DeliverSouth:
			case BannerTrackTraceEvent.PickupSouth:
				return BannerTrackTraceStatus.Fail;
			}
			break;
		case BannerTrackTraceStatus.PickupPort_DeliverNorth_PickupNorth_DeliverDesti:
			switch (ttEvent)
			{
			case BannerTrackTraceEvent.None:
			case BannerTrackTraceEvent.DeliverDesti:
				return status;
			case BannerTrackTraceEvent.EnRoute:
			case BannerTrackTraceEvent.PickupPort:
			case BannerTrackTraceEvent.DeliverNorth:
			case BannerTrackTraceEvent.PickupNorth:
			case BannerTrackTraceEvent.DeliverSouth:
			case BannerTrackTraceEvent.PickupSouth:
				return BannerTrackTraceStatus.Fail;
			}
			break;
		// The north route without a port pickup follows the same steps: DeliverNorth, then
		// PickupNorth, then DeliverDesti.
		case BannerTrackTraceStatus.DeliverNorth:
			switch (ttEvent)
			{
			case BannerTrackTraceEvent.None:
			case BannerTrackTraceEvent.EnRoute:
			case BannerTrackTraceEvent.DeliverNorth:
				return status;
			case BannerTrackTraceEvent.PickupNorth:
				return BannerTrackTraceStatus.DeliverNorth_PickupNorth;
			case BannerTrackTraceEvent.PickupPort:
			case BannerTrackTraceEvent.DeliverSouth:
			case BannerTrackTraceEvent.PickupSouth:
			case BannerTrackTraceEvent.DeliverDesti:
				return BannerTrackTraceStatus.Fail;
			}
			break;
		case BannerTrackTraceStatus.DeliverNorth_PickupNorth:
			switch (ttEvent)
			{
			case BannerTrackTraceEvent.None:
			case BannerTrackTraceEvent.EnRoute:
			case BannerTrackTraceEvent.PickupNorth:
				return status;
			case BannerTrackTraceEvent.DeliverDesti:
				return BannerTrackTraceStatus.DeliverNorth_PickupNorth_DeliverDesti;
			case BannerTrackTraceEvent.PickupPort:
			case BannerTrackTraceEvent.DeliverNorth:
			case BannerTrackTraceEvent.DeliverSouth:
			case BannerTrackTraceEvent.PickupSouth:
				return BannerTrackTraceStatus.Fail;
			}
			break;
		case BannerTrackTraceStatus.DeliverNorth_PickupNorth_DeliverDesti:
			switch (ttEvent)
			{
			case BannerTrackTraceEvent.None:
			case BannerTrackTraceEvent.DeliverDesti:
				return status;
			case BannerTrackTraceEvent.EnRoute:
			case BannerTrackTraceEvent.PickupPort:
			case BannerTrackTraceEvent.DeliverNorth:
			case BannerTrackTraceEvent.PickupNorth:
			case BannerTrackTraceEvent.DeliverSouth:
			case BannerTrackTraceEvent.PickupSouth:
				return BannerTrackTraceStatus.Fail;
			}
			break;
		// A route that starts at the north pickup has skipped the delivery step, so only
		// DeliverDesti can follow.
		case BannerTrackTraceStatus.PickupNorth:
			switch (ttEvent)
			{
			case BannerTrackTraceEvent.None:
			case BannerTrackTraceEvent.EnRoute:
			case BannerTrackTraceEvent.PickupNorth:
				return status;
			case BannerTrackTraceEvent.DeliverDesti:
				return BannerTrackTraceStatus.PickupNorth_DeliverDesti;
			case BannerTrackTraceEvent.PickupPort:
			case BannerTrackTraceEvent.DeliverNorth:
			case BannerTrackTraceEvent.DeliverSouth:
			case BannerTrackTraceEvent.PickupSouth:
				return BannerTrackTraceStatus.Fail;
			}
			break;
		case BannerTrackTraceStatus.PickupNorth_DeliverDesti:
			switch (ttEvent)
			{
			case BannerTrackTraceEvent.None:
			case BannerTrackTraceEvent.DeliverDesti:
				return status;
			case BannerTrackTraceEvent.EnRoute:
			case BannerTrackTraceEvent.PickupPort:
			case BannerTrackTraceEvent.DeliverNorth:
			case BannerTrackTraceEvent.PickupNorth:
			case BannerTrackTraceEvent.DeliverSouth:
			case BannerTrackTraceEvent.PickupSouth:
				return BannerTrackTraceStatus.Fail;
			}
			break;
		// The south route mirrors the north one step for step, with north events failing instead
		// of south ones.
		case BannerTrackTraceStatus.PickupPort_DeliverSouth:
			switch (ttEvent)
			{
			case BannerTrackTraceEvent.None:
			case BannerTrackTraceEvent.EnRoute:
			case BannerTrackTraceEvent.DeliverSouth:
				return status;
			case BannerTrackTraceEvent.PickupSouth:
				return BannerTrackTraceStatus.PickupPort_DeliverSouth_PickupSouth;
			case BannerTrackTraceEvent.PickupPort:
			case BannerTrackTraceEvent.DeliverNorth:
			case BannerTrackTraceEvent.PickupNorth:
			case BannerTrackTraceEvent.DeliverDesti:
				return BannerTrackTraceStatus.Fail;
			}
			break;
		case BannerTrackTraceStatus.PickupPort_DeliverSouth_PickupSouth:
			switch (ttEvent)
			{
			case BannerTrackTraceEvent.None:
			case BannerTrackTraceEvent.EnRoute:
			case BannerTrackTraceEvent.PickupSouth:
				return status;
			case BannerTrackTraceEvent.DeliverDesti:
				return BannerTrackTraceStatus.PickupPort_DeliverSouth_PickupSouth_DeliverDesti;
			case BannerTrackTraceEvent.PickupPort:
			case BannerTrackTraceEvent.DeliverNorth:
			case BannerTrackTraceEvent.PickupNorth:
			case BannerTrackTraceEvent.DeliverSouth:
				return BannerTrackTraceStatus.Fail;
			}
			break;
		case BannerTrackTraceStatus.PickupPort_DeliverSouth_PickupSouth_DeliverDesti:
			switch (ttEvent)
			{
			case BannerTrackTraceEvent.None:
			case BannerTrackTraceEvent.DeliverDesti:
				return status;
			case BannerTrackTraceEvent.EnRoute:
			case BannerTrackTraceEvent.PickupPort:
			case BannerTrackTraceEvent.DeliverNorth:
			case BannerTrackTraceEvent.PickupNorth:
			case BannerTrackTraceEvent.DeliverSouth:
			case BannerTrackTraceEvent.PickupSouth:
				return BannerTrackTraceStatus.Fail;
			}
			break;
		// As on the north route, the south delivery must come before the south pickup within this
		// chain.
		case BannerTrackTraceStatus.DeliverSouth:
			switch (ttEvent)
			{
			case BannerTrackTraceEvent.None:
			case BannerTrackTraceEvent.EnRoute:
			case BannerTrackTraceEvent.DeliverSouth:
				return status;
			case BannerTrackTraceEvent.PickupSouth:
				return BannerTrackTraceStatus.DeliverSouth_PickupSouth;
			case BannerTrackTraceEvent.PickupPort:
			case BannerTrackTraceEvent.DeliverNorth:
			case BannerTrackTraceEvent.PickupNorth:
			case BannerTrackTraceEvent.DeliverDesti:
				return BannerTrackTraceStatus.Fail;
			}
			break;
		case BannerTrackTraceStatus.DeliverSouth_PickupSouth:
			switch (ttEvent)
			{
			case BannerTrackTraceEvent.None:
			case BannerTrackTraceEvent.EnRoute:
			case BannerTrackTraceEvent.PickupSouth:
				return status;
			case BannerTrackTraceEvent.DeliverDesti:
				return BannerTrackTraceStatus.DeliverSouth_PickupSouth_DeliverDesti;
			case BannerTrackTraceEvent.PickupPort:
			case BannerTrackTraceEvent.DeliverNorth:
			case BannerTrackTraceEvent.PickupNorth:
			case BannerTrackTraceEvent.DeliverSouth:
				return BannerTrackTraceStatus.Fail;
			}
			break;
		case BannerTrackTraceStatus.DeliverSouth_PickupSouth_DeliverDesti:
			switch (ttEvent)
			{
			case BannerTrackTraceEvent.None:
			case BannerTrackTraceEvent.DeliverDesti:
				return status;
			case BannerTrackTraceEvent.EnRoute:
			case BannerTrackTraceEvent.PickupPort:
			case BannerTrackTraceEvent.DeliverNorth:
			case BannerTrackTraceEvent.PickupNorth:
			case BannerTrackTraceEvent.DeliverSouth:
			case BannerTrackTraceEvent.PickupSouth:
				return BannerTrackTraceStatus.Fail;
			}
			break;
		// Like PickupNorth, a route started at the south pickup can only continue to the
		// destination.
		case BannerTrackTraceStatus.PickupSouth:
			switch (ttEvent)
			{
			case BannerTrackTraceEvent.None:
			case BannerTrackTraceEvent.EnRoute:
			case BannerTrackTraceEvent.PickupSouth:
				return status;
			case BannerTrackTraceEvent.DeliverDesti:
				return BannerTrackTraceStatus.PickupSouth_DeliverDesti;
			case BannerTrackTraceEvent.PickupPort:
			case BannerTrackTraceEvent.DeliverNorth:
			case BannerTrackTraceEvent.PickupNorth:
			case BannerTrackTraceEvent.DeliverSouth:
				return BannerTrackTraceStatus.Fail;
			}
			break;
		case BannerTrackTraceStatus.PickupSouth_DeliverDesti:
			switch (ttEvent)
			{
			case BannerTrackTraceEvent.None:
			case BannerTrackTraceEvent.DeliverDesti:
				return status;
			case BannerTrackTraceEvent.EnRoute:
			case BannerTrackTraceEvent.PickupPort:
			case BannerTrackTraceEvent.DeliverNorth:
			case BannerTrackTraceEvent.PickupNorth:
			case BannerTrackTraceEvent.DeliverSouth:
			case BannerTrackTraceEvent.PickupSouth:
				return BannerTrackTraceStatus.Fail;
			}
			break;
		}
		// Reached by Fail itself, by any status missing from the outer switch and by every inner
		// break, so no event can move a status out of Fail.
		return BannerTrackTraceStatus.Fail;
	}
}
