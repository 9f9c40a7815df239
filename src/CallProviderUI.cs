/*
 * Runs a simulated phone call to a provider. Each public Call method opens the phone, fills the
 * header and assigns a closure to queuedCallAction. That closure does the real game action and
 * returns a CallResult. The assignment starts callSequence at once if the object is active;
 * otherwise OnEnable starts it later. The coroutine plays a connecting animation and a call timer,
 * runs the closure once partway through, shows its response text, and then closes the phone or
 * runs the result's follow-up. HangUp replaces the sequence, so the closure never runs if the user
 * hangs up before the result point.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CallProviderUI : SingletonBehaviour<CallProviderUI> {

	[Header("Settings")]
	public float connectTimeMean = 2f;
	public float connectTimeSTD = 0.5f;
	public float callTimeMean = 10f;
	public float callTimeSTD = 2f;
	public float disconnectTimeMean = 2f;
	public float disconnectTimeSTD = 0.5f;
	/// <summary>
	/// Scales the shown call clock against real time: with 4, fifteen real seconds display as
	/// 01:00.
	/// </summary>
	public float callsecondsPerSecond = 4f;
	/// <summary>
	/// Fraction of the drawn call time at which the queued action runs and its response appears: a
	/// 10 s call with 0.65 shows the result at 6.5 s.
	/// </summary>
	public float resultAtPercent = 0.65f;

	[Header("References")]
	public Image providerLogo;
	public Text providerName;
	public GameObject responseFrame;
	public Text responseField;
	public Text connectionField;
	public Text hangupButtonField;
	public CanvasGroup hangupButton;

	[Space(20)]
	public GameState gameState;
	/// <summary>
	/// One-shot listener, cleared after it fires; it fires only when a result is shown, never on a
	/// hang-up before that point.
	/// </summary>
	private Action onCallEndedWithResult;

	private Func<CallResult> _queuedCallAction;

	protected override void OnDestroying() {
	}

	protected override void OnEnabling() {
	}

	protected override void OnInitialize() {
	}

	/// <summary>
	/// Setting this stops every running coroutine, including a previous call or hang-up sequence,
	/// so only one call plays at a time.
	/// </summary>
	private Func<CallResult> queuedCallAction {
		get {
			return _queuedCallAction;
		}
		set {
			_queuedCallAction = value;
			if (gameObject.activeInHierarchy) {
				StopAllCoroutines();
				StartCoroutine(callSequence(value));
			}
		}
	}

	/// <summary>
	/// When the setter ran while the object was inactive, no coroutine could start, so the stored
	/// action is started here once the object is enabled.
	/// </summary>
	private void OnEnable() {
		if (queuedCallAction != null) {
			StopAllCoroutines();
			StartCoroutine(callSequence(queuedCallAction));
		}
	}

	/// <summary>
	/// Clearing after the call means a listener set through SetOnCallEndedWithResultListener runs
	/// for at most one call.
	/// </summary>
	private void InvokeOnCallEndedWithResult() {
		if (onCallEndedWithResult != null) {
			onCallEndedWithResult();
			onCallEndedWithResult = null;
		}
	}

	private void Awake() {
		gameState = ZKUtils.FindObjectIfNull(gameState);

		hangupButtonField.text = Localization.GetText(LocalizationTag.PHONE_CALL_HANG_UP).ToLower();
	}

	/// <summary>
	/// Hides the previous call's response frame so it stays hidden until the new result point.
	/// contractState is not read here.
	/// </summary>
	private void Setup(ContractState contractState, Provider provider) {
		providerLogo.sprite = IconManager.GetProviderLogo(provider.iconIDEnum);
		providerName.text = provider.name.ToUpper();
		responseFrame.SetActive(false);
	}

	/// <summary>
	/// Emissions are marked learned only when the closure runs at the result point, so hanging up
	/// earlier teaches nothing.
	/// </summary>
	public void CallForProviderEmissions(ContractState contractState, ProviderState providerState) {
		SingletonBehaviour<PhoneUI>.Get().OpenCall();
		Setup(contractState, providerState.Provider);

		queuedCallAction = () => {
			providerState.MarkEmissionsLearned();
			return new CallResult(Localization.GetText(LocalizationTag.PHONE_CALL_PROVDER_INFORMATION_EMISSIONS));
		};
	}

	/// <summary>
	/// Replaces any listener still pending from earlier.
	/// </summary>
	public void SetOnCallEndedWithResultListener(Action onCallEndedWithResult) {
		this.onCallEndedWithResult = onCallEndedWithResult;
	}

	public void CallForProviderPrices(ContractState contractState, ProviderState providerState) {
		SingletonBehaviour<PhoneUI>.Get().OpenCall();
		Setup(contractState, providerState.Provider);

		queuedCallAction = () => {
			providerState.MarkPricingLearned();
			return new CallResult(Localization.GetText(LocalizationTag.PHONE_CALL_PROVDER_INFORMATION_PRICES));
		};
	}

	/// <summary>
	/// If the provider accepts the update request during the tutorial, the call advances the
	/// tutorial step and returns a plain result, so the phone closes after disconnect. Outside the
	/// tutorial the result carries a follow-up that opens the contract's latest inbox message; it
	/// keeps the phone open only if such a message exists. A refused request gives the "none"
	/// response.
	/// </summary>
	public void CallForShipmentInformation(ContractState contractState) {
		SingletonBehaviour<PhoneUI>.Get().OpenCall();
		Setup(contractState, contractState.Provider);
		queuedCallAction = () => {
			if (gameState.RequestUpdateFromProvider(contractState, contractState.ProviderState)) {

				if (SingletonBehaviour<TutorialManager>.Get().isTutorial) {
					SingletonBehaviour<TutorialManager>.Get().HandleTutorialStep(TutorialStep.Step12_StatusUpdateRequest);
					return new CallResult(Localization.GetText(LocalizationTag.PHONE_CALL_CONTRACT_INFORMATION_SENT));
				}
				return new CallResult(Localization.GetText(LocalizationTag.PHONE_CALL_CONTRACT_INFORMATION_SENT),
					() => {
						var _contractState = contractState;
						InboxMessage _latestInboxMessage = SingletonBehaviour<InboxUI>.Get().GetLatestInboxMessage(_contractState);
						if (_latestInboxMessage != null) {
							_latestInboxMessage.OpenMessage();
							return true;
						}
						return false;
					});

			} else {
				return new CallResult(Localization.GetText(LocalizationTag.PHONE_CALL_CONTRACT_INFORMATION_NONE));
			}
		};
	}

	/// <summary>
	/// Only an Accepted answer confirms the contract; overlap and disconnect only report the
	/// reason, and any other value gives the error text.
	/// </summary>
	public void CallToConfirmContract(ContractState contractState) {
		SingletonBehaviour<PhoneUI>.Get().OpenCall();
		Setup(contractState, contractState.Provider);
		queuedCallAction = () => {

			switch (contractState.OrderState.AcceptsNewContract(contractState)) {
				case AcceptContractResult.Accepted:
					GameInput.ConfirmContract(contractState);
					return new CallResult(Localization.GetText(LocalizationTag.PHONE_CALL_CONTRACT_ACCEPTED));
				case AcceptContractResult.RouteOverlap:
					return new CallResult(Localization.GetText(LocalizationTag.PHONE_CALL_CONTRACT_OVERLAP));
				case AcceptContractResult.RouteDisconnect:
					return new CallResult(Localization.GetText(LocalizationTag.PHONE_CALL_CONTRACT_DISCONNECT));
				default:
					return new CallResult(Localization.GetText(LocalizationTag.ERROR_IMPOSSIBLE));
			}
		};
	}

	/// <summary>
	/// Blocked during the tutorial. An Active contract is paused. Any other status is treated as
	/// paused and resumed only if the order accepts it, using the same checks as confirming a new
	/// contract.
	/// </summary>
	public void CallForContractPause(ContractState contractState) {
		SingletonBehaviour<PhoneUI>.Get().OpenCall();
		Setup(contractState, contractState.Provider);
		queuedCallAction = () => {
			if (SingletonBehaviour<TutorialManager>.Get().isTutorial) {
				return new CallResult(Localization.GetText(LocalizationTag.PHONE_CALL_BLOCK_BY_TUTORIAL));
			}

			if (contractState.Status != ContractStatus.Active) {
				switch (contractState.OrderState.AcceptsNewContract(contractState)) {
					case AcceptContractResult.Accepted:
						contractState.ResumeContract();
						return new CallResult(Localization.GetText(LocalizationTag.PHONE_CALL_CONTRACT_UNPAUSED));
					case AcceptContractResult.RouteOverlap:
						return new CallResult(Localization.GetText(LocalizationTag.PHONE_CALL_CONTRACT_OVERLAP));
					case AcceptContractResult.RouteDisconnect:
						return new CallResult(Localization.GetText(LocalizationTag.PHONE_CALL_CONTRACT_DISCONNECT));
					default:
						return new CallResult(Localization.GetText(LocalizationTag.ERROR_IMPOSSIBLE));
				}
			} else {
				contractState.PauseContract();
				return new CallResult(Localization.GetText(LocalizationTag.PHONE_CALL_CONTRACT_PAUSED));
			}
		};
	}

	/// <summary>
	/// Blocked during the tutorial; otherwise the contract is stopped when the result point is
	/// reached.
	/// </summary>
	public void CallForContractCancel(ContractState contractState) {
		SingletonBehaviour<PhoneUI>.Get().OpenCall();
		Setup(contractState, contractState.Provider);
		queuedCallAction = () => {
			if (SingletonBehaviour<TutorialManager>.Get().isTutorial) {
				return new CallResult(Localization.GetText(LocalizationTag.PHONE_CALL_BLOCK_BY_TUTORIAL));
			}
			contractState.StopContract();
			return new CallResult(Localization.GetText(LocalizationTag.PHONE_CALL_CONTRACT_CANCEL));
		};
	}

	/// <summary>
	/// Blocked during the tutorial; otherwise contract adjusting starts in SigningUI at the result
	/// point, while the call timer keeps running.
	/// </summary>
	public void CallForContractAdjust(ContractState contractState) {
		SingletonBehaviour<PhoneUI>.Get().OpenCall();
		Setup(contractState, contractState.Provider);
		queuedCallAction = () => {
			if (SingletonBehaviour<TutorialManager>.Get().isTutorial) {
				return new CallResult(Localization.GetText(LocalizationTag.PHONE_CALL_BLOCK_BY_TUTORIAL));
			}
			SingletonBehaviour<SigningUI>.Get().StartContractAdjusting(contractState);
			return new CallResult(Localization.GetText(LocalizationTag.PHONE_CALL_CONTRACT_ADJUST));
		};
	}

	/// <summary>
	/// Closing the phone is disabled for the whole call. It is re-enabled at the result point for
	/// plain results, or only after the disconnect delay for results with a follow-up. Example: a
	/// connect draw of 1.5 s gives three 0.5 s steps of "CONNECTING", "CONNECTING." and
	/// "CONNECTING..".
	/// </summary>
	private IEnumerator callSequence(Func<CallResult> onResult) {
		SingletonBehaviour<PhoneUI>.Get().DisableClosing();
		hangupButton.alpha = 1f;
		hangupButton.interactable = true;
		float connectingTime = Randomg.Symmetrical(connectTimeMean, connectTimeSTD) / 3f;
		connectionField.text = Localization.GetText(LocalizationTag.PHONE_CALL_CONNECTING).ToUpper();
		yield return new WaitForSeconds(connectingTime);
		connectionField.text = Localization.GetText(LocalizationTag.PHONE_CALL_CONNECTING).ToUpper() + ".";
		yield return new WaitForSeconds(connectingTime);
		connectionField.text = Localization.GetText(LocalizationTag.PHONE_CALL_CONNECTING).ToUpper() + "..";
		yield return new WaitForSeconds(connectingTime);
		bool showedResult = false;
		float callTime = Randomg.Symmetrical(callTimeMean, callTimeSTD);
		float resultTime = callTime * resultAtPercent;
		float realTime = 0f;
		CallResult result = null;
		// Advances per frame by Time.deltaTime, so the call length is real time and the result
		// point falls on the first frame after resultTime.
		while (realTime < callTime) {
			realTime += Time.deltaTime;
			// Example with callsecondsPerSecond 4: realTime 20 s gives 80 call seconds, so minutes
			// 1, seconds 20, shown as "01:20".
			float minutes = (realTime * callsecondsPerSecond / 60f).floor();
			float seconds = ((realTime * callsecondsPerSecond) - minutes * 60f).floor();
			connectionField.text = Localization.GetText(LocalizationTag.PHONE_CALL_CALLING).ToUpper() + " " + minutes.ToString("00") + ":" + seconds.ToString("00");

			// The hang-up button is dimmed and disabled once the action has run, so the user can
			// no longer cut the call after it took effect.
			if (!showedResult && realTime > resultTime) {
				showedResult = true;
				hangupButton.alpha = 0.3f;
				hangupButton.interactable = false;
				responseFrame.SetActive(true);
				result = onResult();
				responseField.text = result.responseText;
				// A result with a follow-up keeps the phone locked, because the follow-up runs
				// only after the disconnect delay.
				if (!result.hasOnResultMethod()) {
					SingletonBehaviour<PhoneUI>.Get().EnableClosing();
				}
				InvokeOnCallEndedWithResult();
			}
			yield return null;
		}
		connectionField.text = Localization.GetText(LocalizationTag.PHONE_CALL_DISCONNECTED).ToUpper();
		yield return new WaitForSeconds(Randomg.Symmetrical(disconnectTimeMean, disconnectTimeSTD));

		// result is still null if the loop ended before passing resultTime, for example with
		// resultAtPercent of 1 or more. The phone then just closes and no action runs.
		if (result == null || !result.hasOnResultMethod()) {
			SingletonBehaviour<PhoneUI>.Get().Close();
		} else {
			SingletonBehaviour<PhoneUI>.Get().EnableClosing();
			// A follow-up returning true leaves the phone open, for example showing the inbox
			// message it opened.
			if (!result.onResultMethodAndKeepPhoneOpened()) {
				SingletonBehaviour<PhoneUI>.Get().Close();
			}
		}
	}
	/// <summary>
	/// Stopping all coroutines aborts callSequence; if that happens before the result point, the
	/// queued action never runs.
	/// </summary>
	public void HangUp() {
		StopAllCoroutines();
		StartCoroutine(hangUpSequence());
	}

	/// <summary>
	/// Closing is re-enabled at once; the phone closes by itself after the disconnect delay.
	/// </summary>
	private IEnumerator hangUpSequence() {
		SingletonBehaviour<PhoneUI>.Get().EnableClosing();
		hangupButton.alpha = 0.3f;
		hangupButton.interactable = false;
		connectionField.text = Localization.GetText(LocalizationTag.PHONE_CALL_USER_DISCONNECTED).ToUpper();
		yield return new WaitForSeconds(Randomg.Symmetrical(disconnectTimeMean, disconnectTimeSTD));
		SingletonBehaviour<PhoneUI>.Get().Close();
	}

	/// <summary>
	/// Response text from a call, plus an optional follow-up run after the call disconnects.
	/// </summary>
	private class CallResult {
		public string responseText;
		/// <summary>
		/// Run after the disconnect delay; returning true keeps the phone open, false closes it.
		/// </summary>
		public Func<bool> onResultMethodAndKeepPhoneOpened;

		public CallResult(string responseText) {
			this.responseText = responseText;
			this.onResultMethodAndKeepPhoneOpened = null;
		}

		public CallResult(string responseText, Func<bool> afterResponse) {
			this.responseText = responseText;
			this.onResultMethodAndKeepPhoneOpened = afterResponse;
		}

		public bool hasOnResultMethod() {
			return onResultMethodAndKeepPhoneOpened != null;
		}
	}
}
