/*
 * Reads the item's XML DAL config and instantiates its configured Excel DAL type, passing the item
 * name to the constructor. Returns null when there is no config or no type name.
 */
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Engines
{
    public class ExcelImportExportDALFactory
    {

        public static IExcelImportExportDAL Create(string itemName)
        {
            XMLDALConfig xmlDALConfig = AppConfig.GetXMLDALConfig(itemName);
            if ((xmlDALConfig != null) && (!string.IsNullOrEmpty(xmlDALConfig.ExcelDALQualifiedName)))
            {
                return (IExcelImportExportDAL)TypeHelper.Create(xmlDALConfig.ExcelDALQualifiedName, new object[] { itemName });
            }

            return null;
        }
    }
}
