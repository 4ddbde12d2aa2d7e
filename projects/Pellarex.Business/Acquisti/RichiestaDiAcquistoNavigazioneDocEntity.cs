/*
 * Navigation entity for purchase requests; it overrides only TipoDocumento, returning
 * RichiestaDiAcquisto, and takes its tables from the purchase-document navigation base.
 */
using Pellarex.EstroAF;
using Pellarex.Operativi;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RichiestaDiAcquistoNavigazioneDocEntity : DocumentoAcquistoNavigazioneDocEntity
    {
        public override Pellarex.Enum.TipologiaDocumento TipoDocumento
        {
            get
            {
                return Pellarex.Enum.TipologiaDocumento.RichiestaDiAcquisto;
            }
        }
    }
}
