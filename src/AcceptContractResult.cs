/// <summary>
/// Outcome of accepting a contract: accepted, route overlap or route disconnect.
/// </summary>
public enum AcceptContractResult
{
    Accepted
    , RouteOverlap
    , RouteDisconnect
}
