// Stand-in for the HashType enum of the Google.Authenticator library (TOTP hash algorithm),
// which no NuGet registry serves here. Only the member the project calls is declared.
namespace Google.Authenticator
{
    /// <summary>
    /// Algoritmo HMAC usato per i codici a tempo (TOTP).
    /// </summary>
    public enum HashType
    {
        SHA1,
    }
}
