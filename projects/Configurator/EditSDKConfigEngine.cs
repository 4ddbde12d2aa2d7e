/*
 * Supplies the base config editor with the current tenant's SDK catalog file path as the catalog
 * to edit.
 */
using Pellarex.EstroAF.Core;

namespace Configurator
{
    public class EditSDKConfigEngine : EditConfigEngine
    {
        private EditSDKConfigEngine(string itemName) : base(itemName)
        {
        }

        protected override string GetCatalog()
        {
            return ExtensionPathHelper.GetSDKCatalogFile(UserContextCore.Current.IdTenant);
        }
    }
}
