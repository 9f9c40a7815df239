using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps the round's score: cost, CO2 and workload in total and per product. Workload not tied to
/// a product is booked under ProductType.None. Raising the change events is left to the callers.
/// </summary>
public class GameScoring : MonoBehaviour
{
    public class ProductScore
    {
        public int cost;
        public int CO2;
        public float workload;
    }

    [SerializeField]
    private GameState state;

    public readonly Dictionary<ProductType, ProductScore> scoreByProduct = new Dictionary<ProductType, ProductScore>();

    public int Cost
    {
        get { return scoreByProduct.Values.Sum(score => score.cost); }
    }

    public int CO2
    {
        get { return scoreByProduct.Values.Sum(score => score.CO2); }
    }

    /// <summary>
    /// Seconds of desk time over all products.
    /// </summary>
    public float Workload
    {
        get { return scoreByProduct.Values.Sum(score => score.workload); }
    }

    void Awake()
    {
        state = ZKUtils.FindObjectIfNull(state);

        foreach (ProductType productType in EnumUtils.List<ProductType>())
        {
            scoreByProduct.Add(productType, new ProductScore());
        }
    }

    public void IncreaseCost(ProductType productType, int amount)
    {
        scoreByProduct[productType].cost += amount;
    }

    public void DecreaseCost(ProductType productType, int amount)
    {
        scoreByProduct[productType].cost -= amount;
    }

    public void IncreaseCO2(ProductType productType, int amount)
    {
        scoreByProduct[productType].CO2 += amount;
    }

    public void IncreaseWorkload(ProductType productType, float amount)
    {
        scoreByProduct[productType].workload += amount;
    }

    /// <summary>
    /// The mean reliability of the product's orders that already expect TEU. NaN while none does.
    /// </summary>
    public float GetProductTypeReliability(ProductType productType)
    {
        float sum = 0.0f;
        int count = 0;

        foreach (OrderState orderState in state.GetOrderStates())
        {
            if (orderState.Order.productTypeEnum != productType) continue;
            if (orderState.ExpectedTEU == 0) continue;

            sum += orderState.Reliability;
            count++;
        }

        return (count > 0) ? sum / count : float.NaN;
    }
}
