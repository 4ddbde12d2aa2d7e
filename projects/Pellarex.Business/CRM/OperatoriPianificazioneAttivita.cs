/*
 * Holds one temp-table row with sixteen serialized properties: the integer IdOperatore, the
 * strings Operatore and Descrizione, six integer Ora values, two boolean DaVerificare flags,
 * NumeroAttivita, IdCalendario, Etichetta, Mail and Cellulare. Three properties are bound to
 * columns whose names differ from the property: IdOperatore to ScheduleID, Operatore to CodOperaio
 * and Etichetta to CodEtichetta. The first two pairings are the same ones
 * TestaSimulazionePianificazioneAttivita uses. Every setter follows one pattern: it compares with
 * the stored value and, only on a difference, raises the changing notification, writes the field,
 * then raises the changed notification. No property checks a range or relates one time value to
 * another.
 */
namespace Pellarex.CRM
{
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;

    /// <summary>
    /// Serialized under EntityHelper.NAMESPACE; each of the sixteen properties is a DataMember with
    /// a Column mapping.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class OperatoriPianificazioneAttivita : AbstractTempTableItem
    {
        #region Properties

        #region IdOperatore
        /// <summary>
        /// Stored in column ScheduleID while notifications say IdOperatore, so a search for one
        /// name does not find the other; TestaSimulazionePianificazioneAttivita uses the same
        /// pairing.
        /// </summary>
        private int mIdOperatore;
        /// <summary>
        /// Proprietà per la memorizzazione di IdOperatore
        /// </summary>
        [DataMember()]
        [Column(Name = "ScheduleID")]
        public int IdOperatore
        {
            get { return this.mIdOperatore; }
            set
            {
                if (this.mIdOperatore != value)
                {
                    RaiseNotifyPropertyChanging("IdOperatore");
                    this.mIdOperatore = value;
                    RaiseNotifyPropertyChanged("IdOperatore");
                }
            }
        }
        #endregion
        #region Operatore
        /// <summary>
        /// Bound to column CodOperaio, not Operatore; it is null until assigned, and assigning null
        /// at that point raises nothing.
        /// </summary>
        private string mOperatore;
        /// <summary>
        /// Proprietà per la memorizzazione di Operatore
        /// </summary>
        [DataMember()]
        [Column(Name = "CodOperaio")]
        public string Operatore
        {
            // Returns null for a row whose Operatore was never assigned.
            get { return this.mOperatore; }
            set
            {
                if (this.mOperatore != value)
                {
                    RaiseNotifyPropertyChanging("Operatore");
                    this.mOperatore = value;
                    RaiseNotifyPropertyChanged("Operatore");
                }
            }
        }
        #endregion
        #region Descrizione
        private string mDescrizione;
        /// <summary>
        /// Proprietà per la memorizzazione di Descrizione
        /// </summary>
        [DataMember()]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return this.mDescrizione; }
            set
            {
                // This is the same guard every setter here uses: an equal string, compared
                // ordinally and case-sensitively, leaves both the field and the listeners
                // untouched.
                if (this.mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        #endregion

        #region OraInizioPianificazione
        /// <summary>
        /// The six Ora integers carry no unit, range or order check in this class: negatives, or a
        /// start greater than its end, are stored as given.
        /// </summary>
        private int mOraInizioPianificazione;
        /// <summary>
        /// Proprietà per la memorizzazione di OraInizioPianificazione
        /// </summary>
        [DataMember()]
        [Column(Name = "OraInizioPianificazione")]
        public int OraInizioPianificazione
        {
            get { return this.mOraInizioPianificazione; }
            set
            {
                // Worked case: setting 5 on a fresh row raises one changing/changed pair, and
                // setting 5 again raises nothing, since 5 != 5 is false.
                if (this.mOraInizioPianificazione != value)
                {
                    RaiseNotifyPropertyChanging("OraInizioPianificazione");
                    this.mOraInizioPianificazione = value;
                    RaiseNotifyPropertyChanged("OraInizioPianificazione");
                }
            }
        }
        #endregion
        #region OraFinePianificazione
        /// <summary>
        /// Starts at 0 like its start counterpart, so an unset pair reads 0 and 0.
        /// </summary>
        private int mOraFinePianificazione;
        /// <summary>
        /// Proprietà per la memorizzazione di OraFinePianificazione
        /// </summary>
        [DataMember()]
        [Column(Name = "OraFinePianificazione")]
        public int OraFinePianificazione
        {
            get { return this.mOraFinePianificazione; }
            set
            {
                if (this.mOraFinePianificazione != value)
                {
                    RaiseNotifyPropertyChanging("OraFinePianificazione");
                    this.mOraFinePianificazione = value;
                    RaiseNotifyPropertyChanged("OraFinePianificazione");
                }
            }
        }
        #endregion
        #region OraInizio
        /// <summary>
        /// OraInizio and OraFine are fields apart from the Pianificazione pair above; setting one
        /// pair never updates the other.
        /// </summary>
        private int mOraInizio;
        /// <summary>
        /// Proprietà per la memorizzazione di OraInizio
        /// </summary>
        [DataMember()]
        [Column(Name = "OraInizio")]
        public int OraInizio
        {
            get { return this.mOraInizio; }
            set
            {
                if (this.mOraInizio != value)
                {
                    RaiseNotifyPropertyChanging("OraInizio");
                    this.mOraInizio = value;
                    RaiseNotifyPropertyChanged("OraInizio");
                }
            }
        }
        #endregion
        #region OraFine
        private int mOraFine;
        /// <summary>
        /// Proprietà per la memorizzazione di OraFine
        /// </summary>
        [DataMember()]
        [Column(Name = "OraFine")]
        public int OraFine
        {
            get { return this.mOraFine; }
            set
            {
                if (this.mOraFine != value)
                {
                    RaiseNotifyPropertyChanging("OraFine");
                    this.mOraFine = value;
                    RaiseNotifyPropertyChanged("OraFine");
                }
            }
        }
        #endregion
        #region OraInizioPausa
        /// <summary>
        /// The pause pair is likewise independent; nothing here keeps it inside OraInizio and
        /// OraFine.
        /// </summary>
        private int mOraInizioPausa;
        /// <summary>
        /// Proprietà per la memorizzazione di OraInizioPausa
        /// </summary>
        [DataMember()]
        [Column(Name = "OraInizioPausa")]
        public int OraInizioPausa
        {
            get { return this.mOraInizioPausa; }
            set
            {
                // Setting OraInizioPausa to the value it already holds raises nothing, so code
                // that reassigns every field notifies only for the fields that actually changed.
                if (this.mOraInizioPausa != value)
                {
                    RaiseNotifyPropertyChanging("OraInizioPausa");
                    this.mOraInizioPausa = value;
                    RaiseNotifyPropertyChanged("OraInizioPausa");
                }
            }
        }
        #endregion
        #region OraFinePausa
        private int mOraFinePausa;
        /// <summary>
        /// Proprietà per la memorizzazione di OraFinePausa
        /// </summary>
        [DataMember()]
        [Column(Name = "OraFinePausa")]
        public int OraFinePausa
        {
            get { return this.mOraFinePausa; }
            set
            {
                if (this.mOraFinePausa != value)
                {
                    RaiseNotifyPropertyChanging("OraFinePausa");
                    this.mOraFinePausa = value;
                    RaiseNotifyPropertyChanged("OraFinePausa");
                }
            }
        }
        #endregion
        #region OraInizioDaVerificare
        /// <summary>
        /// Both DaVerificare flags start false and change only when assigned; no code in this class
        /// derives them from the time values.
        /// </summary>
        private bool mOraInizioDaVerificare;
        /// <summary>
        /// Proprietà per la memorizzazione di OraInizioDaVerificare
        /// </summary>
        [DataMember()]
        [Column(Name = "OraInizioDaVerificare")]
        public bool OraInizioDaVerificare
        {
            get { return this.mOraInizioDaVerificare; }
            set
            {
                if (this.mOraInizioDaVerificare != value)
                {
                    RaiseNotifyPropertyChanging("OraInizioDaVerificare");
                    this.mOraInizioDaVerificare = value;
                    RaiseNotifyPropertyChanged("OraInizioDaVerificare");
                }
            }
        }
        #endregion
        #region OraFineDaVerificare
        private bool mOraFineDaVerificare;
        /// <summary>
        /// Proprietà per la memorizzazione di OraFineDaVerificare
        /// </summary>
        [DataMember()]
        [Column(Name = "OraFineDaVerificare")]
        public bool OraFineDaVerificare
        {
            get { return this.mOraFineDaVerificare; }
            set
            {
                if (this.mOraFineDaVerificare != value)
                {
                    RaiseNotifyPropertyChanging("OraFineDaVerificare");
                    this.mOraFineDaVerificare = value;
                    RaiseNotifyPropertyChanged("OraFineDaVerificare");
                }
            }
        }
        #endregion
        #region NumeroAttivita
        /// <summary>
        /// Starts at 0 and is not recomputed from any other property; it changes only through this
        /// setter.
        /// </summary>
        private int mNumeroAttivita;
        /// <summary>
        /// Proprietà per la memorizzazione di NumeroAttivita
        /// </summary>
        [DataMember()]
        [Column(Name = "NumeroAttivita")]
        public int NumeroAttivita
        {
            get { return this.mNumeroAttivita; }
            set
            {
                if (this.mNumeroAttivita != value)
                {
                    RaiseNotifyPropertyChanging("NumeroAttivita");
                    this.mNumeroAttivita = value;
                    RaiseNotifyPropertyChanged("NumeroAttivita");
                }
            }
        }
        #endregion
        #region IdCalendario
        /// <summary>
        /// Starts at 0, so an unset row reports IdCalendario 0.
        /// </summary>
        private int mIdCalendario;
        /// <summary>
        /// Proprietà per la memorizzazione di IdCalendario
        /// </summary>
        [DataMember()]
        [Column(Name = "IdCalendario")]
        public int IdCalendario
        {
            get { return this.mIdCalendario; }
            set
            {
                if (this.mIdCalendario != value)
                {
                    RaiseNotifyPropertyChanging("IdCalendario");
                    this.mIdCalendario = value;
                    RaiseNotifyPropertyChanged("IdCalendario");
                }
            }
        }
        #endregion

        #region Etichetta
        /// <summary>
        /// Bound to column CodEtichetta while notifications carry the name Etichetta.
        /// </summary>
        private string mEtichetta;
        /// <summary>
        /// Proprietà per la memorizzazione di Etichetta
        /// </summary>
        [DataMember()]
        [Column(Name = "CodEtichetta")]
        public string Etichetta
        {
            get { return this.mEtichetta; }
            set
            {
                if (this.mEtichetta != value)
                {
                    RaiseNotifyPropertyChanging("Etichetta");
                    this.mEtichetta = value;
                    RaiseNotifyPropertyChanged("Etichetta");
                }
            }
        }
        #endregion

        #region Mail
        /// <summary>
        /// Replacing null with any text counts as a change and raises both notifications, and
        /// replacing text with null does too.
        /// </summary>
        private string mMail;
        [DataMember()]
        [Column(Name = "Mail")]
        public string Mail
        {
            get { return this.mMail; }
            set
            {
                if (this.mMail != value)
                {
                    RaiseNotifyPropertyChanging("Mail");
                    this.mMail = value;
                    RaiseNotifyPropertyChanged("Mail");
                }
            }
        }
        #endregion

        #region Cellulare

        /// <summary>
        /// Cellulare, like Mail, shares its column name with the property of the same name in
        /// TestaSimulazionePianificazioneAttivita.
        /// </summary>
        private string mCellulare;
        [DataMember()]
        [Column(Name = "Cellulare")]
        public string Cellulare
        {
            get { return this.mCellulare; }
            set
            {
                if (this.mCellulare != value)
                {
                    // Changing fires before the write and changed after it; swapping the two would
                    // give handlers the new value in both.
                    RaiseNotifyPropertyChanging("Cellulare");
                    this.mCellulare = value;
                    RaiseNotifyPropertyChanged("Cellulare");
                }
            }
        }
        #endregion

        #endregion

        #region Constructor


        #endregion


    }
}
