/*
 * The offer-transformation entity for customer offers. It fixes the start and destination document
 * types and the two labels describing them.
 */
using Pellarex.EstroAF;
using Pellarex.Operativi;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(Pellarex.Vendite.OffertaDiVenditaEntity))]
    public class TrasformaOffertaClienteEntity : TrasformaOffertaEntity
    {
        public TrasformaOffertaClienteEntity()
        {
            TipoDocumentoPartenza = TipologiaDocumento.OffertaDiVendita;
            TipoDocumentoDestinazione = TipologiaDocumento.OrdineDaCliente;
        }

        /// <summary>
        /// The base runs first, so these two assignments are the last values the fields hold after
        /// this method, whatever the base sets.
        /// </summary>
        protected override void RiempiLabel()
        {
            base.RiempiLabel();
            this.mDescrizioneDocumentoPartenza = new TextItem("l'Offerta Cliente", -1);
            this.mDescrizioneDocumentoDestinazione = new TextItem("Ordine Cliente", -1);
        }

    }
}
