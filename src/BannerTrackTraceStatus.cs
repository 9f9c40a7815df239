/// <summary>
/// Combined track-and-trace states. Each name lists the pickup and delivery events in the order
/// they occur, with separate north and south branches that end at the destination; Fail and None
/// come first, so they hold ordinals 0 and 1.
/// </summary>
public enum BannerTrackTraceStatus
{
    Fail
    , None

    , EnRoute_noTT
    , EnRoute_TT

    , PickupPort
    , PickupPort_DeliverDesti
    , DeliverDesti

    , PickupPort_DeliverNorth
    , PickupPort_DeliverNorth_PickupNorth
    , PickupPort_DeliverNorth_PickupNorth_DeliverDesti
    , DeliverNorth
    , DeliverNorth_PickupNorth
    , DeliverNorth_PickupNorth_DeliverDesti
    , PickupNorth
    , PickupNorth_DeliverDesti

    , PickupPort_DeliverSouth
    , PickupPort_DeliverSouth_PickupSouth
    , PickupPort_DeliverSouth_PickupSouth_DeliverDesti
    , DeliverSouth
    , DeliverSouth_PickupSouth
    , DeliverSouth_PickupSouth_DeliverDesti
    , PickupSouth
    , PickupSouth_DeliverDesti
}
