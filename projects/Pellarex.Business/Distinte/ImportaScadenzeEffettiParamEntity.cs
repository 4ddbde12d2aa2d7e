namespace Pellarex.Distinte
{
    using Pellarex.EstroAF;
    using Pellarex.Enum;
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Parametri di ricerca per Importazione Scadenze di tipo Effetti da aggiungere alla Distinta dal FormMovimentiPartita
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ImportaScadenzeEffettiParamEntity : GenericParamEntity
    {
        /// <summary>
        /// Empty constructor: every filter starts at its type default, so the dates are
        /// DateTime.MinValue, the totals and counters zero, and RigheDistintaEsistenti and Divisa
        /// null until the caller fills them.
        /// </summary>
        public ImportaScadenzeEffettiParamEntity()
        {

        }

        /// <summary>
        /// Seleziona le Scadenze dalla Data Scadenza
        /// </summary>
        [DataMember]
        public DateTime DallaDataScadenza { get; set; }

        /// <summary>
        /// Seleziona le Scadenze alla Data Scadenza
        /// </summary>
        [DataMember]
        public DateTime AllaDataScadenza { get; set; }

        /// <summary>
        /// Condizione di Pagamento su cui filtrare le Scadenze di Tipo Effetto da importare
        /// </summary>
        [DataMember]
        public int TipologiaPagamento { get; set; }

        /// <summary>
        /// Importo Totale delle Scadenze selezionate in base ai criteri di ricerca
        /// </summary>
        [DataMember]
        public decimal TotaleSelezioneDistinta { get; set; }

        /// <summary>
        /// Importo complessivo della distinta.
        /// ne tiene conto degli scarti, cioe della differenza tra l'importo di riga, l'importo scadenza effetto del movimento partita e l'importo delle distinte
        /// </summary>
        [DataMember]
        public decimal TotaleDistinta { get; set; }

        /// <summary>
        /// Numero complessivo delle Scadenze di tipo effetto importate nella distinta
        /// </summary>
        [DataMember]
        public int NrScadenzeDistinta { get; set; }

        /// <summary>
        /// Scadenze su cui NON fare il controllo della Data Scadenza Maggiore del Parametro Giorni Posticapati
        /// </summary>
        [DataMember]
        public TempTable1N RigheDistintaEsistenti { get; set; }

        /// <summary>
        /// Indica la divisa di conto della distinta per controllare che
        /// gli Effetti da importare abbiano tutti la stessa divisa di conto della distinta
        /// </summary>
        [DataMember]
        public string Divisa { get; set; }

        /// <summary>
        /// Contiene l'ID della Distinta da cui viene invocato dal Form degli Effetti
        /// </summary>
        [DataMember]
        public int IdDistinta { get; set; }

        /// <summary>
        /// Indica se la Distinta sta utilizzando Prime Note Raggruppate per Infragruppo oppure no
        /// </summary>
        [DataMember]
        public bool GestisciPrimeNoteInfragruppo { get; set; }

        /// <summary>
        /// No default is assigned, so this flag stays false unless the caller sets it.
        /// </summary>
        [DataMember]
        public bool DistintaAccorpata { get; set; }

        /// <summary>
        /// Left at the enum's zero value unless the caller sets it, since the constructor assigns
        /// nothing.
        /// </summary>
        [DataMember]
        public TipoIncassoRID TipoIncasso { get; set; }
    }
}
