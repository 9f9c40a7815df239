/*
 * Tests RoundStats.CalculateTotal, which folds the per-product stats into totalStats. It sums
 * costs, emissions, insurance choices and provider use, and works out shares and per-TEU figures
 * over all products together.
 */
using Xunit;

public class RoundStatsTests
{
    static Provider MakeProvider(string id)
    {
        return new Provider { name = id, ID = id };
    }

    [Fact]
    public void TotalSumsProductsAndTakesSharesOverAll()
    {
        var stats = new RoundStats();
        Provider lsp = MakeProvider("LSP1");
        ProductStats high = stats.productStats[ProductType.HighPriority];
        ProductStats low = stats.productStats[ProductType.LowPriority];
        ProductStats none = stats.productStats[ProductType.None];

        // High priority has 4 shipments of 40 TEU in total, and low priority has 1 missing
        // shipment of 20 TEU.
        high.shipmentsOnTime = 3; high.shipmentsLate = 1; high.teuOnTime = 30; high.teuLate = 10;
        high.costs = 4000; high.emissions = 800; high.insuranceChosen = 1;
        high.IncrementProviderUsedCount(lsp, 2);
        low.shipmentsMissing = 1; low.teuMissing = 20;
        low.costs = 1000; low.emissions = 200; low.insuranceChosen = 2;
        low.IncrementProviderUsedCount(lsp, 1);
        // Costs booked under None (CEO interventions) still belong to the round's total.
        none.costs = 500;

        stats.CalculateTotal();

        ProductStats total = stats.totalStats;
        Assert.Equal(5500, total.costs);
        Assert.Equal(1000, total.emissions);
        Assert.Equal(3, total.insuranceChosen);
        Assert.Equal(3, total.GetProviderUsedCount(lsp));
        Assert.Equal(0, total.GetProviderUsedCount(MakeProvider("OTHER")));
        // 3 of 5 shipments and 30 of 60 TEU on time; per TEU over the 40 delivered TEU.
        Assert.Equal(0.6f, total.percentageShipmentsOnTime, 4);
        Assert.Equal(0.5f, total.percentageTEUOnTime, 4);
        // 5500 in costs over the 40 delivered TEU gives 137.5, and 1000 emissions over 40 gives
        // 25. The 20 missing TEU count in the TEU share (30 of 60) but not in the per-TEU figures.
        Assert.Equal(137.5f, total.costsPerTEU, 4);
        Assert.Equal(25f, total.emissionsPerTEU, 4);
    }

    [Fact]
    public void TotalDeskTimeCountsGeneralWorkloadOnce()
    {
        var stats = new RoundStats();
        stats.productStats[ProductType.HighPriority].deskTime = 60f;
        stats.productStats[ProductType.MediumPriority].deskTime = 30f;
        // GetRoundStats gives None the rounded general workload as its desk time as well.
        stats.productStats[ProductType.None].deskTime = 20f;
        stats.generalWorkload = 20.4f;

        stats.CalculateTotal();

        // 60 + 30 + the unrounded 20.4 gives 110.4, so the general workload takes the place of
        // None's 20 instead of being added to it.
        Assert.Equal(110.4f, stats.totalStats.deskTime, 3);
    }
}
