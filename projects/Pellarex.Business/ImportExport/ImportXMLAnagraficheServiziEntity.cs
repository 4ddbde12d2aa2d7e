/*
 * Import descriptor for servizi. TipoProdotto becomes TipoArticolo.Servizio and SchemaXSD becomes
 * AnagraficheServizi, through the forwarding SchemaXSD of its base; validation is the empty
 * inherited one.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLAnagraficheServiziEntity : ImportXMLAnagraficheProdottiEntity
    {
        public ImportXMLAnagraficheServiziEntity() : base()
        {
            TipoProdotto = TipoArticolo.Servizio;
            SchemaXSD = "AnagraficheServizi";
        }
    }
}
