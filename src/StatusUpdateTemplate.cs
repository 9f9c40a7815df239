using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class StatusUpdateTemplate
{
    public string incidentID = "";
    /// <summary>
    /// An empty list implicitly applies to all providers using this route.
    /// </summary>
    public List<string> providerIDs = new List<string>(); // optional. If empty, implicitly all providers using this route

    public string ifNoDelayTitle = "";
    public string ifNoDelayBody = ""; 

    public string ifDelayedTitle = "";
    public string ifDelayedBody = "";

    // These only trigger if trucking was used.
    public string ifTruckingNoDelayTitle = "";
    public string ifTruckingNoDelayBody = "";

    public string ifTruckingButDelayedTitle = "";
    public string ifTruckingButDelayedBody = "";

    public string ifSynchroNoDelayTitle = "";
    public string ifSynchroNoDelayBody = "";

    public string ifSynchroButDelayedTitle = "";
    public string ifSynchroButDelayedBody = "";

    // Used at the end of an incident round, to indicate the
    // incident is no longer there and everything went as smooth
    // as possible.
    public string incidentResolvedTitle = "";
    public string incidentResolvedBody = "";
}
