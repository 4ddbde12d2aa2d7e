/*
 * Exposes the installed license as a read-only LicenseEntity. Read ignores the key and the
 * browsing flag and copies every field of the license entry, taking the tenant from the current
 * user context. It turns each child node of the modules list into a SingleModule built from its
 * Descrizione and Codice attributes, sorted by description.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.License;

namespace Configurator
{
    public class LicenseEngine : CommonEngineBase
    {
        private LicenseEngine(string itemName)
            : base(itemName)
        {

        }

        public LicenseEntity Entity
        {
            get { return (LicenseEntity)mBusinessEntity; }
        }


        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            LicenseEntity result = new LicenseEntity();
            LicenseEntry lEntry = LicenseReader.GetLicenseEntry();
            result.Edition = lEntry.Edition;
            result.LicenseType = lEntry.LicenseType;
            result.Email = lEntry.Email;
            result.End = lEntry.End;
            result.IdAttivazione = lEntry.IdAttivazione;
            // The tenant comes from the user context, not from the license entry.
            result.IdTenant = UserContextCore.Current.IdTenant;
            result.NumberOfDB = lEntry.NumberOfDB;
            result.Product = lEntry.Product;
            result.Start = lEntry.Start;
            result.Usage = lEntry.Usage;
            result.VATNumber = lEntry.VATNumber;
            result.Version = lEntry.Version;
            result.Workstation = lEntry.Workstation;

            XmlNode moduliList = LicenseReader.ReadModules();
            var moduliEnabled = new List<SingleModule>();

            foreach (XmlNode node in moduliList.ChildNodes)
            {
                SingleModule modulo = new SingleModule();
                // Both attributes must be present on every module node; a missing one makes the
                // indexer return null and reading Value throws.
                modulo.Description = node.Attributes["Descrizione"].Value;
                modulo.Name = node.Attributes["Codice"].Value;
                moduliEnabled.Add(modulo);
            }
            //I moduli vanno ordinati per descrizione
            result.Modules = new ObservableList<SingleModule>(moduliEnabled.OrderBy(a=> a.Description).ToList());

            return result;

        }
    }
}
