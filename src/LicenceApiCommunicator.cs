using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Asn1.X9; 
using Org.BouncyCastle.Crypto.Parameters; 
using Org.BouncyCastle.Math; 
using Org.BouncyCastle.Security;

/// <summary>
/// Talks to the licensing backend over JSON POST requests and checks an ECDSA signature on
/// successful replies, except where a flag skips it.
/// </summary>
public class LicenceApiCommunicator
{
    public enum LicenceValidationStatus : int { VALID, INVALID, EXPIRED, TOO_MANY_ACTIVATIONS }

	private static readonly string API_URL = Environment.GetEnvironmentVariable("LICENCE_API_URL") ?? "https://licensing.example/licensing/rest/v1/";
	private static readonly int API_TIMEOUT = 30;

	// Signature public key
	public static readonly BigInteger SIGNATURE_PUBLIC_KEY_X = new BigInteger(1, Convert.FromBase64String("seDuLYBLEQqR3f8FTdqf/rAfJt6Gv5O/IPlciEq0t4o="));
	public static readonly BigInteger SIGNATURE_PUBLIC_KEY_Y = new BigInteger(1, Convert.FromBase64String("YS9xOUvf3Pcfk0068BTeAtJJ/if5BgSpDgBx/qsvZ/o="));
	private static readonly String SIGNATURE_HEADER = "X-Signature";

    [Serializable]
    public class LicenceValidationRequest {
		public string hashedLicenceKey;
		public string deviceId;
		public string deviceName;
		public string deviceDescription;
    }

    [Serializable]
    public class LicenceValidationResponse {
        public string licenceStatus; 		// $/components/schemas/LicenceStatus
        public string activationTime; 		// $.components.schemas.IsoDateTime
        public string currentTime; 			// $.components.schemas.IsoDateTime
		public string validUntil; 			// $.components.schemas.IsoDateTime
		public long offlineSeconds; 	// $.components.schemas.OfflinePlayTime
        public string owner; 				// $.components.schemas.LicenceOwner
    }

    [Serializable]
    public class LicenceRevokeRequest {
		public string hashedLicenceKey;
		public string deviceId;
	}

    public enum APIRequestProcessingFlags
    {
        /// <summary>
        /// Revocation sends this flag, so its replies are accepted without a signature header.
        /// </summary>
        SKIP_SIGNATURE_VERIFICATION = 1 << 0
    }


	/**
	 * The response handler gets the raw body and its X-Signature header with the parsed answer, so that the answer can be verified again later
	 */
	public IEnumerator ValidateLicence(LicenceValidationRequest validationRequest, Action<LicenceValidationResponse, string, string> responseHandler, Action<Exception> errorHandler) {
        string body = null, signature = null;
        yield return SendRequest<LicenceValidationRequest, LicenceValidationResponse>(validationRequest, "licence/validate", response => responseHandler(response, body, signature), errorHandler, 0,
            (receivedBody, receivedSignature) => { body = receivedBody; signature = receivedSignature; });
	}

    /**
     * Sends a revokation request for the specified licence/device pair
     *
     * Revokation means that the device will be removed from the list of devices that have been activated
     * To be able to use the software on that device again, it needs to be reactivated
    **/
    public IEnumerator RevokeLicence(
        string hashedLicenceKey, string deviceId,
        Action<Empty> responseHandler, Action<Exception> errorHandler
    ) {
        var requestBody = new LicenceRevokeRequest {
           hashedLicenceKey = hashedLicenceKey,
           deviceId = deviceId,
        };
        yield return SendRequest(requestBody, "licence/revoke", responseHandler, errorHandler, APIRequestProcessingFlags.SKIP_SIGNATURE_VERIFICATION);
    }

	/**
	 * Actually sends a request to the licensing backend
	 * 
	 * This method calls the endpoint, verifies the response signature, handles basic network errors and translates the request and response body from/to their respective JSON representation
	 * If the request succeeds, the return body is supplied asynchronously via the responseHandler-callback
	 * Otherwise, the callback errorHandler is called.
	*/
	protected IEnumerator SendRequest<T, R>(
		T requestBody,
		string resourcePath,

		Action<R> responseHandler,
		Action<Exception> errorHandler,
        APIRequestProcessingFlags flags = 0,
        Action<string, string> rawResponseHandler = null
	) where T : new() where R : new()
	{
		string requestBodyJSON = JsonUtility.ToJson(requestBody);
		var licenceAPIRequest = CreatePostRequest(requestBodyJSON, API_URL + resourcePath);
        Debug.Log($"LicenceApiCommunicator: Sending Http request to '{licenceAPIRequest.url}'");
		// Network failures are not checked here; they give a response code that is not 200/204 and
		// so take the error-parsing path.
		yield return licenceAPIRequest.SendWebRequest();

		try
		{
			var responseBodyString = licenceAPIRequest.downloadHandler.text;
            Debug.Log($"LicenceApiCommunicator: Received response:\n{responseBodyString}");

            bool normalProcessing = false;
            // Only 200 and 204 count as success; every other code, including other 2xx codes, is
            // parsed as an error body.
            switch(licenceAPIRequest.responseCode) {
                case 200:
                case 204:
                    normalProcessing = true;
                break;
            }
			if(normalProcessing)
			{
                // The signature covers the raw response bytes and is checked before any parsing,
                // so a reply that fails the check never reaches responseHandler.
                if ((flags & APIRequestProcessingFlags.SKIP_SIGNATURE_VERIFICATION) == 0)
                {
                    var signatureCorrect = VerifySignature(licenceAPIRequest);
                        Debug.Log($"Response Signature verified: {signatureCorrect}");
                    if (!signatureCorrect)
                    {
                        throw new LicenceApiCommmunicatorException("signature.invalid", "The signature could not be verified");
                    }
                }

                rawResponseHandler?.Invoke(responseBodyString, licenceAPIRequest.GetResponseHeader(SIGNATURE_HEADER));

                // An empty body, as with 204, still calls the handler with a new R, so callers
                // always get a non-null object on success.
                if(!responseBodyString.IsNullOrEmpty()) {
                        var responseBody = JsonUtility.FromJson<R>(responseBodyString);
                        responseHandler.Invoke(responseBody);
                } else {
                        var responseBody = new R();
                        responseHandler.Invoke(responseBody);
                }
			}
			else
			{
				// This path always throws: either a Content-Type exception or the parsed server
				// error. Both are caught below and reported through errorHandler.
				CheckContentType(licenceAPIRequest);
				CheckForErrors(responseBodyString);
			}
		}
		catch (LicenceApiCommmunicatorException e)
		{
            // Callbacks run inside this try, so an exception thrown by responseHandler is also
            // routed to errorHandler.
            Debug.LogError($"LicenceApiCommunicator: Got an error from the API: {e.Code}: {e.Message}");
			errorHandler(e);
		}
		catch (Exception e)
		{
            Debug.LogError($"LicenceApiCommunicator: Unexpected error while processing the response: {e}");
			errorHandler(e);
		}
	}

	/**
	 * Constructs a no-frills POST request with just a body
	 * 
	 * Signature is verified after the request has completed
	 */
	protected UnityWebRequest CreatePostRequest(string requestBody, string url)
	{
		var request = GetBytes(requestBody);
		var webRequest = new UnityWebRequest {
			url = url,
			method = "POST",
			uploadHandler = new UploadHandlerRaw(request) {
				contentType = "application/json"
			},
			timeout = API_TIMEOUT
		};
        // Sets Content-Type on the request headers as well as on the upload handler.
        webRequest.SetRequestHeader("Content-Type", "application/json");

		webRequest.downloadHandler = new DownloadHandlerBuffer();

		return webRequest;
	}

	protected byte[] GetBytes(String data)
	{
		return Encoding.UTF8.GetBytes(data.ToCharArray());
	}

	/* 
	 * Parses the response body as an Error Response
	 *
	 * Because default JSON parsing functions are not designed for error checks, throws instead
	 */
	protected void CheckForErrors(string responseBodyString)
	{
		// A body that is not error JSON can leave error null, and the resulting exception falls to
		// the generic catch.
		var parsedResponse = JsonUtility.FromJson<ErrorResponse>(responseBodyString);
		throw new LicenceApiCommmunicatorException(parsedResponse.error.code, parsedResponse.error.message);
	}

	/*
	 * Checks whether the response body is of the expected type
	 */
	protected void CheckContentType(UnityWebRequest www, string expectedContentType="application/json")
	{
		var contentType = www.GetResponseHeader("Content-Type");
		if(contentType.IsNullOrEmpty())
		{
			throw new LicenceApiCommmunicatorException("missingContentType", "Invalid response: \"Content-Type\" was not found in the response headers of UnityWebRequest");
		}

		// The header must match exactly, so a value with parameters such as a charset is rejected.
		if(contentType != expectedContentType)
		{
			throw new LicenceApiCommmunicatorException("invalidContentType", $"Expected Content-Type was '{expectedContentType}', but got '{contentType}' in UnityWebRequest");
		}
	}

	/*
	 * Verifies the signature of the response body based on the known public key
	 */
	private bool VerifySignature(UnityWebRequest www)
	{
		var message = www.downloadHandler.data;
		// A missing X-Signature header makes the decode throw. This surfaces through the generic
		// catch rather than as signature.invalid.
		var messageSignature = Convert.FromBase64String(www.GetResponseHeader(SIGNATURE_HEADER));

		return VerifySignature(message, messageSignature, SIGNATURE_PUBLIC_KEY_X, SIGNATURE_PUBLIC_KEY_Y);
	}

	public static bool VerifySignature(byte[] message, byte[] signature, BigInteger publicKeyX, BigInteger publicKeyY) {
		// The key is a raw point on secp256k1 given as big-endian X and Y. The signature must be
		// in the DER form that BouncyCastle's SHA-256withECDSA signer expects.
		var curveParams = ECNamedCurveTable.GetByName("secp256k1");
		var domainParams = new ECDomainParameters(
			curveParams.Curve, 
			curveParams.G, 
			curveParams.N, 
			curveParams.H, 
			curveParams.GetSeed()
		);

		var Q = curveParams.Curve.CreatePoint(publicKeyX, publicKeyY);
		var key = new ECPublicKeyParameters(Q, domainParams);

		var verifier = SignerUtilities.GetSigner("SHA-256withECDSA");
		verifier.Init(false, key);
		verifier.BlockUpdate(message, 0, message.Length);

		return verifier.VerifySignature(signature);
	}




	[Serializable]
	public class ErrorResponse
	{
		[Serializable]
		public class ErrorDetails
		{
			public string code;
			public string message;
			public string target;
			public string trace;
		}

		public ErrorDetails error;
	}

    
	[Serializable]
	public class Empty { }
}

[System.Serializable]
public class LicenceApiCommmunicatorException : Exception
{
	public string Code { get; private set; }

	/// <summary>
	/// Code carries the machine-readable error id, either from the server's error.code or from
	/// local ids such as signature.invalid.
	/// </summary>
	public LicenceApiCommmunicatorException(string code) { 
		this.Code = code;
	}

	public LicenceApiCommmunicatorException(string code, string message) : base(message) {
		this.Code = code;
	}

	public LicenceApiCommmunicatorException(string code, string message, System.Exception inner) : base(message, inner) {
		this.Code = code;
	}
}
