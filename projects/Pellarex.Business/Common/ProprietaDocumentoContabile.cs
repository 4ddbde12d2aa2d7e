using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
	/// <summary>
	/// la entità principale
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { "ProprietaPrimeNoteCont", "ProprietaPrimeNoteDoc" })]
    public class ProprietaDocumentoContabile : ProprietaDocumento
	{
        #region metodi costruttori ...

        // A new instance gets no values of its own: every string code starts as null rather than
        // empty, every flag (including all the Duplica... flags) starts as false, and every enum
        // property, including the three contropartita fallback levels and the three percipiente
        // levels, starts at its zero value. Check these defaults wherever a setting is read. All
        // setters are protected, so only this class or a derived class can assign values after
        // construction; other code can only read them. DataContractSerializer does not run
        // constructors when it deserializes a DataContract type, so any initialisation added here
        // would be missing from deserialized instances. Put defaults that must survive
        // serialization in a method marked OnDeserializing, or have callers handle the default
        // values.
        public ProprietaDocumentoContabile()
            : base()
        {
        }

        #endregion

        #region proprietà ...

        /// <summary>
        /// Tipo Condizione di Pagamento FE (V:Vendita, A:Acquisto)
        /// </summary>
        [DataMember]
        [Column(Name = "CondizionePagamentoFE")]
        public Enum.CondizionePagamentoFE CondizionePagamentoFE { get; protected set; }

        /// <summary>
        /// Causale di default per fatturazione sezionali che integrano con la contabilità su Intrastat
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleFattIntra")]
        public string CausaleFatturaIntrastat { get; protected set; }

        /// <summary>
        /// Causale di default per fatturazione sezionali che integrano con la contabilità su Reverse Charge
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleFattReverse")]
        public string CausaleFatturaReverseCharge { get; protected set; }

        /// <summary>
        /// Causale di default per Note Credito/Debito sezionali che integrano con la contabilità su Intrastat
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleNoteIntra")]
        public string CausaleNoteIntrastat { get; protected set; }

        /// <summary>
        /// Causale di default per Note Credito/Debito sezionali che integrano con la contabilità su Reverse Charge
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleNoteReverse")]
        public string CausaleNoteReverseCharge { get; protected set; }

        /// <summary>
        /// Causale di default per Autofatture
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleAutofattura")]
        public string CausaleAutofattura { get; protected set; }

        /// <summary>
        /// Causale di default per Autofatture Note di Credito
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleAutofatturaNC")]
        public string CausaleAutofatturaNC { get; protected set; }

        /// <summary>
        /// Conto di default contropartita
        /// </summary>
        [DataMember]
        [Column(Name = "CodContropartita")]
        public string Contropartita { get; protected set; }

        /// <summary>
        /// Pagamento di default
        /// </summary>
        [DataMember]
        [Column(Name = "CodPagamentoDefault")]
        public string PagamentoDefault { get; protected set; }

        /// <summary>
        /// Gestione divisa su righe
        /// </summary>
        [DataMember]
        [Column(Name = "DivisaSuRighe")]
        public bool DivisaSuRighe { get; protected set; }

        /// <summary> 
        /// Gestione elimina righe con importo a zero
        /// </summary>
		[DataMember]
        [Column(Name = "EliminaRigheZero")]
        public bool EliminaRigheZero { get; protected set; }

        /// <summary> 
        /// Gestione Fixing su righe
        /// </summary>
        [DataMember]
        [Column(Name = "FixingSuRighe")]
        public bool FixingSuRighe { get; protected set; }

        /// <summary>
        /// Sezionale IVA definitivo per stampe registri
        /// </summary>
        [DataMember]
        [Column(Name = "SezIvaAcqDef")]
        public string SezionaleIvaAcquistiDefinitivo { get; protected set; }

        /// <summary>
        /// Sezionale IVA definitivo per stampe registri VENDITA
        /// </summary>
        [DataMember]
        [Column(Name = "SezIvaVenDef")]
        public string SezionaleIvaVenditeDefinitivo { get; protected set; }

        /// <summary>
        /// Sezionale IVA definitivo per stampe registri CORRISPETTIVI
        /// </summary>
        [DataMember]
        [Column(Name = "SezIvaCorrDef")]
        public string SezionaleIvaCorrispettiviDefinitivo { get; protected set; }

        /// <summary>
        /// Sezionale IVA provvisorio per stampe registri
        /// </summary>
        [DataMember]
        [Column(Name = "SezIvaAcqProvv")]
        public string SezionaleIvaAcquistiProvvisorio { get; protected set; }

        /// <summary>
        /// Sezionale IVA provvisorio per stampe registri VENDITA
        /// </summary>
        [DataMember]
        [Column(Name = "SezIvaVenProvv")]
        public string SezionaleIvaVenditeProvvisorio { get; protected set; }

        /// <summary>
        /// Sezionale IVA provvisorio per stampe registri CORRISPETTIVI
        /// </summary>
        [DataMember]
        [Column(Name = "SezIvaCorrProvv")]
        public string SezionaleIvaCorrispettiviProvvisorio { get; protected set; }

        /// <summary>
        /// Sezionale definitivo per stampe registri
        /// </summary>
        [DataMember]
        [Column(Name = "SezContDef")]
        public string SezionaleContabileDefinitivo { get; protected set; }

        /// <summary>
        /// Sezionale provvisorio per stampe registri
        /// </summary>
        [DataMember]
        [Column(Name = "SezContProvv")]
        public string SezionaleContabileProvvisorio { get; protected set; }

        /// <summary>
        /// Tipo Default Contropartita
        /// </summary>
        [DataMember]
        [Column(Name = "TipoContropartita")]
        public Enum.TipoDefaultContropartitaContabile PrimoDefaultContropartita { get; protected set; }

        /// <summary>
        /// 2^^ Tipo Default Contropartita
        /// </summary>
        [DataMember]
        [Column(Name = "TipoContropartita2")]
        public Enum.TipoDefaultContropartitaContabile SecondoDefaultContropartita { get; protected set; }

        /// <summary>
        /// 3^^ Tipo Default Contropartita
        /// </summary>
        [DataMember]
        [Column(Name = "TipoContropartita3")]
        public Enum.TipoDefaultContropartitaContabile TerzoDefaultContropartita { get; protected set; }

        /// <summary>
        /// Prime Note Documento
        /// </summary>
        [DataMember]
        [Column(Name = "PnDocumento")]
        public bool PrimeNoteDocumento { get; protected set; }

        /// <summary>
        /// in duplica gestito la fiscalità suggerita
        /// </summary>
        [DataMember]
        [Column(Name = "DuplicaFiscalita")]
        public bool DuplicaFiscalita { get; protected set; }

        /// <summary>
        /// in duplica gestito i dati per Intrastat contabile
        /// </summary>
        [DataMember]
        [Column(Name = "DuplicaIntrastat")]
        public bool DuplicaIntrastat { get; protected set; }

        /// <summary>
        /// in duplica gestito le scadenze generate da fatture
        /// </summary>
        [DataMember]
        [Column(Name = "DuplicaScadenze")]
        public bool DuplicaScadenze { get; protected set; }

        /// <summary>
        /// in duplica gestito le parcelle
        /// </summary>
        [DataMember]
        [Column(Name = "DuplicaParcelle")]
        public bool DuplicaParcelle { get; protected set; }

        /// <summary>
        /// in duplica gestito ratei e risconti
        /// </summary>
        [DataMember]
        [Column(Name = "DuplicaRateiRisconti")]
        public bool DuplicaRateiRisconti { get; protected set; }

        /// <summary>
        /// Schema importazione file XLS riferito a questa causale
        /// </summary>
        [DataMember]
        [Column(Name = "CodSchemaXls")]
        public string SchemaImportazioneFileXls { get; protected set; }

        /// <summary>
        /// Causale di default per fatturazione Acquisto da cespiti
        /// </summary>
        [DataMember]
        [Column(Name = "CausaleAcquistoCespite")]
        public string CausaleAcquistoCespite { get; protected set; }

        /// <summary>
        /// Causale di default per fatturazione Acquisto da cespiti con Contributo in Conto Capitale al Concedente
        /// </summary>
        [DataMember]
        [Column(Name = "CausaleContributoConcedente")]
        public string CausaleContributoConcedente { get; protected set; }

        /// <summary>
        /// Causale di default per fatturazione da cespiti per Durata Concessione
        /// </summary>
        [DataMember]
        [Column(Name = "CausaleDurataConcessione")]
        public string CausaleDurataConcessione { get; protected set; }

        /// <summary>
        /// Classe documento per movimenti relativi a cespiti confermati da Causale Contabile
        /// </summary>
        [DataMember]
        [Column(Name = "ClasseCespite")]
        public string ClasseCespite { get; protected set; }

        /// <summary>
        /// Tipo Default Contropartita Percipiente
        /// </summary>
        [DataMember]
        [Column(Name = "TipoContropartitaPercipiente")]
        public Enum.TipoDefaultContropartitaPercipiente PrimoDefaultContropartitaPercipiente { get; protected set; }

        /// <summary>
        /// 2^^ Tipo Default Contropartita Percipiente
        /// </summary>
        [DataMember]
        [Column(Name = "TipoContropartitaPercipiente2")]
        public Enum.TipoDefaultContropartitaPercipiente SecondoDefaultContropartitaPercipiente { get; protected set; }

        /// <summary>
        /// 3^^ Tipo Default Contropartita Percipiente
        /// </summary>
        [DataMember]
        [Column(Name = "TipoContropartitaPercipiente3")]
        public Enum.TipoDefaultContropartitaPercipiente TerzoDefaultContropartitaPercipiente { get; protected set; }

        /// <summary>
        /// Conto di default contropartita del richiedente
        /// </summary>
        [DataMember]
        [Column(Name = "CodContropartitaPercipiente")]
        public string ContropartitaPercipiente { get; protected set; }

        /// <summary>
        /// Classe documento per generazione Movimenti CDC
        /// </summary>
        [DataMember]
        [Column(Name = "ClasseDefaultMovimentiCDC")]
        public string ClasseDefaultMovimentiCDC { get; protected set; }

        /// <summary>
        /// in duplica gestito con i movimenti analitici cdc
        /// </summary>
        [DataMember]
        [Column(Name = "DuplicaMovimentiAnaliticiCdc")]
        public bool DuplicaMovimentiAnaliticiCdc { get; protected set; }

        /// <summary>
        /// Classe documento per generazione Movimenti di Commessa da Righe Contabili COSTO
        /// </summary>
        [DataMember]
        [Column(Name = "ClasseDefaultMovimentiCom")]
        public string ClasseDefaultMovimentiCom { get; protected set; }

        /// <summary>
        /// in duplica gestito con i movimenti analitici da righe contabili
        /// </summary>
        [DataMember]
        [Column(Name = "DuplicaMovimentiAnaliticiCom")]
        public bool DuplicaMovimentiAnaliticiCom { get; protected set; }

        /// <summary>
        /// Causale Contabile di default per la generazione della Contabilizzazione della Commessa con importi Positivi su Ricavo. SOLO COSTO.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleAnaComDefault")]
        public string CausaleAnaliticaComDefault { get; protected set; }

        /// <summary>
        /// Causale Contabile di default per la generazione della Contabilizzazione della Commessa con importi Negativi su Ricavo. SOLO RICAVO.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleAnaComDefaultVend")]
        public string CausaleAnaliticaComDefaultVend {  get; protected set; }

        /// <summary>
        /// Tipo Riga Attiva Esclusa dalla gestione della fiscalità
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRigaAttivaEsclusa")]
        public Enum.TipoFiscalitaAgevolata TipoRigaAttivaEsclusa {  get; protected set; }

        /// <summary>
        /// Classe documento per generazione AUTORIZZAZIONI
        /// </summary>
        [DataMember]
        [Column(Name = "ClasseAutorizzazione")]
        public string ClasseAutorizzazione {  get; protected set; }

        #endregion
    }
}
