/*
 * Navigation entity for orders to suppliers; its one override reports OrdineAFornitore, and all
 * table names come from the purchase-document navigation base.
 */
using Pellarex.EstroAF;
using Pellarex.Operativi;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class OrdineAFornitoreNavigazioneDocEntity : DocumentoAcquistoNavigazioneDocEntity
    {
        public override Pellarex.Enum.TipologiaDocumento TipoDocumento
        {
            get
            {
                return Pellarex.Enum.TipologiaDocumento.OrdineAFornitore;
            }
        }
    }
}
