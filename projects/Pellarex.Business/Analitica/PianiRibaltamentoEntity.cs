/*
 * Holds the header of a cost reallocation plan: origin and destination types, origin account, cost
 * centre and job codes, destination settings, reversal options and a child collection of plan
 * rows, with each field-backed property carried as a DataMember and named by a Column attribute.
 * Every field-backed setter does nothing when the new value equals the current one; otherwise it
 * raises the changing notification, writes the backing field and raises the changed notification.
 * OnIsValid overrides the base card entity hook: it reads these properties and the rows and
 * appends error MessageItems to the list it receives. It returns no value, so callers see problems
 * only through that list. AbilitaControlli is true once both origin and destination types have
 * been chosen.
 */
using Pellarex.EstroAF;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Testata dei piani ribaltamento costi
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class PianiRibaltamentoEntity : AbstractCardEntity
    {
        #region CTOR

        /// <summary>
        /// Ctor, vedi AbstractCardEntity.ctor()
        /// </summary>
        public PianiRibaltamentoEntity()            
        {
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Collects every validation error into messageList instead of stopping at the first, so
        /// one call can add several messages; header checks run first, then row checks. The only
        /// early exit is an empty row collection, in which case the percentage-sum, duplicate and
        /// per-row rules are all skipped.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // NonDefinito counts as "not chosen". Each header MessageItem passes -1 as its second
            // argument and puts the offending property's name in its string array.
            if (this.TipoOrigine == TipologiaRibaltamento.NonDefinito)
            {
                messageList.Add(new MessageItem("Inserire la Tipologia di Origine", -1, MessageType.Error, new[] { "TipoOrigine" }));
            }

            if (this.TipoDestinazione == TipologiaRibaltamento.NonDefinito)
            {
                messageList.Add(new MessageItem("Inserire la Tipologia di Destinazione", -1, MessageType.Error, new[] { "TipoDestinazione" }));
            }

            // Which origin reference is mandatory depends on TipoOrigine: PrimaNota needs
            // ContoContabile, MovimentoCDC needs CentroDiCosto and MovimentoCom needs Commessa.
            // For any other origin type none of the three is required, and a value made only of
            // spaces counts as missing.
            if (this.TipoOrigine == TipologiaRibaltamento.PrimaNota && string.IsNullOrWhiteSpace(ContoContabile))
            {
                messageList.Add(new MessageItem("Inserire il Conto Contabile", -1, MessageType.Error, new[] { "ContoContabile" }));
            }

            if (this.TipoOrigine == TipologiaRibaltamento.MovimentoCDC && string.IsNullOrWhiteSpace(this.CentroDiCosto))
            {
                messageList.Add(new MessageItem("Inserire il Centro di Costo", -1, MessageType.Error, new[] { "CentroDiCosto" }));
            }

            if (this.TipoOrigine == TipologiaRibaltamento.MovimentoCom && string.IsNullOrWhiteSpace(this.Commessa))
            {
                messageList.Add(new MessageItem("Inserire la Commessa", -1, MessageType.Error, new[] { "Commessa" }));
            }

            // Required whatever the origin or destination type; the Manuale case further down adds
            // a requirement for the account code itself.
            if (this.TipoContoAnaliticoDestinazione == TipoDesinazioneRibaltamento.NonDefinito)
            {
                messageList.Add(new MessageItem("Inserire il Tipo Conto Analitico di Destinazione", -1, MessageType.Error, new[] { "TipoContoAnaliticoDestinazione" }));
            }

            // Only a MovimentoCom destination needs CausaleAnalitica. This check uses
            // IsNullOrEmpty, so unlike the neighbouring checks a value made only of spaces passes.
            if (TipoDestinazione == TipologiaRibaltamento.MovimentoCom)
            {
                if (string.IsNullOrEmpty(CausaleAnalitica))
                {
                    messageList.Add(new MessageItem("Inserire la Causale Analitica", -1, MessageType.Error, new[] { "CausaleAnalitica" }));
                }
            }

            // With Manuale the destination account has to be supplied, so
            // ContoAnaliticoDestinazione must not be null or whitespace; for other values it is
            // not checked.
            if (this.TipoContoAnaliticoDestinazione == TipoDesinazioneRibaltamento.Manuale && string.IsNullOrWhiteSpace(ContoAnaliticoDestinazione))
            {
                messageList.Add(new MessageItem("Inserire il Conto Analitico di Destinazione", -1, MessageType.Error, new[] { "ContoAnaliticoDestinazione" }));
            }

            // An empty plan gets a single message and returns at once, so the sum rule cannot also
            // report a total of 0 and no row rules are built.
            if (this.RighePianoRibaltamento.Count() == 0)
            {
                messageList.Add(new MessageItem("Inserire almeno una riga nella definizione del Piano Ribaltamento", -1, MessageType.Error));
                return;
            }
            else if (this.RighePianoRibaltamento.Sum(a => a.PercentualeRibaltamento) != 100)
            {
                // Reached only when rows exist. The percentages must add up to exactly 100: rows
                // of 60 and 40 pass, while rows of 60 and 30 total 90 and add this message. It is
                // one message for the whole plan, and validation goes on to the row rules
                // afterwards.
                messageList.Add(new MessageItem("La somma delle Percentuali di Ribatamento è diversa da 100", -1, MessageType.Error));
            }

            // Gathers the per-row rules for this destination type. Each RowValidation pairs a
            // Predicate that returns true for a bad row with a Message factory that receives the
            // row and its position; all of them are handed over together at the end.
            var rowValidations = new RowValidations();

            // With a MovimentoCDC destination every row must name a cost centre, and no two rows
            // may share the same cost centre and subcentre.
            if (this.TipoDestinazione == TipologiaRibaltamento.MovimentoCDC)
            {
                // The Message factory ignores the row object and puts only pos into the
                // MessageItem's string array, next to text that carries a {0} placeholder.
                rowValidations.Add(new RowValidation<RigaPianoRibaltamento> { Predicate = a => string.IsNullOrWhiteSpace(a.CentroDiCosto), Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il centro di costo", -1, MessageType.Error, new[] { pos }) });

                // Rows are grouped by an anonymous key of CentroDiCosto and Sottocentro, which
                // compares by value. A null Sottocentro is turned into an empty string first, so
                // rows (A, null) and (A, "") fall into one group and count as duplicates. Any
                // group with more than one row produces this single message, however many
                // duplicate groups exist.
                if (this.RighePianoRibaltamento.GroupBy(a => new { a.CentroDiCosto, Sottocentro = a.Sottocentro  ?? string.Empty }).FirstOrDefault(a => a.Count() > 1) != null)
                {
                    messageList.Add(new MessageItem("Esistono righe duplicate nella definizione del Piano di Ribaltamento", -1, MessageType.Error));
                }
            }

            // Mirrors the cost-centre case using Commessa and Sottocommessa. Because
            // TipoDestinazione holds one value, at most one of the two blocks runs and at most one
            // duplicate message is added.
            if (this.TipoDestinazione == TipologiaRibaltamento.MovimentoCom)
            {
                rowValidations.Add(new RowValidation<RigaPianoRibaltamento> { Predicate = a => string.IsNullOrWhiteSpace(a.Commessa), Message = (row, pos) => new MessageItem("Riga: {0} - Impostare la commessa", -1, MessageType.Error, new[] { pos }) });

                // The same null-to-empty step applies here to Sottocommessa: rows (J1, null) and
                // (J1, "") are duplicates, while (J1, S1) and (J1, S2) are not.
                if (this.RighePianoRibaltamento.GroupBy(a => new { a.Commessa, Sottocommessa = a.Sottocommessa ?? string.Empty }).FirstOrDefault(a => a.Count() > 1) != null)
                {
                    messageList.Add(new MessageItem("Esistono righe duplicate nella definizione del Piano di Ribaltamento", -1, MessageType.Error));
                }
            }

            // Added for every destination type, this rule flags rows whose percentage is zero or
            // less, or above 100: 0 and 101 are flagged, while 1 and 100 pass. It complements the
            // sum check, which sees only the total.
            rowValidations.Add(new RowValidation<RigaPianoRibaltamento> { Predicate = a => a.PercentualeRibaltamento <= 0 || a.PercentualeRibaltamento > 100, Message = (row, pos) => new MessageItem("Riga: {0} - Impostare una percentuale compresa tra 1 e 100", -1, MessageType.Error, new[] { pos }) });

            // All gathered row rules go to CheckValidationRules on the row collection together
            // with the same messageList, so row messages share one list with the header ones.
            this.RighePianoRibaltamento.CheckValidationRules(rowValidations, messageList);
        }

        #endregion

        /// <summary>
        /// Riferimento alle righe del piano ribaltamento
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaPianoRibaltamento> RighePianoRibaltamento { get; set; }
        
        /// <summary>
        /// Backing field for Piano. For strings the != test compares by value, so assigning an
        /// equal string raises no notification, as in every setter below.
        /// </summary>
        private string mPiano;
        /// <summary>
        /// Codice del piano
        /// </summary>
        [DataMember]        
        [Column(Name = "CodPiano")]
        public string Piano
        {
            get { return mPiano; }
            set
            {
                if (mPiano != value)
                {
                    // The field is written between the two notifications, and every setter in this
                    // class keeps that order.
                    this.RaiseNotifyPropertyChanging("Piano");
                    mPiano = value;
                    this.RaiseNotifyPropertyChanged("Piano");
                }
            }
        }

        /// <summary>
        /// Descrizione is the only property of this class that carries a Required attribute;
        /// OnIsValid adds no check of its own on it.
        /// </summary>
        private string mDescrizione;
        /// <summary>
        /// Descrizione
        /// </summary>
        [DataMember]        
        [Required]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// In OnIsValid, TipoOrigine decides which origin reference (ContoContabile, CentroDiCosto
        /// or Commessa) is mandatory. NonDefinito produces an error and also makes AbilitaControlli
        /// false.
        /// </summary>
        private TipologiaRibaltamento mTipoOrigine;
        /// <summary>
        /// Tipo Origine
        /// </summary>
        [DataMember]
        [Column(Name = "TipoOrigine")]
        public TipologiaRibaltamento TipoOrigine
        {
            get { return mTipoOrigine; }
            set
            {
                if (mTipoOrigine != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoOrigine");
                    mTipoOrigine = value;
                    this.RaiseNotifyPropertyChanged("TipoOrigine");
                }
            }
        }

        /// <summary>
        /// Shares the TipologiaRibaltamento type with TipoOrigine. In OnIsValid it selects the row
        /// rules: MovimentoCDC requires cost centres on rows, while MovimentoCom requires jobs on
        /// rows and a CausaleAnalitica on the header.
        /// </summary>
        private TipologiaRibaltamento mTipoDestinazione;
        /// <summary>
        /// Tipo
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDestinazione")]
        public TipologiaRibaltamento TipoDestinazione
        {
            get { return mTipoDestinazione; }
            set
            {
                if (mTipoDestinazione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDestinazione");
                    mTipoDestinazione = value;
                    this.RaiseNotifyPropertyChanged("TipoDestinazione");
                }
            }
        }

        /// <summary>
        /// Required by OnIsValid only when TipoOrigine is PrimaNota.
        /// </summary>
        private string mContoContabile;
        /// <summary>
        /// ContoContabile di origine
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoContabile")]
        public string ContoContabile
        {
            get { return mContoContabile; }
            set
            {
                if (mContoContabile != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoContabile");
                    mContoContabile = value;
                    this.RaiseNotifyPropertyChanged("ContoContabile");
                }
            }
        }

        /// <summary>
        /// OnIsValid places no requirement on ContoAnalitico for any origin type.
        /// </summary>
        private string mContoAnalitico;
        /// <summary>
        /// ContoAnalitico di origine
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoAnalitico")]
        public string ContoAnalitico
        {
            get { return mContoAnalitico; }
            set
            {
                if (mContoAnalitico != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnalitico");
                    mContoAnalitico = value;
                    this.RaiseNotifyPropertyChanged("ContoAnalitico");
                }
            }
        }

        /// <summary>
        /// Required by OnIsValid only when TipoOrigine is MovimentoCDC; the header's Sottocentro is
        /// not checked alongside it.
        /// </summary>
        private string mCentroDiCosto;
        /// <summary>
        /// CDC di origine
        /// </summary>
        [DataMember]
        [Column(Name = "CodCDC")]
        public string CentroDiCosto
        {
            get { return mCentroDiCosto; }
            set
            {
                if (mCentroDiCosto != value)
                {
                    this.RaiseNotifyPropertyChanging("CentroDiCosto");
                    mCentroDiCosto = value;
                    this.RaiseNotifyPropertyChanged("CentroDiCosto");
                }
            }
        }

        /// <summary>
        /// Unlike the rows' Sottocentro, which is turned from null into empty for duplicate
        /// detection, this header value is not read by OnIsValid.
        /// </summary>
        private string mSottocentro;
        /// <summary>
        /// SottoCDC di origine
        /// </summary>
        [DataMember]
        [Column(Name = "CodSottoCDC")]
        public string Sottocentro
        {
            get { return mSottocentro; }
            set
            {
                if (mSottocentro != value)
                {
                    this.RaiseNotifyPropertyChanging("Sottocentro");
                    mSottocentro = value;
                    this.RaiseNotifyPropertyChanged("Sottocentro");
                }
            }
        }

        /// <summary>
        /// Required when TipoOrigine is MovimentoCom. This is separate from the rows' Commessa,
        /// which is checked instead when TipoDestinazione is MovimentoCom.
        /// </summary>
        private string mCommessa;
        /// <summary>
        /// Commessa di origine
        /// </summary>
        [DataMember]
        [Column(Name = "CodCommessa")]
        public string Commessa
        {
            get { return mCommessa; }
            set
            {
                if (mCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    this.RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        /// <summary>
        /// Not read by OnIsValid, unlike the row-level Sottocommessa that forms part of the
        /// duplicate key.
        /// </summary>
        private string mSottocommessa;
        /// <summary>
        /// Sottocommessa di origine
        /// </summary>
        [DataMember]
        [Column(Name = "CodSottoCommessa")]
        public string Sottocommessa
        {
            get { return mSottocommessa; }
            set
            {
                if (mSottocommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("Sottocommessa");
                    mSottocommessa = value;
                    this.RaiseNotifyPropertyChanged("Sottocommessa");
                }
            }
        }

        /// <summary>
        /// Uses the same TipoRipartoAnalitico enum as TipoRipartizioneStorno further down; neither
        /// is validated in OnIsValid.
        /// </summary>
        private TipoRipartoAnalitico mTipoRipartizione;
        /// <summary>
        /// Tipo Ripartizione
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRipartizione")]
        public TipoRipartoAnalitico TipoRipartizione
        {
            get { return mTipoRipartizione; }
            set
            {
                if (mTipoRipartizione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoRipartizione");
                    mTipoRipartizione = value;
                    this.RaiseNotifyPropertyChanged("TipoRipartizione");
                }
            }
        }

        /// <summary>
        /// Must not be NonDefinito. When it is Manuale, ContoAnaliticoDestinazione becomes
        /// mandatory.
        /// </summary>
        private TipoDesinazioneRibaltamento mTipoContoAnaliticoDestinazione;
        /// <summary>
        /// Tipo Conto Analitico Destinazione
        /// </summary>
        [DataMember]
        [Column(Name = "TipoContoAnaliticoDest")]
        public TipoDesinazioneRibaltamento TipoContoAnaliticoDestinazione
        {
            get { return mTipoContoAnaliticoDestinazione; }
            set
            {
                if (mTipoContoAnaliticoDestinazione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoContoAnaliticoDestinazione");
                    mTipoContoAnaliticoDestinazione = value;
                    this.RaiseNotifyPropertyChanged("TipoContoAnaliticoDestinazione");
                }
            }
        }

        /// <summary>
        /// Checked only when TipoContoAnaliticoDestinazione is Manuale, where null or whitespace is
        /// rejected.
        /// </summary>
        private string mContoAnaliticoDestinazione;
        /// <summary>
        /// Conto Analitico Destinazione
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoAnaliticoDest")]
        public string ContoAnaliticoDestinazione
        {
            get { return mContoAnaliticoDestinazione; }
            set
            {
                if (mContoAnaliticoDestinazione != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticoDestinazione");
                    mContoAnaliticoDestinazione = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticoDestinazione");
                }
            }
        }

        /// <summary>
        /// The destination Tipo properties for product line, business line, subjob and subcentre
        /// share the TipoDesinazioneRibaltamento enum with TipoContoAnaliticoDestinazione, but
        /// OnIsValid checks only the account one.
        /// </summary>
        private TipoDesinazioneRibaltamento mTipoLineaProdottoDestinazione;
        /// <summary>
        /// Tipo Linea Prodotto
        /// </summary>
        [DataMember]
        [Column(Name = "TipoLineaProdottoDest")]
        public TipoDesinazioneRibaltamento TipoLineaProdottoDestinazione
        {
            get { return mTipoLineaProdottoDestinazione; }
            set
            {
                if (mTipoLineaProdottoDestinazione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoLineaProdottoDestinazione");
                    mTipoLineaProdottoDestinazione = value;
                    this.RaiseNotifyPropertyChanged("TipoLineaProdottoDestinazione");
                }
            }
        }

        /// <summary>
        /// No rule in OnIsValid ties this code to TipoLineaProdottoDestinazione, even when that is
        /// Manuale.
        /// </summary>
        private string mLineaProdottoDestinazione;
        /// <summary>
        /// Linea Prodotto Destinazione
        /// </summary>
        [DataMember]
        [Column(Name = "LineaProdottoDest")]
        public string LineaProdottoDestinazione
        {
            get { return mLineaProdottoDestinazione; }
            set
            {
                if (mLineaProdottoDestinazione != value)
                {
                    this.RaiseNotifyPropertyChanging("LineaProdottoDestinazione");
                    mLineaProdottoDestinazione = value;
                    this.RaiseNotifyPropertyChanged("LineaProdottoDestinazione");
                }
            }
        }

        private TipoDesinazioneRibaltamento mTipoLineaBusinessDestinazione;
        /// <summary>
        /// Tipo Linea Business
        /// </summary>
        [DataMember]
        [Column(Name = "TipoLineaBusinessDest")]
        public TipoDesinazioneRibaltamento TipoLineaBusinessDestinazione
        {
            get { return mTipoLineaBusinessDestinazione; }
            set
            {
                if (mTipoLineaBusinessDestinazione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoLineaBusinessDestinazione");
                    mTipoLineaBusinessDestinazione = value;
                    this.RaiseNotifyPropertyChanged("TipoLineaBusinessDestinazione");
                }
            }
        }
       
        /// <summary>
        /// As with the product line, OnIsValid reads neither this code nor
        /// TipoLineaBusinessDestinazione.
        /// </summary>
        private string mLineaBusinessDestinazione;
        /// <summary>
        /// Linea Business Destinazione
        /// </summary>
        [DataMember]
        [Column(Name = "LineaBusinessDest")]
        public string LineaBusinessDestinazione
        {
            get { return mLineaBusinessDestinazione; }
            set
            {
                if (mLineaBusinessDestinazione != value)
                {
                    this.RaiseNotifyPropertyChanging("LineaBusinessDestinazione");
                    mLineaBusinessDestinazione = value;
                    this.RaiseNotifyPropertyChanged("LineaBusinessDestinazione");
                }
            }
        }

        private TipoDesinazioneRibaltamento mTipoSottoCommessaDestinazione;
        /// <summary>
        /// Tipo Sottocommessa di Destinazione
        /// </summary>
        [DataMember]
        [Column(Name = "TipoSottoCommessaDest")]
        public TipoDesinazioneRibaltamento TipoSottoCommessaDestinazione
        {
            get { return mTipoSottoCommessaDestinazione; }
            set
            {
                if (mTipoSottoCommessaDestinazione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoSottoCommessaDestinazione");
                    mTipoSottoCommessaDestinazione = value;
                    this.RaiseNotifyPropertyChanged("TipoSottoCommessaDestinazione");
                }
            }
        }

        private string mSottoCommessaDestinazione;
        /// <summary>
        /// Sottocommessa di Destinazione
        /// </summary>
        [DataMember]
        [Column(Name = "CodSottoCommessaDest")]
        public string SottoCommessaDestinazione
        {
            get { return mSottoCommessaDestinazione; }
            set
            {
                if (mSottoCommessaDestinazione != value)
                {
                    this.RaiseNotifyPropertyChanging("SottoCommessaDestinazione");
                    mSottoCommessaDestinazione = value;
                    this.RaiseNotifyPropertyChanged("SottoCommessaDestinazione");
                }
            }
        }

        private TipoDesinazioneRibaltamento mTipoSottoCDCDestinzione;
        /// <summary>
        /// Tipo Sottocentro di Destinazione
        /// </summary>
        [DataMember]
        [Column(Name = "TipoSottoCDCDest")]
        public TipoDesinazioneRibaltamento TipoSottoCDCDestinzione
        {
            get { return mTipoSottoCDCDestinzione; }
            set
            {
                if (mTipoSottoCDCDestinzione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoSottoCDCDestinzione");
                    mTipoSottoCDCDestinzione = value;
                    this.RaiseNotifyPropertyChanged("TipoSottoCDCDestinzione");
                }
            }
        }

        private string mSottoCDCDestinazione;
        /// <summary>
        /// Sottocentro di Destinazione
        /// </summary>
        [DataMember]
        [Column(Name = "CodSottoCDCDest")]
        public string SottoCDCDestinazione
        {
            get { return mSottoCDCDestinazione; }
            set
            {
                if (mSottoCDCDestinazione != value)
                {
                    this.RaiseNotifyPropertyChanging("SottoCDCDestinazione");
                    mSottoCDCDestinazione = value;
                    this.RaiseNotifyPropertyChanged("SottoCDCDestinazione");
                }
            }
        }

        /// <summary>
        /// Required only for a MovimentoCom destination, and there checked with IsNullOrEmpty
        /// rather than IsNullOrWhiteSpace.
        /// </summary>
        private string mCausaleAnalitica;
        /// <summary>
        /// Causale Analitica
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausale")]
        public string CausaleAnalitica
        {
            get { return mCausaleAnalitica; }
            set
            {
                if (mCausaleAnalitica != value)
                {
                    this.RaiseNotifyPropertyChanging("CausaleAnalitica");
                    mCausaleAnalitica = value;
                    this.RaiseNotifyPropertyChanged("CausaleAnalitica");
                }
            }
        }

        private string mStatoCommessa;
        /// <summary>
        /// Stato Commessa
        /// </summary>
        [DataMember]
        [Column(Name = "CodStato")]
        public string StatoCommessa
        {
            get { return mStatoCommessa; }
            set
            {
                if (mStatoCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("StatoCommessa");
                    mStatoCommessa = value;
                    this.RaiseNotifyPropertyChanged("StatoCommessa");
                }
            }
        }

        /// <summary>
        /// A plain flag; OnIsValid does not make CausaleStorno or TipoRipartizioneStorno depend on
        /// it.
        /// </summary>
        private bool mStornaDaOrigine;
        /// <summary>
        /// Storna Da Origine
        /// </summary>
        [DataMember]
        [Column(Name = "StornaDaOrigine")]
        public bool StornaDaOrigine
        {
            get { return mStornaDaOrigine; }
            set
            {
                if (mStornaDaOrigine != value)
                {
                    this.RaiseNotifyPropertyChanging("StornaDaOrigine");
                    mStornaDaOrigine = value;
                    this.RaiseNotifyPropertyChanged("StornaDaOrigine");
                }
            }
        }

        private string mCausaleStorno;
        /// <summary>
        /// Causale Storno Analitico OldCostaccounting
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleStorno")]
        public string CausaleStorno
        {
            get { return mCausaleStorno; }
            set
            {
                if (mCausaleStorno != value)
                {
                    this.RaiseNotifyPropertyChanging("CausaleStorno");
                    mCausaleStorno = value;
                    this.RaiseNotifyPropertyChanged("CausaleStorno");
                }
            }
        }

        private TipoRipartoAnalitico mTipoRipartizioneStorno;
        /// <summary>
        /// Tipo Ripartizione Storno
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRipartizioneStorno")]
        public TipoRipartoAnalitico TipoRipartizioneStorno
        {
            get { return mTipoRipartizioneStorno; }
            set
            {
                if (mTipoRipartizioneStorno != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoRipartizioneStorno");
                    mTipoRipartizioneStorno = value;
                    this.RaiseNotifyPropertyChanged("TipoRipartizioneStorno");
                }
            }
        }

        /// <summary>
        /// Stored and notified like the other fields; no rule in OnIsValid reads it.
        /// </summary>
        private bool mSoloTransitori;
        /// <summary>
        /// Ribalta il saldo dei solo transitori
        /// </summary>
        [DataMember]
        [Column(Name = "SoloTransitori")]
        public bool SoloTransitori
        {
            get { return mSoloTransitori; }
            set
            {
                if (mSoloTransitori != value)
                {
                    this.RaiseNotifyPropertyChanging("SoloTransitori");
                    mSoloTransitori = value;
                    this.RaiseNotifyPropertyChanged("SoloTransitori");
                }
            }
        }

        /// <summary>
        /// Autorizza la gestione Data Inizio Validità Registrazione dalla destinazione. 
        /// Utilizzata in lettura per attivare i campi dal relativoPrg
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }

        /// <summary>
        /// Abilita la compilazione del campo LineaBusinessDestinazione
        /// </summary>
        [DataMember]
        public bool GestisciLineaBusiness { get; set; }

        /// <summary>
        /// Abilita la compilazione del campo LineaProdottoDestinazione
        /// </summary>
        [DataMember]
        public bool GestisciLineaProdotto { get; set; }

        /// <summary>
        /// Abilita i controlli
        /// </summary>
        public bool AbilitaControlli => this.TipoOrigine != TipologiaRibaltamento.NonDefinito && this.TipoDestinazione != TipologiaRibaltamento.NonDefinito;
    }
}
