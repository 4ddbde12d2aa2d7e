/*
 * Contract for replacing custom tags in a template file using a data row.
 */
using System.Data;

namespace Pellarex.Magazzino
{
    public interface ICustomBarcodeDocumenti
    {
        string ReplaceCustomTag(DataRow dr, string fileTemplate);
    }

}
