/*
 * Navigation entity whose document type is fixed to DDTEmessoAFornitore; its tables come from
 * DocumentoVenditaNavigazioneDocEntity, so only the type sets it apart.
 */
using Pellarex.Common;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = @"http://www.pellarex.it/entity")]
    public class DdtEmessoAFornitoreNavigazioneDocEntity : DocumentoVenditaNavigazioneDocEntity
    {
        public override TipologiaDocumento TipoDocumento
        {
            get
            {
                return TipologiaDocumento.DDTEmessoAFornitore;
            }
        }
    }
}
