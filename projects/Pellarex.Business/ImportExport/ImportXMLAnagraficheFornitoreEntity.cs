/*
 * Import descriptor for the Fornitore kind of anagrafica. It sets TipoAnagrafica to Fornitore and
 * SchemaXSD to the plural AnagraficheFornitori, and it inherits the empty validation.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLAnagraficheFornitoreEntity : ImportXMLAnagraficheOperativeEntity
    {
        public ImportXMLAnagraficheFornitoreEntity()
        {
            TipoAnagrafica = TipoAnagrafica.Fornitore;
            SchemaXSD = "AnagraficheFornitori";
        }
    }
}
