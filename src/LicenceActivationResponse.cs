/// <summary>
/// Results of a licence activation attempt: success states, or failures for the connection, the
/// key, too many activations or expiry.
/// </summary>
public enum LicenceActivationResponse
{
	None
	, ConnectionFailed
	, Activated
	, Deactivated
	, InvalidKey
	, TooManyActivations
	, LicenceExpired
}
