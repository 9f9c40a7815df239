/*
 * Keeps the HUD's cost, CO2, workload and three reliability bars in sync with scoring by
 * subscribing to GameEvents in OnInitialize. At round start it pulls the current values from
 * gameScoring through the same handlers, passing 0 as the old value, which the handlers never
 * read. This way the fields are correct even before any change event fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class KpiUI : SingletonBehaviour<KpiUI>
{
	[Header("References")]
	public Text costField;
	public Text co2Field;
	public Text workloadField;

	public ReliabilityKPI highPrioReliability;
	public ReliabilityKPI midPrioReliability;
	public ReliabilityKPI lowPrioReliability;

	[Space(20f)]
	public GameScoring gameScoring;

	protected override void OnInitialize()
	{
		SingletonBehaviour<GameEvents>.Get().onCO2Changed += OnCO2Changed;
		SingletonBehaviour<GameEvents>.Get().onCostChanged += OnCostChanged;
		SingletonBehaviour<GameEvents>.Get().onWorkloadChanged += OnWorkloadChanged;
		SingletonBehaviour<GameEvents>.Get().onCountingWorkloadChanged += OnCountingWorkloadChanged;
		SingletonBehaviour<GameEvents>.Get().onProductReliabilityChanged += onProductReliabilityChanged;
		SingletonBehaviour<GameEvents>.Get().onRoundStarted += OnRoundStarted;
		highPrioReliability.Setup(ProductType.HighPriority);
		midPrioReliability.Setup(ProductType.MediumPriority);
		lowPrioReliability.Setup(ProductType.LowPriority);
	}

	private void OnRoundStarted()
	{
		OnCostChanged(0, gameScoring.Cost);
		OnCO2Changed(0, gameScoring.CO2);
		OnWorkloadChanged(0f, gameScoring.Workload);
		highPrioReliability.SetValue(gameScoring.GetProductTypeReliability(ProductType.HighPriority));
		midPrioReliability.SetValue(gameScoring.GetProductTypeReliability(ProductType.MediumPriority));
		lowPrioReliability.SetValue(gameScoring.GetProductTypeReliability(ProductType.LowPriority));
	}

	private void onProductReliabilityChanged(ProductType type, float oldReliability, float newReliability)
	{
		// Product types other than these three are ignored.
		switch (type)
		{
		case ProductType.HighPriority:
			highPrioReliability.SetValue(newReliability);
			break;
		case ProductType.MediumPriority:
			midPrioReliability.SetValue(newReliability);
			break;
		case ProductType.LowPriority:
			lowPrioReliability.SetValue(newReliability);
			break;
		}
	}

	private void OnCountingWorkloadChanged(bool newPaused)
	{
	}

	private void OnWorkloadChanged(float oldWorkload, float newWorkload)
	{
		// Example: 125 gives 2 and 5, shown as 02:05. 6000 gives 100:00, because the 00 format
		// pads short values but never truncates long ones.
		float num = Mathf.Floor(newWorkload / 60f);
		// The remainder's fraction is dropped, so 59.6 shows as "59".
		float num2 = Mathf.Floor(newWorkload - num * 60f);
		workloadField.text = num.ToString("00") + ":" + num2.ToString("00");
	}

	private void OnCostChanged(int oldCost, int newCost)
	{
		// N0 formats the value with the current culture's group separators and no decimals.
		costField.text = newCost.ToString("N0");
	}

	private void OnCO2Changed(int oldCO2, int newCO2)
	{
		co2Field.text = newCO2.ToString("N0");
	}

	protected override void OnEnabling()
	{
	}

	protected override void OnDestroying()
	{
	}
}
