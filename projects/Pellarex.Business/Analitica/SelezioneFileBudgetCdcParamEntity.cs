/*
 * Carries the operation type and budget header (code, description, periodicity, financial year)
 * for the cost-centre budget file selection. It has the same members as the matching fields on
 * SelezioneFileBudgetCdcEntity.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Entity di passaggio dati per la selezione del file Excel di importazione/export
    /// per il Budget di Centri di Costo
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SelezioneFileBudgetCdcParamEntity : GenericParamEntity
    {
        /// <summary>
        /// Leaves every member at its default, for example CodEsercizio 0 and null strings.
        /// </summary>
        public SelezioneFileBudgetCdcParamEntity()
        {
        }

        /// <summary>
        /// The esercizio argument is stored in CodEsercizio. All values are copied exactly as
        /// given, with no checks.
        /// </summary>
        public SelezioneFileBudgetCdcParamEntity(TipoOperazioneBudgetCdc tipoOperazione, string codBudget, string descrizione, PeriodicitaBudgetCdc periodicita, short esercizio)
        {
            this.TipoOperazione = tipoOperazione;
            this.CodBudget = codBudget;
            this.Descrizione = descrizione;
            this.Periodicita = periodicita;
            this.CodEsercizio = esercizio;
        }

        [DataMember]
        public TipoOperazioneBudgetCdc TipoOperazione { get; set; }

        [DataMember]
        public string CodBudget { get; set; }

        [DataMember]
        public string Descrizione { get; set; }

        [DataMember]
        public PeriodicitaBudgetCdc Periodicita { get; set; }

        [DataMember]
        public short CodEsercizio { get; set; }
    }
}
