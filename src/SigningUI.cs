/*
 * Runs the desk screen where orders are read and contracts are picked, adjusted or viewed. Each
 * public opener records a DisplayState, activates the matching children (order paper, card wheel,
 * contract paper, laptop), shows the screen, enables its canvas groups and starts a WatchesUI
 * workload. Close later reads the stored state to decide on follow-up work: adding a previewed
 * order to the play field, advancing tutorial steps and hiding the desk props. During signing,
 * PickCard and RepickCard swap the card wheel and laptop for the contract paper and back.
 */
using UnityEngine;

public class SigningUI : SingletonBehaviour<SigningUI>
{
    /// <summary>
    /// Records which opener last ran; Close branches on it, so each opener must set it before the
    /// screen can be closed correctly.
    /// </summary>
    private enum DisplayState
    {
        None,
        PreviewingOrder,
        ShowingOrder,
        ShowingContract,
        ShowingLSPCards,
        AdjustingContract,
        PickingLSP
    }

    private DisplayState displayState = DisplayState.None;
    private Order activeOrder;
    private ContractState activeContract;
    /// <summary>
    /// Guards Close, so a second call with no opener in between does nothing.
    /// </summary>
    private bool opened;

    [Header("References")]
    public OrderPaper orderPaper;
    public CardWheel cardWheel;
    public ContractPaper contract;
    public ProviderInfoLaptop laptop;
    /// <summary>
    /// Kept non-interactive and ignoring raycasts while the screen is closed; each opener enables
    /// them.
    /// </summary>
    public CanvasGroup[] canvasGroups;

    public GameObject cardboxOnDesk;
    public GameObject laptopOnDesk;
    [Space(20)]
    public GameSimulation simulation;

    protected override void OnInitialize()
    {
        orderPaper.gameObject.SetActive(false);
        cardWheel.gameObject.SetActive(false);
        contract.gameObject.SetActive(false);
        laptop.gameObject.SetActive(false);

        gameObject.SetActive(true);
        // After every panel is turned off, the screen object itself is activated and given its
        // starting transition with input disabled, ready for an opener.
        Transition.PopStart(this);

        foreach (CanvasGroup canvasGroup in canvasGroups)
        {
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }
    }
    protected override void OnEnabling()
    {

    }
    protected override void OnDestroying()
    {

    }

    void SetCanvasGroupsEnabled(bool state) {
        foreach(CanvasGroup group in canvasGroups) {
            group.interactable = state;
            group.blocksRaycasts = state;
        }
    }

    public void OpenOrder(Order order)
    {
        Debug.Log("I am not sure this method is ever called. Can you let Alex know if this is the case?");

        opened = true;
        displayState = DisplayState.ShowingOrder;
        activeOrder = order;

        orderPaper.DisplayOrder(order);

        gameObject.SetActive(true);
        orderPaper.gameObject.SetActive(true);
        cardWheel.gameObject.SetActive(false);
        contract.gameObject.SetActive(false);
        laptop.gameObject.SetActive(false);
        Transition.Pop(this);
        SetCanvasGroupsEnabled(true);

        WatchesUI.Get().StartWorkload(order.productTypeEnum);
    }

    public void PreviewOrder(Order order)
    {
        opened = true;
        displayState = DisplayState.PreviewingOrder;
        // Previewing differs from OpenOrder only in Close, which then adds this order to the play
        // field and advances the tutorial.
        activeOrder = order;

        orderPaper.DisplayOrder(order);

        gameObject.SetActive(true);
        orderPaper.gameObject.SetActive(true);
        cardWheel.gameObject.SetActive(false);
        contract.gameObject.SetActive(false);
        laptop.gameObject.SetActive(false);
        Transition.Pop(this);
        SetCanvasGroupsEnabled(true);

        WatchesUI.Get().StartWorkload(order.productTypeEnum);
    }
    public void OpenCardBox()
    {
        opened = true;
        displayState = DisplayState.ShowingLSPCards;
        gameObject.SetActive(true);

        orderPaper.gameObject.SetActive(false);
        cardWheel.gameObject.SetActive(true);
        contract.gameObject.SetActive(false);
        laptop.gameObject.SetActive(true);

        Transition.Pop(this);
        Transition.Pop(cardboxOnDesk);
        Transition.Pop(laptopOnDesk);

        // The card box opened from the desk is view-only; StartContractSigning uses the same wheel
        // with picking enabled.
        cardWheel.SetViewingOnly(true);
        SetCanvasGroupsEnabled(true);

        TutorialManager.Get().HandleTutorialStep(TutorialStep.Step03_Cardbox);
        WatchesUI.Get().StartWorkload(ProductType.None);
    }

    public void StartContractSigning(Order order)
    {
        opened = true;
        displayState = DisplayState.PickingLSP;
        activeOrder = order;

        orderPaper.DisplayOrder(order);

        gameObject.SetActive(true);
        orderPaper.gameObject.SetActive(true);
        cardWheel.gameObject.SetActive(true);
        contract.gameObject.SetActive(false);
        laptop.gameObject.SetActive(true);

        Transition.Pop(this);
        Transition.Pop(cardboxOnDesk);
        Transition.Pop(laptopOnDesk);

        cardWheel.SetViewingOnly(false);
        SetCanvasGroupsEnabled(true);
        TutorialManager.Get().HandleTutorialStep(TutorialStep.Step08_Sign1st);

        WatchesUI.Get().StartWorkload(order.productTypeEnum);
    }

    public void StartContractAdjusting(ContractState contractState)
    {
        opened = true;
        displayState = DisplayState.AdjustingContract;
        activeOrder = contractState.Order;

        orderPaper.DisplayOrder(activeOrder);

        gameObject.SetActive(true);
        orderPaper.gameObject.SetActive(true);
        cardWheel.gameObject.SetActive(false);
        contract.gameObject.SetActive(true);
        // Sets up the contract paper for adjusting an existing contract state, while OpenContract
        // sets it up for viewing.
        contract.SetupAdjusting(contractState);
        laptop.gameObject.SetActive(false);

        Transition.Pop(this);
        SetCanvasGroupsEnabled(true);

        WatchesUI.Get().StartWorkload(contractState.Order.productTypeEnum);
    }

    public void OpenContract(ContractState contractState)
    {
        opened = true;
        displayState = DisplayState.ShowingContract;
        // activeContract is only assigned here.
        activeContract = contractState;
        activeOrder = contractState.Order;

        orderPaper.DisplayOrder(activeOrder);

        gameObject.SetActive(true);
        orderPaper.gameObject.SetActive(true);
        cardWheel.gameObject.SetActive(false);
        laptop.gameObject.SetActive(false);
        contract.gameObject.SetActive(true);
        contract.SetupViewing(contractState);

        Transition.Pop(this);
        SetCanvasGroupsEnabled(true);

        WatchesUI.Get().StartWorkload(contractState.Order.productTypeEnum);
    }

    public void Open()
    {
        opened = true;
        // Opens as PickingLSP with the order paper, but keeps the current activeOrder and leaves
        // the card wheel, laptop and desk props as they are.
        displayState = DisplayState.PickingLSP;
        gameObject.SetActive(true);
        Transition.Pop(this);
        SetCanvasGroupsEnabled(true);

        orderPaper.gameObject.SetActive(true);
        contract.gameObject.SetActive(false);

        WatchesUI.Get().StartWorkload(ProductType.None);
    }

    public void Close()
    {
        if (!opened) return;
        opened = false;
        if (displayState == DisplayState.PreviewingOrder)
        {
            // The previewed order is only handed to the play field when the preview closes.
            PlayFieldUI.Get().AddOrder(activeOrder);
            TutorialManager.Get().HandleTutorialStep(TutorialStep.Step07_OrderBanner);
        }
        Transition.Unpop(this);
        if (displayState == DisplayState.ShowingLSPCards)
        {
            TutorialManager.Get().HandleTutorialStep(TutorialStep.Step04_KPI);
        }
        // Signing tutorial steps require exactly one order field on the play field: one contract
        // banner advances to step 9, two to step 10.
        if (displayState == DisplayState.PickingLSP && PlayFieldUI.Get().orderFields != null && PlayFieldUI.Get().orderFields.Count == 1)
        {
            if (PlayFieldUI.Get().orderFields[0].contractBanners != null && PlayFieldUI.Get().orderFields[0].contractBanners.Count == 1)
            {
                TutorialManager.Get().HandleTutorialStep(TutorialStep.Step09_ContractBanner);
            }
            if (PlayFieldUI.Get().orderFields[0].contractBanners != null && PlayFieldUI.Get().orderFields[0].contractBanners.Count == 2)
            {
                TutorialManager.Get().HandleTutorialStep(TutorialStep.Step10_Signed2nd);
            }
        }
        // Only these two states popped the card box and laptop props, so only they unpop them.
        if (displayState == DisplayState.ShowingLSPCards || displayState == DisplayState.PickingLSP)
        {
            Transition.Unpop(cardboxOnDesk);
            Transition.Unpop(laptopOnDesk);
        }
        SetCanvasGroupsEnabled(false);
        WatchesUI.Get().Close();
    }

    public void PickCard(Provider provider)
    {
        // Choosing a provider hides the wheel and laptop and shows a contract prepared for the
        // active order and that provider; RepickCard reverses this.
        Transition.Unpop(cardWheel);
        Transition.Unpop(laptop);
        contract.gameObject.SetActive(true);
        contract.Setup(activeOrder, provider);
        Transition.Pop(contract);
    }

    public void RepickCard()
    {
        Transition.Pop(cardWheel);
        Transition.Pop(laptop);
        Transition.Unpop(contract);
    }

    public void SignContract()
    {
        // Signing goes through Close, so the PickingLSP tutorial checks there run after a
        // signature.
        Close();
    }
}
