using System;
using System.Collections.Generic;

/// <summary>
/// One product's figures for a round, as GameState.GetRoundStats fills them; RoundStats also uses
/// it for the totals.
/// </summary>
[Serializable]
public class ProductStats
{
    public int totalOrders;
    public int totalTEU;

    // Options and services
    public int lastMileChosen;
    public int insuranceChosen;
    public int truckingChosen;
    public int trackTraceChosen;
    public int insuranceTriggered;
    public int truckingTriggered;

    // Delivery
    public float percentageShipmentsOnTime;
    public int shipmentsOnTime;
    public int shipmentsLate;
    public int shipmentsMissing;
    public float percentageTEUOnTime;
    public int teuOnTime;
    public int teuLate;
    public int teuMissing;

    // Score
    public int costs;
    public float costsPerTEU;
    public int emissions;
    public float emissionsPerTEU;
    /// <summary>
    /// Seconds.
    /// </summary>
    public float deskTime;

    /// <summary>
    /// Contracts per provider, keyed by provider ID so that the round's JSON names them.
    /// </summary>
    public Dictionary<string, int> providerUsedCount = new Dictionary<string, int>();

    public void IncrementProviderUsedCount(Provider provider, int amount)
    {
        providerUsedCount[provider.ID] = GetProviderUsedCount(provider) + amount;
    }

    public int GetProviderUsedCount(Provider provider)
    {
        return providerUsedCount.GetOrDefault(provider.ID, 0);
    }
}
