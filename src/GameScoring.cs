using System.Collections.Generic;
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

    public int Cost { get; private set; }
    public int CO2 { get; private set; }
    /// <summary>
    /// Seconds of desk time over all products.
    /// </summary>
    public float Workload { get; private set; }

    public readonly Dictionary<ProductType, ProductScore> scoreByProduct = new Dictionary<ProductType, ProductScore>();

    void Awake()
    {
        state = ZKUtils.FindObjectIfNull(state);

        foreach (ProductType productType in System.Enum.GetValues(typeof(ProductType)))
        {
            scoreByProduct.Add(productType, new ProductScore());
        }
    }

    public void IncreaseCost(ProductType productType, int amount)
    {
        Cost += amount;
        scoreByProduct[productType].cost += amount;
    }

    public void DecreaseCost(ProductType productType, int amount)
    {
        Cost -= amount;
        scoreByProduct[productType].cost -= amount;
    }

    public void IncreaseCO2(ProductType productType, int amount)
    {
        CO2 += amount;
        scoreByProduct[productType].CO2 += amount;
    }

    public void IncreaseWorkload(ProductType productType, float amount)
    {
        Workload += amount;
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
