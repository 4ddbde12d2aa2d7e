/*
 * Import descriptor whose SchemaXSD is CondizioniPagamento. The constructor changes nothing else,
 * so TipoDocumento stays Nessuno and StrongCheck stays true, and validation ends in the empty
 * ImportXMLEntity check.
 */
using Pellarex.EstroAF;

using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Pellarex.ImportExport;
using Pellarex.Common;

namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLCondizioniPagamentoEntity : ImportXMLEntity
    {
        public ImportXMLCondizioniPagamentoEntity() : base()
        {

            SchemaXSD = "CondizioniPagamento";
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
