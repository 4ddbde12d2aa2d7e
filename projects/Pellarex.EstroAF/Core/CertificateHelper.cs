/*
 * Installs, removes and checks a password-protected certificate file against the Personal store of
 * the local machine. Each method loads the file into an X509Certificate2 with the password copied
 * into a SecureString and opens the store. It then tests membership with Contains before adding or
 * removing anything, and closes the store. Install also grants Everyone read access to the private
 * key container of the added certificate.
 */
using System.Linq;
using System.IO;
using System.Security;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using System;

namespace Pellarex.EstroAF.Core
{
    public static class CertificateHelper
    {
        public static bool ExistCertificate(string certificatePath, string password)
        {
            // Unlike Install and Uninstall, this method throws when the file is missing instead of
            // only logging it.
            bool retVal = false;
            if (!File.Exists(certificatePath))
            {
                LogHelper.Write(string.Format("File \"{0}\" inesistente !", certificatePath));
                throw new Exception(string.Format("File \"{0}\" inesistente !", certificatePath));
            }
            var rootcertificatesStore = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            rootcertificatesStore.Open(OpenFlags.ReadOnly);

            var securePassword = new SecureString();
            // A null password throws here; an empty password gives an empty SecureString.
            password.ToCharArray().ToList().ForEach(x => securePassword.AppendChar(x));

            X509Certificate2 certificatetoInstall = new X509Certificate2(certificatePath, securePassword, X509KeyStorageFlags.PersistKeySet);
            // Only true when the store already holds a certificate equal to the one loaded from
            // the file.
            if (rootcertificatesStore.Certificates.Contains(certificatetoInstall))
            {
                retVal = true;
            }
            rootcertificatesStore.Close();
            return retVal;
        }

        /// <summary>
        /// Removes the certificate only when the store contains it, so calling this twice, or on a
        /// certificate that was never installed, changes nothing.
        /// </summary>
        public static void Uninstall(string certificatePath, string password)
        {
            if (!File.Exists(certificatePath))
            {
                LogHelper.Write(string.Format("File \"{0}\" inesistente !", certificatePath));
            }
            var rootcertificatesStore = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            // ReadWrite is needed because Remove changes the store.
            rootcertificatesStore.Open(OpenFlags.ReadWrite);

            var securePassword = new SecureString();
            password.ToCharArray().ToList().ForEach(x => securePassword.AppendChar(x));

            X509Certificate2 certificatetoInstall = new X509Certificate2(certificatePath, securePassword, X509KeyStorageFlags.PersistKeySet);
            if (rootcertificatesStore.Certificates.Contains(certificatetoInstall))
            {
                rootcertificatesStore.Remove(certificatetoInstall);
                LogHelper.Write("Rimozione terminata");

            }
            rootcertificatesStore.Close();
        }

        public static void Install(string certificatePath, string password)
        {
            if (!File.Exists(certificatePath))
            {
                LogHelper.Write(string.Format("File \"{0}\" inesistente", certificatePath));
            }
            var rootcertificatesStore = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            rootcertificatesStore.Open(OpenFlags.ReadWrite);

            var securePassword = new SecureString();
            password.ToCharArray().ToList().ForEach(x => securePassword.AppendChar(x));

            // MachineKeySet puts the imported private key in the machine key store rather than the
            // current user's, and PersistKeySet keeps it after this object is gone. Together they
            // let other accounts on the machine use the key once the ACL below allows it.
            X509Certificate2 certificatetoInstall = new X509Certificate2(certificatePath, securePassword, X509KeyStorageFlags.PersistKeySet | X509KeyStorageFlags.MachineKeySet);
            if (rootcertificatesStore.Certificates.Contains(certificatetoInstall))
            {
                LogHelper.Write("Certificato già presente");

            }
            else
            {
                rootcertificatesStore.Add(certificatetoInstall);
                // The permission step runs only for keys exposed as RSACryptoServiceProvider; for
                // any other key type the certificate is added and only the completion is logged.
                var privateKey = certificatetoInstall.PrivateKey as RSACryptoServiceProvider;
                if (privateKey != null)
                {
                    LogHelper.Write("Configurazione proprietà e permessi certificato");

                    // UseExistingKey with the same provider and container name opens the key that
                    // was just imported, and no new key is generated.
                    var parms = new CspParameters(privateKey.CspKeyContainerInfo.ProviderType, privateKey.CspKeyContainerInfo.ProviderName, privateKey.CspKeyContainerInfo.KeyContainerName)
                    {
                        Flags = CspProviderFlags.UseExistingKey | CspProviderFlags.UseMachineKeyStore
                    };
                    parms.CryptoKeySecurity = privateKey.CspKeyContainerInfo.CryptoKeySecurity;
                    // The rule is added to the container's current security descriptor, so
                    // existing access entries are kept and read access for Everyone is added.
                    parms.CryptoKeySecurity.AddAccessRule(new CryptoKeyAccessRule("Everyone", CryptoKeyRights.GenericRead, AccessControlType.Allow));
                    // Constructing the provider with these parameters applies CryptoKeySecurity to
                    // the key container. The instance is disposed at once because it is only
                    // needed for that side effect.
                    using (new RSACryptoServiceProvider(parms)) { };
                }
                LogHelper.Write("Installazione terminata");
            }

            rootcertificatesStore.Close();

        }
    }
}
