/*
 * Singleton UI component whose three lifecycle overrides are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContractsUI : SingletonBehaviour<ContractsUI>
{
	protected override void OnDestroying()
	{
	}

	protected override void OnEnabling()
	{
	}

	protected override void OnInitialize()
	{
	}
}
