using System;
using System.Collections.Generic;

[Serializable]
public class StatusUpdateContext
{
    public int daysDelay; // if not zero: delayed. This many days.
    public bool trafficBlocked; // if true: also indicates a delay is having effect right now

    public bool triggeredTrucking;
    public bool triggeredInsurance;

    public int insuredAmount; // iff insurance was triggered this is relevant.

    public List<Modality> avoidedModalities = new List<Modality>();
    public Modality chosenModality;

    /// <summary>
    /// Every field is taken from the other context; avoidedModalities is replaced, not appended to.
    /// </summary>
    public void CopyFrom(StatusUpdateContext other)
    {
        this.daysDelay = other.daysDelay;
        this.trafficBlocked = other.trafficBlocked;
        this.triggeredTrucking = other.triggeredTrucking;
        this.triggeredInsurance = other.triggeredInsurance;
        this.insuredAmount = other.insuredAmount;
        this.avoidedModalities.Clear();
        this.avoidedModalities.AddRange(other.avoidedModalities);
        this.chosenModality = other.chosenModality;
    }
}
