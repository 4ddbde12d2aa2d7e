/*
 * Creates and installs a certificate for the local machine when a lookup by machine name finds
 * none. A root certificate with its own 2048-bit RSA key is built and self-signed first. Its
 * private key comes back through a ref parameter and signs a second 2048-bit RSA certificate whose
 * subject is the machine name. Both certificates are built with BouncyCastle, converted to
 * X509Certificate2 and written to the local machine's personal store. The root is then removed
 * again, which leaves only the signed certificate there, and store exceptions reach the caller.
 */
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Crypto.Prng;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.X509;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace OndaSetup.Helpers
{
    internal static class SelfSignedCertificateHelper
    {
        /// <summary>
        /// Example: on a machine named HOST01 with issuerName "Setup", the root is named
        /// CN=HOST01RootCA and the stored certificate has subject CN=HOST01 and issuer CN=Setup. If
        /// the lookup returns a certificate, nothing is generated or stored.
        /// </summary>
        public static void CreateSelfSignedCertificate(string issuerName)
        {
            var issuer = Environment.MachineName;
            var issuerSubjectName = $"CN={issuerName}";
            var subjectName = $"CN={issuer}";
            var cert = Pellarex.EstroAF.Core.IISConfigHelper.GetCertificateByIssuerName(issuer);
            if (cert == null)
            {
                AsymmetricKeyParameter CAprivateKey = null;
                // The root has to exist first, because its private key, set through the ref
                // argument, signs the machine certificate on the next call.
                X509Certificate2 CAcert = GenerateCACertificate(subjectName + "RootCA", ref CAprivateKey);
                AddCertToStore(CAcert);

                X509Certificate2 cert2 = GenerateSelfSignedCertificate(subjectName, issuerSubjectName, CAprivateKey);
                // The certificate is exported to PFX with no password and imported again with
                // Exportable and PersistKeySet, so the stored copy has a key that can be exported
                // and that stays in its container after this object is gone.
                AddCertToStore(new X509Certificate2(cert2.Export(X509ContentType.Pfx), (string)null, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet));

                // Rimuovi dall'archivio - in caso contrario appare 2 volte in IIS certificates
                RemoveCertFromStore(CAcert);


            }

        }

        /// <summary>
        /// Builds an X.509 v3 certificate for subjectName with the issuer DN taken from issuerName.
        /// It holds a freshly generated RSA public key and is signed with issuerPrivKey using
        /// SHA-256 with RSA. The new private key is attached to the returned certificate.
        /// </summary>
        private static X509Certificate2 GenerateSelfSignedCertificate(string subjectName, string issuerName, AsymmetricKeyParameter issuerPrivKey)
        {
            const int keyStrength = 2048;

            // Generating Random Numbers
            var randomGenerator = new CryptoApiRandomGenerator();
            var random = new SecureRandom(randomGenerator);

            // The Certificate Generator
            var certificateGenerator = new X509V3CertificateGenerator();

            // Serial Number
            BigInteger serialNumber =
            BigIntegers.CreateRandomInRange(
            BigInteger.One, BigInteger.ValueOf(Int64.MaxValue), random);

            // The serial is random between 1 and Int64.MaxValue, so it always fits a positive
            // 64-bit value.
            certificateGenerator.SetSerialNumber(serialNumber);

            // Signature Algorithm
            const string signatureAlgorithm = "SHA256WithRSA";

            // Issuer and Subject Name
            var subjectDN = new X509Name(subjectName);
            // Both strings are parsed as X.500 names such as "CN=HOST01".
            var issuerDN = new X509Name(issuerName);
            certificateGenerator.SetIssuerDN(issuerDN);
            certificateGenerator.SetSubjectDN(subjectDN);

            // Valid For
            var notBefore = DateTime.UtcNow.Date;
            // Validity starts at midnight UTC of the current day and runs 20 years, so a call at
            // 15:00 UTC gives a certificate already valid from 00:00 that day.
            var notAfter = notBefore.AddYears(20);

            certificateGenerator.SetNotBefore(notBefore);
            certificateGenerator.SetNotAfter(notAfter);

            // Subject Public Key
            var keyGenerationParameters = new KeyGenerationParameters(random, keyStrength);
            var keyPairGenerator = new RsaKeyPairGenerator();
            keyPairGenerator.Init(keyGenerationParameters);
            var subjectKeyPair = keyPairGenerator.GenerateKeyPair();

            // The certificate carries the subject's new public key, but the signature below uses
            // the issuer's key, so the two keys differ.
            certificateGenerator.SetPublicKey(subjectKeyPair.Public);

            // bouncy castle certificate
            var bouncyCert = certificateGenerator.Generate(new Asn1SignatureFactory(signatureAlgorithm, issuerPrivKey, random));

            // net security certificate
            // we use bouncy to generate cert, convert to .net security cert, then add the private key back 
            // to the .net security cert.
            var info = PrivateKeyInfoFactory.CreatePrivateKeyInfo(subjectKeyPair.Private);

            // GetEncoded yields the DER bytes, and this .NET certificate holds only the public
            // part until the key is assigned below.
            var netCert = new X509Certificate2(bouncyCert.GetEncoded());

            // The PKCS#8 wrapper's inner key bytes are a PKCS#1 RSAPrivateKey sequence, which is
            // parsed here to reach the CRT components.
            var privateKeySequence = (Asn1Sequence)Asn1Object.FromByteArray(info.PrivateKey.GetDerEncoded());

            var rsa = RsaPrivateKeyStructure.GetInstance(privateKeySequence);
            var rsaparams = new RsaPrivateCrtKeyParameters(
            rsa.Modulus, rsa.PublicExponent, rsa.PrivateExponent, rsa.Prime1, rsa.Prime2, rsa.Exponent1, rsa.Exponent2, rsa.Coefficient);

            // The converted key matches the certificate's public key because both come from
            // subjectKeyPair.
            netCert.PrivateKey = ToDotNetKey(rsaparams);

            return netCert;
        }

        /// <summary>
        /// Copies the CRT key into a new RSACryptoServiceProvider. Each call uses a fresh GUID as
        /// the container name and so gets a separate container, and UseMachineKeyStore puts that
        /// container in the machine key store rather than the user profile. ToByteArrayUnsigned
        /// drops the sign byte a BigInteger may carry, because RSAParameters takes unsigned
        /// big-endian values.
        /// </summary>
        private static AsymmetricAlgorithm ToDotNetKey(RsaPrivateCrtKeyParameters privateKey)
        {
            var cspParameters = new CspParameters();
            cspParameters.KeyContainerName = Guid.NewGuid().ToString();
            cspParameters.KeyNumber = (int)KeyNumber.Exchange;
            cspParameters.Flags = CspProviderFlags.UseMachineKeyStore;
            var rsaProvider = new RSACryptoServiceProvider(cspParameters);
            var rsaParameters = new RSAParameters
            {
                Modulus = privateKey.Modulus.ToByteArrayUnsigned(),
                P = privateKey.P.ToByteArrayUnsigned(),
                Q = privateKey.Q.ToByteArrayUnsigned(),
                DP = privateKey.DP.ToByteArrayUnsigned(),
                DQ = privateKey.DQ.ToByteArrayUnsigned(),
                InverseQ = privateKey.QInv.ToByteArrayUnsigned(),
                D = privateKey.Exponent.ToByteArrayUnsigned(),
                Exponent = privateKey.PublicExponent.ToByteArrayUnsigned()
            };
            rsaProvider.ImportParameters(rsaParameters);
            return rsaProvider;
        }

        /// <summary>
        /// Builds a self-signed root: issuer and subject are the same name, and the certificate is
        /// signed with its own new private key. The returned certificate carries no private key;
        /// the caller gets that key only through CaPrivateKey.
        /// </summary>
        private static X509Certificate2 GenerateCACertificate(string subjectName, ref AsymmetricKeyParameter CaPrivateKey)
        {
            // Generator Random Number , Certificate Generator
            // 使用 BouncyCastle\C#对RSA的（公私）钥加密的证书生成方式,本例中实际使用的是SHA256来hash签名
            const int keyStrength = 2048;
            var randomGenerator = new CryptoApiRandomGenerator();
            var random = new SecureRandom(randomGenerator);
            var certificateGenerator = new X509V3CertificateGenerator();

            //  Serial Number
            BigInteger serialNumber =
            BigIntegers.CreateRandomInRange(
            BigInteger.One, BigInteger.ValueOf(Int64.MaxValue), random);
            certificateGenerator.SetSerialNumber(serialNumber);

            //  Signature Algorithm  使用哪种hash对钥加密,本例采用hash为 sha256,加密方式为RSA
            const string signatureAlgorithm = "SHA256WithRSA";

            //  Issuer and Subject Name  设置颁发者与使用者
            var subjectDN = new X509Name(subjectName);
            // The same DN object is used for issuer and subject, which makes the certificate
            // self-issued.
            var issuerDN = subjectDN;
            certificateGenerator.SetIssuerDN(issuerDN);
            certificateGenerator.SetSubjectDN(subjectDN);

            // Valid For 证书的使用时间
            var notBefore = DateTime.UtcNow.Date;
            var notAfter = notBefore.AddYears(20);

            certificateGenerator.SetNotBefore(notBefore);
            certificateGenerator.SetNotAfter(notAfter);

            // Subject Public Key 公私钥
            var keyGenerationParameters = new KeyGenerationParameters(random, keyStrength);
            var keyPairGenerator = new RsaKeyPairGenerator();
            keyPairGenerator.Init(keyGenerationParameters);
            var subjectKeyPair = keyPairGenerator.GenerateKeyPair();

            certificateGenerator.SetPublicKey(subjectKeyPair.Public);

            // bouncy castle certificate 开始生成证书
            var bouncyCert = certificateGenerator.Generate(new Asn1SignatureFactory(signatureAlgorithm, subjectKeyPair.Private, random));

            // net security certificate 仅公钥证书
            var netCert = new X509Certificate2(bouncyCert.GetEncoded());

            CaPrivateKey = subjectKeyPair.Private;

            return netCert;
        }

        /// <summary>
        /// Opens the local machine's personal store for writing and adds the certificate, which
        /// needs administrative rights. Exceptions are rethrown to the caller.
        /// </summary>
        private static bool AddCertToStore(X509Certificate2 cert)
        {
            bool ret = false;

            try
            {
                X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
                store.Open(OpenFlags.ReadWrite);
                store.Add(cert);

                store.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ret;
        }

        /// <summary>
        /// Opens the same local machine store used by AddCertToStore and removes the matching
        /// certificate; exceptions reach the caller.
        /// </summary>
        private static void RemoveCertFromStore(X509Certificate2 cert)
        {
            try
            {
                X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
                store.Open(OpenFlags.ReadWrite);
                store.Remove(cert);

                store.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
