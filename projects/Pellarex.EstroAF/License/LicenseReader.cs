/*
 * Reads and verifies an RSA-signed XML license: the file is located per tenant, its XML signature
 * is checked against a public key from the embedded resources, and only a verified document is
 * queried for modules, validity dates and registration data. Each reader of license content goes
 * through VerifyLicenseFile, which loads the key into the shared mRsa field before
 * CheckSignedXmlDocument uses it, so those two steps must stay in that order. Failures surface as
 * InvalidLicenseException with a Reson of NotFound or SignatureNotValid; GetLicenseEntry wraps
 * other errors, while GetModuleInfo and ExistLicense swallow them and return a neutral value.
 */
using System;
using System.Xml;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Resources;
using System.Configuration;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.License
{
    public static class LicenseReader
    {
        /// <summary>
        /// Shared between LoadKey, which replaces it on each verification, and
        /// CheckSignedXmlDocument, which reads it.
        /// </summary>
        static RSACryptoServiceProvider mRsa;

        #region VerifyLicense

        private static void LoadKey(XmlDocument key)
        {
            mRsa = new RSACryptoServiceProvider();
            string keyInXml = key.OuterXml;
            mRsa.FromXmlString(keyInXml);
        }

        private static bool CheckSignedXmlDocument(XmlDocument inputDocument)
        {
            SignedXml signedXml = new SignedXml(inputDocument);

            // Returns the first signature element in the Xml from the specified document.
            XmlNodeList nodeList = inputDocument.GetElementsByTagName("Signature");

            // A document without any Signature element is rejected outright; a present but
            // mismatching signature makes CheckSignature return false, which the caller turns into
            // the same exception.
            if (nodeList.Count > 0)
            {
                // Loads the Xml from the document containing signed Xml content, into the SignedXml object.
                signedXml.LoadXml((XmlElement)nodeList[0]);

                // Verifies a signature using the SigningKey key. Return: If the signature verifies true; otherwise, false.
                return signedXml.CheckSignature(mRsa);
            }

            throw new InvalidLicenseException() { Reson = InvalidLicenseType.SignatureNotValid };
        }
        #endregion

        #region Modules

        public static XmlNode ReadModules()
        {
            // Verification runs on every call, so each module query re-reads and re-checks the
            // license file.
            var licenseDoc = VerifyLicenseDoc();

            return ReadModulesCore(licenseDoc);
        }

        private static XmlNode ReadModulesCore(XmlDocument licenseDoc)
        {
            if (licenseDoc != null)
            {
                // Returns null when the document has no Modules node under SoftwareRegistration.
                return licenseDoc.SelectSingleNode(@"//SoftwareRegistration/Modules");
            }

            return null;
        }

        public static bool HasModule(string code)
        {
            var modules = ReadModules();

            return HasModuleCore(code, modules);
        }

        private static bool HasModuleCore(string code, XmlNode modules)
        {
            // The query is relative to the Modules node, so only direct Module children whose
            // Codice attribute equals code match.
            return (modules.SelectSingleNode(string.Format("Module[@Codice='{0}']", code)) != null);
        }


        /// <summary>
        /// Same check as the parameterless HasModule, but verifies license bytes held in memory
        /// instead of the file on disk.
        /// </summary>
        public static bool HasModule(byte[] licenseData, string code)
        {
            XmlDocument licenseDoc = null;
            using (var ms = new MemoryStream(licenseData))
            {
                licenseDoc = VerifyLicenseFile(ms);
            }

            var modules = ReadModulesCore(licenseDoc);

            return HasModuleCore(code, modules);
        }

        #endregion

        #region sqlv4
        public static LicenseEntry GetFakeLicenseEntry()
        {
            // Builds an entry without touching any file: fixed product and usage, Start one day
            // before now, End now, and Expired left at its default.
            return new LicenseEntry() { Product = "Tenant!", Usage = "Tenant", Start = DateTime.Now.AddDays(-1), End = DateTime.Now };
        }
        #endregion

        /// <summary>
        /// Usata per lettura info da UI di configurazione (collegata solo all'eseguibile maledetto)
        /// </summary>
        /// <returns></returns>
        public static LicenseEntry GetLicenseEntry()
        {
            // InvalidLicenseException is rethrown unchanged so callers can read its Reson; any
            // other error, such as a malformed number or edition, is wrapped in a generic license
            // exception.
            try
            {
                return GetLicenseEntryCore(VerifyLicenseDoc());
            }
            catch (InvalidLicenseException)
            {
                throw;
            }
            catch (Exception exc)
            {
                throw new Exception("Errore di licenza", exc);
            }
        }


        /// <summary>
        /// Usata per lettura info da dentro gli asp, in un qualsiasi contesto di chiamata perchè il file dell'acitivation page xml viene dato 
        /// in memory stream e non come path del file .xml
        /// </summary>
        /// <returns></returns>
        public static LicenseEntry GetLicenseEntry(Stream licenseStream)
        {
            // Same handling as the parameterless overload, but the license comes from the given
            // stream instead of the path from GetLicenseFile.
            try
            {
                return GetLicenseEntryCore(VerifyLicenseFile(licenseStream));
            }
            catch (InvalidLicenseException)
            {
                throw;
            }
            catch (Exception exc)
            {
                throw new Exception("Errore di licenza", exc);
            }
        }

        private static LicenseEntry GetLicenseEntryCore(XmlDocument licenseDoc)
        {
            var ld = new LicenseEntry();
            // Expired is the negation of VerifyValidityDate, so a ValidityDate node without
            // attributes counts as expired.
            ld.Expired = !VerifyValidityDate(licenseDoc);

            var node = licenseDoc.SelectSingleNode(@"//SoftwareRegistration/IdAttivazione");
            if (node != null && !string.IsNullOrEmpty(node.InnerText))
            {
                ld.IdAttivazione = int.Parse(node.InnerText);
            }
            // XPath names are case-sensitive, so both spellings are read; when both are present
            // the IDAttivazione value overwrites IdAttivazione.
            node = licenseDoc.SelectSingleNode(@"//SoftwareRegistration/IDAttivazione");
            if (node != null && !string.IsNullOrEmpty(node.InnerText))
            {
                ld.IdAttivazione = int.Parse(node.InnerText);
            }

            node = licenseDoc.SelectSingleNode(@"//SoftwareRegistration/Prodotto");
            if (node != null)
            {
                ld.Product = node.InnerText;
            }

            node = licenseDoc.SelectSingleNode(@"//SoftwareRegistration/Edizione");
            if (node != null)
            {
                // Enum.Parse is case-sensitive here and throws on a name EditionEnum does not
                // define.
                ld.Edition = (EditionEnum)Enum.Parse(typeof(EditionEnum), node.InnerText);
            }

            node = licenseDoc.SelectSingleNode(@"//SoftwareRegistration/ModalitaLicenza");
            if (node != null)
            {
                ld.LicenseType = node.InnerText;
            }

            node = licenseDoc.SelectSingleNode(@"//SoftwareRegistration/Versione");
            if (node != null)
            {
                ld.Version = node.InnerText;
            }

            node = licenseDoc.SelectSingleNode(@"//SoftwareRegistration/Email");
            if (node != null)
            {
                ld.Email = node.InnerText;
            }

            node = licenseDoc.SelectSingleNode(@"//SoftwareRegistration/LicenzaUso");
            if (node != null)
            {
                ld.Usage = node.InnerText;
            }

            node = licenseDoc.SelectSingleNode(@"//SoftwareRegistration/PartitaIva");
            if (node != null)
            {
                ld.VATNumber = node.InnerText;
            }

            node = licenseDoc.SelectSingleNode(@"//SoftwareRegistration/Pdl");
            if (node != null && !string.IsNullOrEmpty(node.InnerText))
            {
                ld.Workstation = int.Parse(node.InnerText);
            }

            node = licenseDoc.SelectSingleNode(@"//SoftwareRegistration/NumeroDB");
            if (node != null && !string.IsNullOrEmpty(node.InnerText))
            {
                ld.NumberOfDB = int.Parse(node.InnerText);
            }

            node = licenseDoc.SelectSingleNode(@"//SoftwareRegistration/ValidityDate");
            if (node != null)
            {
                if (node.Attributes["Start"] != null && !string.IsNullOrEmpty(node.Attributes["Start"].Value))
                {
                    // Dates must be two-digit day, two-digit month and four-digit year separated
                    // by slashes; any other layout throws.
                    ld.Start = DateTime.ParseExact(node.Attributes["Start"].Value, "dd/MM/yyyy", null);
                }
                if (node.Attributes["End"] != null && !string.IsNullOrEmpty(node.Attributes["End"].Value))
                {
                    ld.End = DateTime.ParseExact(node.Attributes["End"].Value, "dd/MM/yyyy", null);
                }
            }

            // IDCloud defaults to 1 when the license names no tenant, matching the default tenant
            // id used in GetLicenseFile.
            ld.IDCloud = 1;
            node = licenseDoc.SelectSingleNode(@"//SoftwareRegistration/IdTenant");
            if (node != null)
            {
                ld.IDCloud = int.Parse(node.InnerText);
            }

            node = licenseDoc.SelectSingleNode(@"//SoftwareRegistration/SqlAzure");
            if (node != null)
            {
                ld.SqlAzureEdition = node.InnerText;
            }
            node = licenseDoc.SelectSingleNode(@"//SoftwareRegistration/BloccoAmministrativo");
            if (node != null)
            {
                // Only the exact text "1" marks the license as blocked; any other content,
                // including "true", leaves it unblocked.
                ld.IsBlocked = node.InnerText == "1";
            }

            return ld;
        }


        private static bool VerifyValidityDate(XmlDocument licenseDoc)
        {
            var check = false;
            var node = licenseDoc.SelectSingleNode(@"//SoftwareRegistration/ValidityDate");

            // With no attributes at all the check stays false; with attributes but no End value
            // the license never expires.
            if (node.Attributes.Count > 0)
            {
                if (node.Attributes["End"] != null && !string.IsNullOrEmpty(node.Attributes["End"].Value))
                {
                    // The end date is extended to 23:59:59 local time, so the license stays valid
                    // through the whole last day.
                    check = (DateTime.ParseExact(node.Attributes["End"].Value + " 23:59:59", "dd/MM/yyyy HH:mm:ss", null) - DateTime.Now).TotalSeconds > 0;
                }
                else
                {
                    check = true;
                }
            }
            return check;
        }

        public static string GetLicenseFile()
        {
            try
            {
                // Without a current user context the default tenant 1 is assumed.
                var idTenant = 1;

                if (UserContextCore.Current != null)
                {
                    idTenant = UserContextCore.Current.IdTenant;
                }

                string licensePath = string.Empty;

                if (idTenant != 1)
                {
                    // Tenants other than 1 get their license path from ExtensionPathHelper; tenant
                    // 1 uses license.xml in the Estro DLL folder, falling back to the app DLL
                    // folder.
                    licensePath = ExtensionPathHelper.GetTenantLicense(idTenant);
                }
                else
                {
                    licensePath = Path.Combine(ConfigurationManager.AppSettings["SearchEstroDllPath"], "license.xml");

                    if (!File.Exists(licensePath))
                    {
                        // The fallback path is returned without an existence check;
                        // VerifyLicenseFile reports NotFound if it is missing.
                        licensePath = Path.Combine(ConfigurationManager.AppSettings["SearchAppDllPath"], "license.xml");
                    }
                }


                return licensePath;

            }
            catch (Exception ex)
            {
                // Any error while building the path, such as a missing setting, is reported as a
                // license NotFound.
                throw new InvalidLicenseException(ex) { Reson = InvalidLicenseType.NotFound };
            }
        }

        /// <summary>
        /// Carica il file di licenza dalla dll o folder del exe
        /// </summary>
        /// <returns></returns>
        private static XmlDocument VerifyLicenseDoc()
        {
            return VerifyLicenseFile(GetLicenseFile());
        }

        public static XmlDocument VerifyLicenseFile(Stream licence)
        {
            if (licence != null)
            {
                if (licence.CanRead)
                {
                    // The public key XML comes from the "publicKey" string resource of the
                    // assembly containing LicenseHelper.
                    var rsManager = new ResourceManager("Pellarex.EstroAF.Properties.Resource", typeof(LicenseHelper).Assembly);
                    XmlDocument publicKeyDoc = new XmlDocument();
                    publicKeyDoc.LoadXml(rsManager.GetString("publicKey"));
                    LoadKey(publicKeyDoc);

                    XmlDocument doc = new XmlDocument();
                    doc.Load(licence);

                    if (CheckSignedXmlDocument(doc))
                    {
                        return doc;
                    }

                    throw new InvalidLicenseException() { Reson = InvalidLicenseType.SignatureNotValid };
                }
            }

            // A null or unreadable stream is reported as NotFound rather than as a signature
            // failure.
            throw new InvalidLicenseException() { Reson = InvalidLicenseType.NotFound };
        }

        public static XmlDocument VerifyLicenseFile(string file)
        {
            if (!File.Exists(file))
            {
                throw new InvalidLicenseException() { Reson = InvalidLicenseType.NotFound };
            }
            {
                // The file stream is closed in the finally block whether verification succeeds or
                // throws.
                FileStream fs = null;
                try
                {
                    fs = new FileStream(file, FileMode.Open, FileAccess.Read);
                    return VerifyLicenseFile(fs);
                }
                finally
                {
                    if (fs != null)
                    {
                        fs.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Legge le info dei moduli e le struttura in una stringa di bit
        /// poichè non viene mai modificato non da mai errore
        /// </summary>
        /// <returns></returns>
        public static string GetModuleInfo()
        {
            // Starts as 100 '0' characters; each module's 1-based Pos sets one character to '1',
            // e.g. Pos="3" turns the third character on.
            var ret = string.Empty.PadLeft(100, '0').ToCharArray();
            try
            {
                var modules = ReadModules();
                if (modules != null)
                {
                    foreach (System.Xml.XmlNode a in modules.ChildNodes)
                    {
                        if (a.NodeType == System.Xml.XmlNodeType.Element)
                        {
                            if (a.Attributes["Pos"] != null && !string.IsNullOrEmpty(a.Attributes["Pos"].Value.Trim()))
                            {
                                var pos = int.MinValue;
                                // When parsing fails TryParse sets pos to 0, so non-numeric, zero
                                // and negative positions are all skipped by the check below.
                                int.TryParse(a.Attributes["Pos"].Value.Trim(), out pos);

                                if (pos > 0)
                                {
                                    // A Pos above 100 throws here; the empty catch below then
                                    // skips the remaining modules and the string built so far is
                                    // returned.
                                    ret[pos - 1] = '1';
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return new string(ret);
        }

        /// <summary>
        /// Verifica esistenza licenza valida con relativa versione
        /// </summary>
        /// <returns></returns>
        public static bool ExistLicense()
        {
            try
            {
                // Any exception, including an invalid or missing license, is caught below and
                // yields false.
                var licenseEntry = GetLicenseEntry();
                if (licenseEntry == null)
                {
                    return false;
                }
                else
                {
                    if (!IsSameRelease(licenseEntry.Version))
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        private static string GetVersion()
        {
            // Reads the installed version from versione.txt in the Estro DLL folder, trimmed of
            // surrounding whitespace.
            return File.ReadAllText(Path.Combine(ConfigurationManager.AppSettings["SearchEstroDllPath"], "versione.txt")).Trim();
        }

        /// <summary>
        /// Valida se la licenza è corretta con il numero di versione
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        private static bool IsSameRelease(string version)
        {
            var microVersion = version.Split(new char[] { '.' });
            var licVersion = GetVersion().Split(new char[] { '.' });

            // Only the first two dot-separated parts are compared, as strings: "4.2.1" matches
            // "4.2.7", but "4.02" does not match "4.2"; a version with no dot throws, which
            // ExistLicense turns into false.
            if (microVersion[0] == licVersion[0] && microVersion[1] == licVersion[1])
            {
                return true;
            }
            return false;
        }
    }
}
