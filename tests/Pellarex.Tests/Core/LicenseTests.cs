/*
 * Checks that LicenseReader refuses each way of reading a licence when none is usable. A missing
 * file or a null stream gives InvalidLicenseException with reason NotFound. An unsigned or garbled
 * document gives SignatureNotValid or the reader's generic licence error. The module string read
 * with no licence then leaves every module off. Reason asserts each refusal and returns its Reson,
 * so each check is a comparison of one enum value.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.License;
using Xunit;

namespace Pellarex.Tests.Core
{
    /// <summary>No key, no key resource and no valid licence exist here: every path must refuse.</summary>
    public class LicenseTests
    {
        /// <summary>
        /// A well-formed registration document with a validity window and one module, CONT at
        /// position 1, but no Signature element.
        /// </summary>
        private const string Unsigned = "<SoftwareRegistration><Prodotto>Pellarex</Prodotto><Versione>9.1.0</Versione>" +
            "<ValidityDate Start=\"01/01/2020\" End=\"31/12/2099\" /><Modules><Module Codice=\"CONT\" Pos=\"1\" /></Modules></SoftwareRegistration>";

        /// <summary>
        /// Assert.Throws accepts only the exact type InvalidLicenseException, not a subclass, and
        /// returns it so its reason can be read.
        /// </summary>
        private static InvalidLicenseType Reason(Action action)
        {
            return Assert.Throws<InvalidLicenseException>(action).Reson;
        }

        [Fact]
        public void A_missing_licence_is_not_found_and_enables_no_module()
        {
            // A fresh Guid file name in the temp folder names a file that does not exist.
            Assert.Equal(InvalidLicenseType.NotFound, Reason(() => LicenseReader.VerifyLicenseFile(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml"))));
            // The cast selects the Stream overload, so a null stream is refused as NotFound just
            // like a missing file.
            Assert.Equal(InvalidLicenseType.NotFound, Reason(() => LicenseReader.VerifyLicenseFile((Stream)null)));
            Assert.Equal(InvalidLicenseType.NotFound, Reason(() => LicenseReader.GetLicenseEntry()));
            Assert.False(LicenseReader.ExistLicense());

            // With no licence the module string is 100 '0' characters, one per module position. A
            // UserContext fed with it reports position 1 and position 98 as inactive.
            string modules = LicenseReader.GetModuleInfo();
            Assert.Equal(new string('0', 100), modules);
            var context = new UserContext();
            context.SetData("ModuleInfo", modules);
            Assert.False(((IUserContext)context).IsModuleActive(1));
            Assert.False(((IUserContext)context).IsModuleActive(98));
        }

        [Fact]
        public void An_unsigned_or_garbled_licence_is_refused()
        {
            var unsigned = new XmlDocument();
            unsigned.LoadXml(Unsigned);
            // CheckSignedXmlDocument is private and static, so reflection reaches it. Invoke wraps
            // what it throws in TargetInvocationException, hence the reason is read from
            // InnerException.
            MethodInfo check = typeof(LicenseReader).GetMethod("CheckSignedXmlDocument", BindingFlags.NonPublic | BindingFlags.Static);
            var refusal = Assert.Throws<TargetInvocationException>(() => check.Invoke(null, new object[] { unsigned }));
            Assert.Equal(InvalidLicenseType.SignatureNotValid, Assert.IsType<InvalidLicenseException>(refusal.InnerException).Reson);

            // Adds a Signature element in the XML-DSig namespace with only a short SignatureValue
            // and no SignedInfo, so the document carries a signature that cannot be verified.
            string garbled = Unsigned.Replace("</SoftwareRegistration>", "<Signature xmlns=\"http://www.w3.org/2000/09/xmldsig#\"><SignatureValue>AAAA</SignatureValue></Signature></SoftwareRegistration>");
            foreach (string licence in new[] { Unsigned, garbled })
            {
                byte[] bytes = Encoding.UTF8.GetBytes(licence);
                Exception refused = Assert.ThrowsAny<Exception>(() => LicenseReader.GetLicenseEntry(new MemoryStream(bytes)));
                // Either refusal is accepted: reason SignatureNotValid, or any exception whose
                // message is the reader's generic licence error. On failure the exception text
                // becomes the assertion message.
                Assert.True((refused as InvalidLicenseException)?.Reson == InvalidLicenseType.SignatureNotValid || refused.Message == "Errore di licenza", refused.ToString());
                // HasModule over the same bytes must throw rather than answer for CONT.
                Assert.ThrowsAny<Exception>(() => LicenseReader.HasModule(bytes, "CONT"));
            }
        }
    }
}
