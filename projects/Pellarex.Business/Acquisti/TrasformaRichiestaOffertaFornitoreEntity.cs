/*
 * Sets up a transformation from RichiestaDiOffertaFornitore to OrdineAFornitore: the constructor
 * fixes the source and target types, and RiempiLabel sets the two descriptions shown for them.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Acquisti;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    [KnownType(typeof(RichiestaDiOffertaFornitoreEntity))]
    public class
        TrasformaRichiestaOffertaFornitoreEntity : TrasformaOffertaEntity
    {
        public TrasformaRichiestaOffertaFornitoreEntity()
        {
            TipoDocumentoPartenza = Enum.TipologiaDocumento.RichiestaDiOffertaFornitore;
            TipoDocumentoDestinazione = Enum.TipologiaDocumento.OrdineAFornitore;
        }

        protected override void RiempiLabel()
        {
            base.RiempiLabel();
            // These two labels are assigned after the base call, so whatever the base sets for
            // these two fields is replaced by them.
            this.mDescrizioneDocumentoPartenza = new EstroAF.TextItem("la Richiesta di Offerta a Fornitore", -1);
            this.mDescrizioneDocumentoDestinazione = new EstroAF.TextItem("Ordine a Fornitore", -1);

           
        }
    }
}
