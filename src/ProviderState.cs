/*
 * Holds a provider's runtime state: whether its pricing has been learned, and the status updates
 * added for it. MarkPricingLearned works only once and fires onPricingLearned on the first call
 * alone. GetStatusUpdatesForContract filters the stored updates to those whose affected contracts
 * include the given one, which GameState.RequestUpdateFromProvider then marks as retrieved.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProviderState
{
	public Provider Provider { get; private set; }
	public bool IsPricingLearned { get; private set; }

    private List<StatusUpdateState> allUpdates = new List<StatusUpdateState>();

    public GameEvents.ProviderPricingLearned onPricingLearned = null;

	public ProviderState(Provider provider)
	{
		Provider = provider;
	}

	public void MarkEmissionsLearned()
	{
		Debug.LogError("Mark Emissions Learned not yet implemented");
	}

	public void MarkPricingLearned() 
	{
        if (IsPricingLearned)
        {
            return;
        }

		IsPricingLearned = true;

        if (onPricingLearned != null)
        {
            onPricingLearned(this);
        }
	}

    public void AddStatusUpdate(StatusUpdateState updateState)
    {
        allUpdates.Add(updateState);
    }

    public List<StatusUpdateState> GetStatusUpdatesForContract(ContractState contractState)
    {
        // Builds a new list on each call, in the order the updates were added; it is empty when no
        // update names the contract.
        List<StatusUpdateState> matchingUpdates = new List<StatusUpdateState>();

        foreach (StatusUpdateState updateState in allUpdates)
        {
            if (updateState.AffectedContracts.Contains(contractState))
            {
                matchingUpdates.Add(updateState);
            }
        }

        return matchingUpdates;
    }

    public override string ToString()
    {
        return string.Format("{0}, Pricing learned: {1}", Provider, IsPricingLearned);
    }
}
