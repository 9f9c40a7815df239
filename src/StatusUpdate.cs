/*
 * Builds the title and body of a status message about an incident for one provider. The text comes
 * from a StatusUpdateTemplate, or from the provider's insurance strings for an insurance message.
 * It is chosen by the message type and by a StatusUpdateContext that records whether trucking was
 * triggered, whether any modality was avoided, and whether there is a delay. Placeholders in the
 * chosen text are then filled from the same context.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StatusUpdate
{
    /// <summary>
    /// Not set by this class; it stays 0 unless assigned from outside.
    /// </summary>
    public int generatedID;
    // These fields should never change after constructions unless stated otherwise
    
    public StatusUpdateTemplate Template { get; private set; }
    public Provider Provider { get; private set; }
    public Incident Incident { get; private set; }

    // This field CAN change!
    public List<StatusUpdateState> updateStates = new List<StatusUpdateState>();

    public StatusUpdate(StatusUpdateTemplate template, Provider provider, Incident incident)
    {
        this.Template = template;
        this.Provider = provider;
        this.Incident = incident;
    }

    /// <summary>
    /// A delay counts as either a positive day count or blocked traffic, so daysDelay 0 with
    /// trafficBlocked true still selects a delayed text.
    /// </summary>
    private bool IsDelayed(StatusUpdateContext context)
    {
        return context.daysDelay > 0 || context.trafficBlocked;
    }

    private bool TriggeredTrucking(StatusUpdateContext context)
    {
        return context.triggeredTrucking;
    }

    /// <summary>
    /// Avoiding any modality is what selects the Synchro texts.
    /// </summary>
    private bool TriggeredSynchro(StatusUpdateContext context)
    {
        return context.avoidedModalities.Count > 0;
    }

    private string ReplaceVariables(string inputString, StatusUpdateContext context)
    {
        string result = inputString;

        // Only the first avoided modality is named; when there is none, any {AVOIDED_MODALITY}
        // placeholder stays in the text unchanged.
        if (context.avoidedModalities.Count > 0)
        {
            result = result.Replace("{AVOIDED_MODALITY}", context.avoidedModalities[0].ToString());
        }
        result = result.Replace("{CHOSEN_MODALITY}", context.chosenModality.ToString());
        // Example: daysDelay 3 gives "3 days" and 1 gives "1 day"; 0 also gives "0 day", because
        // the test is <= 1.
        result = result.Replace("{DAYS_DELAYED}", context.daysDelay.ToString() + (context.daysDelay <= 1 ? " day" : " days"));
        result = result.Replace("{COST}", context.insuredAmount.ToString());
        // {CR} in the template text becomes a line break.
        result = result.Replace("{CR}", "\n");
        return result;
    }

    public string GetTitle(StatusUpdateContext context, StatusUpdateType updateType)
    {
        switch (updateType)
        {
            case StatusUpdateType.OpeningMessage:
                // Trucking takes precedence over avoided modalities, which take precedence over
                // the plain texts. For example, trucking plus an avoided modality plus a two-day
                // delay selects ifTruckingButDelayedTitle.
                if (TriggeredTrucking(context))
                {
                    if (IsDelayed(context))
                    {
                        return ReplaceVariables(Template.ifTruckingButDelayedTitle, context);
                    } else
                    {
                        return ReplaceVariables(Template.ifTruckingNoDelayTitle, context);
                    }
                } else if (TriggeredSynchro(context))
                {
                    if (IsDelayed(context))
                    {
                        return ReplaceVariables(Template.ifSynchroButDelayedTitle, context);
                    }
                    else
                    {
                        return ReplaceVariables(Template.ifSynchroNoDelayTitle, context);
                    }
                }
                else
                {
                    if (IsDelayed(context))
                    {
                        return ReplaceVariables(Template.ifDelayedTitle, context);
                    }
                    else
                    {
                        return ReplaceVariables(Template.ifNoDelayTitle, context);
                    }
                }
            case StatusUpdateType.InsuranceTriggered:
                // Insurance text comes from the provider rather than the template, so it is the
                // same for every incident involving that provider.
                return ReplaceVariables(Provider.insuranceMessageTitle, context);
            case StatusUpdateType.ClosingMessage:
                return ReplaceVariables(Template.incidentResolvedTitle, context);
        }
        // Any other update type returns the literal "ERROR".
        return "ERROR";
    }

    public string GetBody(StatusUpdateContext context, StatusUpdateType updateType)
    {
        switch (updateType)
        {
            // Uses the same selection rules as GetTitle, so the title and body for one context and
            // type come from the same case.
            case StatusUpdateType.OpeningMessage:
                if (TriggeredTrucking(context))
                {
                    if (IsDelayed(context))
                    {
                        return ReplaceVariables(Template.ifTruckingButDelayedBody, context);
                    }
                    else
                    {
                        return ReplaceVariables(Template.ifTruckingNoDelayBody, context);
                    }
                }
                else if (TriggeredSynchro(context))
                {
                    if (IsDelayed(context))
                    {
                        return ReplaceVariables(Template.ifSynchroButDelayedBody, context);
                    }
                    else
                    {
                        return ReplaceVariables(Template.ifSynchroNoDelayBody, context);
                    }
                }
                else
                {
                    if (IsDelayed(context))
                    {
                        return ReplaceVariables(Template.ifDelayedBody, context);
                    }
                    else
                    {
                        return ReplaceVariables(Template.ifNoDelayBody, context);
                    }
                }
            case StatusUpdateType.InsuranceTriggered:
                return ReplaceVariables(Provider.insuranceMessageBody, context);
            case StatusUpdateType.ClosingMessage:
                return ReplaceVariables(Template.incidentResolvedBody, context);
        }
        return "ERROR";
    }


    public override string ToString()
    {
        // Shows only the plain delayed texts, whichever case a real message would use.
        return String.Format("StatusUpdateEvent({0}): {1} - {2}", Provider, Template.ifDelayedTitle, Template.ifDelayedBody);
    }
}
