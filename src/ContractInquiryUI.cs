/*
 * Contract menu for one provider contract on the phone. Setup stores the contract and fills the
 * logo, the name and the pause or unpause label. Each button handler forwards that stored contract
 * to the matching CallProviderUI call.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContractInquiryUI : MonoBehaviour {
	/// <summary>
	/// Stays null until Setup runs; the button handlers pass it on unchecked.
	/// </summary>
	private ContractState contractState;

	[Header("References")]
	public Image providerLogo;
	public Text providerName;
	public Text callForInformationField;
	public Text callToAdjustField;
	public Text callToCancelField;
	public Text callToPauseField;

	/// <summary>
	/// The pause label set here is overwritten by Setup to match the contract's status.
	/// </summary>
	private void Awake() {
		callForInformationField.text = Localization.GetText(LocalizationTag.PHONE_CALL_FOR_INFORMATION).ToLower();
		callToCancelField.text = Localization.GetText(LocalizationTag.PHONE_CALL_FOR_STOP).ToLower();
		callToPauseField.text = Localization.GetText(LocalizationTag.PHONE_CALL_FOR_PAUSE).ToLower();
		callToAdjustField.text = Localization.GetText(LocalizationTag.PHONE_CALL_FOR_ADJUST).ToLower();
	}

	public void Setup(ContractState contractState) {
		this.contractState = contractState;

		providerLogo.sprite = IconManager.GetProviderLogo(contractState.Provider.iconIDEnum);
		providerName.text = contractState.Provider.name.ToUpper();
		// Only a Paused contract gets the unpause wording; every other status shows pause.
		if (contractState.Status == ContractStatus.Paused) {
			callToPauseField.text = Localization.GetText(LocalizationTag.PHONE_CALL_FOR_UNPAUSE).ToLower();
		} else {
			callToPauseField.text = Localization.GetText(LocalizationTag.PHONE_CALL_FOR_PAUSE).ToLower();
		}
	}

	public void CallToCancel() {
		SingletonBehaviour<CallProviderUI>.Get().CallForContractCancel(contractState);
	}
	public void CallToAdjust() {
		SingletonBehaviour<CallProviderUI>.Get().CallForContractAdjust(contractState);
	}
	public void CallToPause() {
		SingletonBehaviour<CallProviderUI>.Get().CallForContractPause(contractState);
	}
	public void CallForInformation() {
		SingletonBehaviour<CallProviderUI>.Get().CallForShipmentInformation(contractState);
	}
}
