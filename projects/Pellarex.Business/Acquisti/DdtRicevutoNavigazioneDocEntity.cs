/*
 * Navigation entity for received DDTs; it takes the purchase header, row and fulfilment tables
 * from its base and only fixes TipoDocumento to DDTRicevuto.
 */
using Pellarex.EstroAF;
using Pellarex.Operativi;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class DdtRicevutoNavigazioneDocEntity : DocumentoAcquistoNavigazioneDocEntity
    {
        public override Pellarex.Enum.TipologiaDocumento TipoDocumento
        {
            get
            {
                return Pellarex.Enum.TipologiaDocumento.DDTRicevuto;
            }
        }
    }
}
