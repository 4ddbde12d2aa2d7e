/*
 * Import descriptor derived directly from ImportXMLEntity, so it has no operation flags. Its
 * constructor runs after the base one, replaces the default TipoDocumento Nessuno with
 * MovimentoDiMagazzino, and sets SchemaXSD to MovimentiMagazzino.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.ImportExport;
using Pellarex.Common;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLMovimentiMagazzinoEntity : ImportXMLEntity
    {
        public ImportXMLMovimentiMagazzinoEntity() : base()
        {
            TipoDocumento = TipologiaDocumento.MovimentoDiMagazzino;
            SchemaXSD = "MovimentiMagazzino";
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
