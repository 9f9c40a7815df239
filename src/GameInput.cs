/// <summary>
/// The entry points through which the screens create and confirm contracts.
/// </summary>
public static class GameInput
{
    public static ContractState CreateDraftContract(OrderState orderState, ProviderState providerState)
    {
        return SetupNewContract(new ContractState(orderState, providerState));
    }

    /// <summary>
    /// The draft replaces the existing contract once it is confirmed.
    /// </summary>
    public static ContractState CreateDraftContractFromExisting(ContractState contractState)
    {
        return SetupNewContract(contractState.CreateDraftCopy());
    }

    public static void ConfirmContract(ContractState contractState)
    {
        contractState.ConfirmContract();
    }

    /// <summary>
    /// Hands the contract's own events on to the global ones and announces the contract.
    /// Confirmed, paused, resumed and stopped are raised globally by the contract itself.
    /// </summary>
    private static ContractState SetupNewContract(ContractState contractState)
    {
        GameEvents events = GameEvents.Get();

        contractState.onContractScheduleChange += events.onContractScheduleChange;
        contractState.onContractOptionChange += events.onContractOptionChange;
        contractState.onContractStatusChange += events.onContractStatusChange;
        contractState.onContractAborted += events.onContractAborted;

        if (events.onContractCreated != null)
        {
            events.onContractCreated(contractState);
        }

        return contractState;
    }
}
