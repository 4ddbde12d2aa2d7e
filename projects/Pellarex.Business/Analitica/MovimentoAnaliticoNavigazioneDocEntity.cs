/*
 * Tells the shared document-navigation base which tables and document type back the analytic
 * journal entries. The abstract class adds nothing of its own. Its two concrete subclasses, one
 * for cost centres and one for jobs, override the header table, rows table, evasion detail table
 * and TipoDocumento with constants. Both return an empty string for the evasion detail table.
 */
using Pellarex.Common;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Entity per la visualizzazione della prima nota analitica 
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class MovimentoAnaliticoNavigazioneDocEntity : DocumentoCommonNavigazioneDocEntity 
    {
    }

    /// <summary>
    /// Estende MovimentoAnaliticoNavigazioneDocEntity
    /// Entity per la visualizzazione della prima nota analitica per i Centri di Costo
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class MovimentoAnaliticoCentroDiCostoNavigazioneDocEntity : MovimentoAnaliticoNavigazioneDocEntity
    {
        /// <summary>
        /// The cost-centre table names are ANAMovCDCTesta and ANAMovCdcRighe, spelled differently
        /// from the job pair's ANAMovCommessaTeste. They are returned exactly as written.
        /// </summary>
        public override string TabellaTeste
        {
            get
            {
                return "ANAMovCDCTesta";
            }
        }
        public override string TabellaRighe
        {
            get
            {
                return "ANAMovCdcRighe";
            }
        }
        public override string TabellaDettaglioEvasione
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Pairs the cost-centre tables with AnaliticaCdC.
        /// </summary>
        public override TipologiaDocumento TipoDocumento
        {
            get
            {
                return TipologiaDocumento.AnaliticaCdC;
            }
        }
    }

    /// <summary>
    /// Estende MovimentoAnaliticoNavigazioneDocEntity
    /// Entity per la visualizzazione della prima nota analitica per le Commesse
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class MovimentoAnaliticoCommessaNavigazioneDocEntity : MovimentoAnaliticoNavigazioneDocEntity
    {
        /// <summary>
        /// Same shape as the cost-centre subclass, but with the job tables.
        /// </summary>
        public override string TabellaTeste
        {
            get
            {
                return "ANAMovCommessaTeste";
            }
        }
        public override string TabellaRighe
        {
            get
            {
                return "ANAMovCommessaRighe";
            }
        }
        public override string TabellaDettaglioEvasione
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Pairs the job tables with AnaliticaCommessa.
        /// </summary>
        public override TipologiaDocumento TipoDocumento
        {
            get
            {
                return TipologiaDocumento.AnaliticaCommessa;
            }
        }
    }
}
