/*
 * Navigation entity for received invoices; it inherits the purchase header, row and fulfilment
 * tables, and its only override returns FatturaRicevuta as the document type.
 */
using Pellarex.EstroAF;
using Pellarex.Operativi;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class FatturaRicevutaNavigazioneDocEntity : DocumentoAcquistoNavigazioneDocEntity
    {
        public override Pellarex.Enum.TipologiaDocumento TipoDocumento
        {
            get
            {
                return Pellarex.Enum.TipologiaDocumento.FatturaRicevuta;
            }
        }
    }
}
