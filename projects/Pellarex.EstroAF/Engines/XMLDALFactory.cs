/*
 * Creates the XML data-access object configured for an item from its qualified type name, passing
 * itemName along. It returns null when the item has no config or no type name.
 */
namespace Pellarex.EstroAF.Engines
{
    public class XMLDALFactory
    {
        public static IXMLDAL Create(string itemName)
        {
            var config = AppConfig.GetXMLDALConfig(itemName);
            if (config == null) return null;
            if (string.IsNullOrEmpty(config.XMLDALQualifiedName)) return null;
            return (IXMLDAL)Pellarex.EstroAF.Core.TypeHelper.Create(config.XMLDALQualifiedName, itemName);
        }
    }
}
