/*
 * Points the shared document navigation at the job quote tables: ANAPreventiviCommessa for the
 * header and ANAPreventiviCommessaSAL for the rows, with document type PreventivoCommessa. No
 * fields are added. Every member is a constant override, and the evasion detail table is an empty
 * string.
 */
using Pellarex.Common;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Rappresenta il preventivo per commesse.
    /// Specializzo la classe base aggiungendo i campi specifici 
    /// del preventivo per commesse
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PreventiviPerCommessaNavigazioneDocEntity : DocumentoCommonNavigazioneDocEntity
    {
        public override string TabellaTeste
        {
            get
            {
                return "ANAPreventiviCommessa"; 
            }
        }
        public override string TabellaRighe
        {
            get
            {
                return "ANAPreventiviCommessaSAL";
            }
        }
        public override string TabellaDettaglioEvasione 
        {
            get
            {
                return string.Empty;
            }
        }

        public override TipologiaDocumento TipoDocumento 
        {
            get
            {
                return TipologiaDocumento.PreventivoCommessa;
            }
        }

    }
}
