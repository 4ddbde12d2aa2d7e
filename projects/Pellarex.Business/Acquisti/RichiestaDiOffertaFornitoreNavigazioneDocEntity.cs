/*
 * Navigation entity for requests for quotation to suppliers; TipoDocumento is fixed to
 * RichiestaDiOffertaFornitore, and the tables are inherited from the purchase-document navigation
 * base.
 */
using Pellarex.EstroAF;
using Pellarex.Operativi;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RichiestaDiOffertaFornitoreNavigazioneDocEntity : DocumentoAcquistoNavigazioneDocEntity
    {
        public override Pellarex.Enum.TipologiaDocumento TipoDocumento
        {
            get
            {
                return Pellarex.Enum.TipologiaDocumento.RichiestaDiOffertaFornitore;
            }
        }
    }
}
