/*
 * Navigation entity for packing lists. It derives from DocumentoCommonNavigazioneDocEntity instead
 * of the sales base, so it declares its own ATTPackingTeste, ATTPackingRighe and
 * ATTPackingDettaglioEvasione tables along with the PackingList document type; all four values are
 * constants.
 */
using Pellarex.Common;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = @"http://www.pellarex.it/entity")]
    public class PackingListNavigazioneDocEntity : DocumentoCommonNavigazioneDocEntity
    {
        public override string TabellaTeste
        {
            get
            {
                return "ATTPackingTeste";
            }
        }

        public override string TabellaRighe
        {
            get
            {
                return "ATTPackingRighe";
            }
        }

        public override string TabellaDettaglioEvasione
        {
            get
            {
                return "ATTPackingDettaglioEvasione";
            }
        }

        public override TipologiaDocumento TipoDocumento
        {
            get
            {
                return TipologiaDocumento.PackingList;
            }
        }
    }
}
