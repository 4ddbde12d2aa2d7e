/*
 * Import descriptor for articoli. TipoProdotto becomes TipoArticolo.Prodotto and SchemaXSD becomes
 * AnagraficheArticoli, written through the SchemaXSD that ImportXMLAnagraficheProdottiEntity
 * redeclares.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLAnagraficheArticoliEntity : ImportXMLAnagraficheProdottiEntity
    {
        public ImportXMLAnagraficheArticoliEntity()
        {
            TipoProdotto = TipoArticolo.Prodotto;
            SchemaXSD = "AnagraficheArticoli";
        }

        /// <summary>
        /// Adds no messages and does not call base, whose override is also empty.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
    }
}
