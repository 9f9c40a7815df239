using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A round's figures per product and in total. GameState.GetRoundStats fills productStats and
/// generalWorkload, then CalculateTotal works out totalStats from them.
/// </summary>
[Serializable]
public class RoundStats
{
    public Dictionary<ProductType, ProductStats> productStats = new Dictionary<ProductType, ProductStats>();
    public ProductStats totalStats = new ProductStats();
    /// <summary>
    /// Desk time in seconds that belongs to no product.
    /// </summary>
    public float generalWorkload;

    public RoundStats()
    {
        // None included, since GetRoundStats indexes every product type.
        foreach (ProductType product in EnumUtils.List<ProductType>())
        {
            productStats.Add(product, new ProductStats());
        }
    }

    /// <summary>
    /// Counts, costs and emissions are summed over the products. The on-time shares are taken over
    /// all shipments and TEU, and the per-TEU figures over the delivered TEU, as GetRoundStats does
    /// per product.
    /// </summary>
    public void CalculateTotal()
    {
        totalStats = new ProductStats();

        foreach (KeyValuePair<ProductType, ProductStats> pair in productStats)
        {
            ProductStats stats = pair.Value;

            totalStats.totalOrders += stats.totalOrders;
            totalStats.totalTEU += stats.totalTEU;

            totalStats.lastMileChosen += stats.lastMileChosen;
            totalStats.insuranceChosen += stats.insuranceChosen;
            totalStats.truckingChosen += stats.truckingChosen;
            totalStats.trackTraceChosen += stats.trackTraceChosen;
            totalStats.insuranceTriggered += stats.insuranceTriggered;
            totalStats.truckingTriggered += stats.truckingTriggered;

            totalStats.shipmentsOnTime += stats.shipmentsOnTime;
            totalStats.shipmentsLate += stats.shipmentsLate;
            totalStats.shipmentsMissing += stats.shipmentsMissing;
            totalStats.teuOnTime += stats.teuOnTime;
            totalStats.teuLate += stats.teuLate;
            totalStats.teuMissing += stats.teuMissing;

            totalStats.costs += stats.costs;
            totalStats.emissions += stats.emissions;

            // The desk time of None is the general workload, which is added once below.
            if (pair.Key != ProductType.None)
            {
                totalStats.deskTime += stats.deskTime;
            }

            foreach (KeyValuePair<string, int> used in stats.providerUsedCount)
            {
                totalStats.providerUsedCount[used.Key] = totalStats.providerUsedCount.GetOrDefault(used.Key, 0) + used.Value;
            }
        }

        totalStats.deskTime += generalWorkload;

        int shipments = totalStats.shipmentsOnTime + totalStats.shipmentsLate + totalStats.shipmentsMissing;
        if (shipments > 0)
        {
            totalStats.percentageShipmentsOnTime = (float)totalStats.shipmentsOnTime / (float)shipments;
        }

        int teu = totalStats.teuOnTime + totalStats.teuLate + totalStats.teuMissing;
        if (teu > 0)
        {
            totalStats.percentageTEUOnTime = (float)totalStats.teuOnTime / (float)teu;
        }

        // Clamped to 1 like the products, so nothing delivered reports the full total.
        float deliveredTEU = Mathf.Max(1, totalStats.teuOnTime + totalStats.teuLate);
        totalStats.costsPerTEU = totalStats.costs / deliveredTEU;
        totalStats.emissionsPerTEU = totalStats.emissions / deliveredTEU;
    }
}
