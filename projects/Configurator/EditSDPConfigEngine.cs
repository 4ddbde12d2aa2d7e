/*
 * Edits the current tenant's SDP catalog through the base config editor, and after each base
 * update also rewrites the tenant's SDK catalog file.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF;
using System;
using System.Xml.Linq;

namespace Configurator
{
    public class EditSDPConfigEngine : EditConfigEngine
    {
        private EditSDPConfigEngine(string itemName) : base(itemName)
        {
        }


        protected override string GetCatalog()
        {
            return ExtensionPathHelper.GetSDPCatalogFile(UserContextCore.Current.IdTenant);
        }

        protected override void Update(DataDB db)
        {
            base.Update(db);

            // Runs after the base update has finished. Any exception is replaced by a generic one
            // asking to check write permissions on SDKConfig.xml.
            try
            {
                UpdateSDKConfig();
            }
            catch (Exception)
            {
                throw new Exception("Impossibile scrivere sul file SDKConfig.xml, controllare i permessi");
            }
        }

        protected void UpdateSDKConfig()
        {
            string sdkFile = ExtensionPathHelper.GetSDKCatalogFile(UserContextCore.Current.IdTenant);
            // Loads with whitespace preserved and saves to the same path, so the file's content is
            // written back as it was read.
            XDocument xdoc = XDocument.Load(sdkFile, LoadOptions.PreserveWhitespace);
            xdoc.Save(sdkFile);
        }
    }
}
