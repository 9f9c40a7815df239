/// <summary>
/// Single track-and-trace events: none, en route, and pickup or delivery points.
/// </summary>
public enum BannerTrackTraceEvent
{
    None
    , EnRoute
    , PickupPort
    , DeliverNorth
    , PickupNorth
    , DeliverSouth
    , PickupSouth
    , DeliverDesti
}
