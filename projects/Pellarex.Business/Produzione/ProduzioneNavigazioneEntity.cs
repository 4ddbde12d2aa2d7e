/*
 * Navigation entities that bind three production document kinds (MPS, phase progress and
 * production orders) to their tables and document type by overriding the
 * DocumentoCommonNavigazioneDocEntity properties. Each override returns a fixed value, so
 * instances hold no table names of their own and the properties cannot be set.
 */
using Pellarex.Common;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Produzione
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class MPSNavigazioneEntity : DocumentoCommonNavigazioneDocEntity
    {
        public MPSNavigazioneEntity()
        {
        }

        /// <summary>
        /// MPS documents use the PRDMPS head, row and evasion-detail tables.
        /// </summary>
        public override string TabellaTeste { get => "PRDMPSTeste"; }

        public override string TabellaRighe { get => "PRDMPSRighe"; }

        public override string TabellaDettaglioEvasione { get => "PRDMPSDettaglioEvasione"; }

        public override TipologiaDocumento TipoDocumento { get => TipologiaDocumento.Mps; }
    }
    
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class AvanzamentoNavigazioneEntity : DocumentoCommonNavigazioneDocEntity
    {
        public AvanzamentoNavigazioneEntity()
        {
        }

        public override string TabellaTeste { get => "PRDDocAvanzamentoFasi"; }
        /// <summary>
        /// Phase progress names only a head table; its row and evasion-detail table names are empty
        /// strings.
        /// </summary>
        public override string TabellaRighe { get => ""; }
        public override string TabellaDettaglioEvasione { get => ""; }
        public override TipologiaDocumento TipoDocumento { get => TipologiaDocumento.AvanzamentoFeedBack; }
    }

    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class ProduzioneNavigazioneEntity : DocumentoCommonNavigazioneDocEntity
    {
        public ProduzioneNavigazioneEntity()
        {
        }

        public override string TabellaTeste { get => "PRDDocTeste"; }
        public override string TabellaRighe { get => "PRDDocRighe"; }
        public override string TabellaDettaglioEvasione { get => "PRDDocTesteDettaglioEvasione"; }
        /// <summary>
        /// Production orders map to TipologiaDocumento.OrdineProduzione over the PRDDoc tables.
        /// </summary>
        public override TipologiaDocumento TipoDocumento { get => TipologiaDocumento.OrdineProduzione; }
    }
}
