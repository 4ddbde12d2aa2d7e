// Stand-in for Google.Authenticator (GoogleAuthenticator package): SetupCode, what an
// authenticator app needs to register an account. Only the members the project reads.
namespace Google.Authenticator
{
    public class SetupCode
    {
        public SetupCode(string manualEntryKey, string qrCodeSetupImageUrl)
        {
            ManualEntryKey = manualEntryKey;
            QrCodeSetupImageUrl = qrCodeSetupImageUrl;
        }

        /// <summary>
        /// The secret in Base32, for typing into the app by hand.
        /// </summary>
        public string ManualEntryKey { get; }

        /// <summary>
        /// The otpauth URI as a QR code, in the form "data:image/png;base64,...".
        /// </summary>
        public string QrCodeSetupImageUrl { get; }
    }
}
