/*
 * Carries the state of a planning run as one serializable entity derived from FiltriCRMEntity. Its
 * scalar settings cover Subject, Description, LabelID, Etichetta, DataInizioPianificazione,
 * Durata, NumeroAttivitaGiorno, OraInizio, OraFine and several boolean flags. It also has seven
 * table-valued properties: four TempTable and three TempTable1N. Notifying properties use a
 * compare-then-notify setter, while GestioneFiltriAttivita, DaRicalcolare and DescrizioneEtichetta
 * are plain auto-properties that raise no notifications. GetEntityStates supplies six state names
 * in a fixed order, and OnIsValid adds no checks of its own beyond the base validation.
 */
namespace Pellarex.CRM
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;
    using Pellarex.Enum;

    /// <summary>
    /// Raprsenta la classe base di pianificazione generica, tramite questa classe possiamo
    /// pianificare generiche attività
    /// <para>Questa classe ha la possibilità di gestire uno stato solamente generico</para>
    /// <para>on il metodo SetEntityState, quindi lo stato che indica se lo userControl associato ha uno stato generico. </para>
    /// <para>Questa funzionalità è utile principalmente quando dobbiamo bloccare i campi lato view</para>
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class PianificazioneAttivitaEntity : FiltriCRMEntity
    {
        #region Contructors
        #endregion

        #region Properties
        #region Entity
        #region WarningBloccanti
        /// <summary>
        /// Starts false and changes only through its setter; this class never sets it from the
        /// table contents.
        /// </summary>
        private bool mWarningBloccanti;

        /// <summary>
        /// A DataMember without a Column mapping, as on every property of this entity: the values
        /// are serialized but not paired with a column, unlike the row classes.
        /// </summary>
        [DataMember()]
        public bool WarningBloccanti
        {
            get { return this.mWarningBloccanti; }
            set
            {
                // Assigning true twice raises one notification pair, and only on the first
                // assignment.
                if (this.mWarningBloccanti != value)
                {
                    RaiseNotifyPropertyChanging("WarningBloccanti");
                    this.mWarningBloccanti = value;
                    RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }
        #endregion
        #region Subject

        /// <summary>
        /// Null until assigned; the guard treats null over null as no change.
        /// </summary>
        private string mSubject;
        /// <summary>
        /// Proprietà per la memorizzazione di Subject
        /// </summary>
        [DataMember()]
        public string Subject
        {
            get { return this.mSubject; }
            set
            {
                // Subject and Description are compared ordinally and case-sensitively, so a change
                // only in letter case still notifies.
                if (this.mSubject != value)
                {
                    RaiseNotifyPropertyChanging("Subject");
                    this.mSubject = value;
                    RaiseNotifyPropertyChanged("Subject");
                }
            }
        }
        #endregion
        #region Description

        private string mDescription;
        /// <summary>
        /// Proprietà per la memorizzazione di Description
        /// </summary>
        [DataMember()]
        public string Description
        {
            get { return this.mDescription; }
            set
            {
                if (this.mDescription != value)
                {
                    RaiseNotifyPropertyChanging("Description");
                    this.mDescription = value;
                    RaiseNotifyPropertyChanged("Description");
                }
            }
        }
        #endregion
        #region LabelID

        /// <summary>
        /// LabelID and Etichetta are stored apart, and nothing here keeps them in step; setting one
        /// leaves the other as it was.
        /// </summary>
        private int mLabelID;
        [DataMember()]
        public int LabelID
        {
            get { return this.mLabelID; }
            set
            {
                if (this.mLabelID != value)
                {
                    RaiseNotifyPropertyChanging("LabelID");
                    this.mLabelID = value;
                    RaiseNotifyPropertyChanged("LabelID");
                }
            }
        }
        #endregion

        /// <summary>
        /// Proprietà per la memorizzazione di Etichetta
        /// </summary>
        #region Etichetta

        private string mEtichetta;
        /// <summary>
        /// Etichetta starts null; DescrizioneEtichetta further down is a separate auto-property and
        /// is not filled from it.
        /// </summary>
        [DataMember()]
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
        // Questa proprietà serve per impostare la prima data di selezione 
        // nella fase di pianificazione, serve poi per recuperare le date che possono essere marcate
        // Rappresenta la prima data da cui si parte a pianificare
        #region DataInizioPianificazione
        private DateTime mDataInizioPianificazione;

        /// <summary>
        /// Starts at DateTime.MinValue; equality ignores Kind, so the same instant with another
        /// Kind raises no notification.
        /// </summary>
        [DataMember()]
        public DateTime DataInizioPianificazione
        {
            get { return this.mDataInizioPianificazione; }
            set
            {
                // A date that differs by even one tick counts as a change and notifies.
                if (this.mDataInizioPianificazione != value)
                {
                    RaiseNotifyPropertyChanging("DataInizioPianificazione");
                    this.mDataInizioPianificazione = value;
                    RaiseNotifyPropertyChanged("DataInizioPianificazione");
                }
            }
        }
        #endregion

        #region Durata
        private int mDurata;

        /// <summary>
        /// Durata accepts any int, including 0 or negatives; the class applies no range check.
        /// </summary>
        [DataMember()]
        public int Durata
        {
            get { return this.mDurata; }
            set
            {
                // Going from 0 to 60 raises one pair, and assigning 60 again raises nothing.
                if (this.mDurata != value)
                {
                    RaiseNotifyPropertyChanging("Durata");
                    this.mDurata = value;
                    RaiseNotifyPropertyChanged("Durata");
                }
            }
        }
        #endregion

        #region NumeroAttivitaGiorno
        private int mNumeroAttivitaGiorno;
        /// <summary>
        /// Starts at 0, with no bound or check on its sign.
        /// </summary>
        [DataMember()]
        public int NumeroAttivitaGiorno
        {
            get { return this.mNumeroAttivitaGiorno; }
            set
            {
                if (this.mNumeroAttivitaGiorno != value)
                {
                    RaiseNotifyPropertyChanging("NumeroAttivitaGiorno");
                    this.mNumeroAttivitaGiorno = value;
                    RaiseNotifyPropertyChanged("NumeroAttivitaGiorno");
                }
            }
        }
        #endregion

        #region OraInizio
        private int mOraInizio;

        /// <summary>
        /// OraInizio and OraFine are independent ints; no check keeps the start before the end.
        /// </summary>
        [DataMember()]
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

        [DataMember()]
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



        //Rappresenta la priorità di pianificazione dell'etichetta rispetto alle regole standard di pianificazione
        #region ImpostaEtichettaDaProprieta
        private bool mImpostaEtichettaDaProprieta;

        /// <summary>
        /// Starts false; like every flag here, it changes only when assigned.
        /// </summary>
        [DataMember()]
        public bool ImpostaEtichettaDaProprieta
        {
            get { return this.mImpostaEtichettaDaProprieta; }
            set
            {
                if (this.mImpostaEtichettaDaProprieta != value)
                {
                    RaiseNotifyPropertyChanging("ImpostaEtichettaDaProprieta");
                    this.mImpostaEtichettaDaProprieta = value;
                    RaiseNotifyPropertyChanged("ImpostaEtichettaDaProprieta");
                }
            }
        }
        #endregion

        #region SovrapponiAttivitaOperatore
        private bool mSovrapponiAttivitaOperatore;
        /// <summary>
        /// Starts false; toggling it raises the changing and changed pair once per actual change.
        /// </summary>
        [DataMember()]
        public bool SovrapponiAttivitaOperatore
        {
            get { return this.mSovrapponiAttivitaOperatore; }
            set
            {
                if (this.mSovrapponiAttivitaOperatore != value)
                {
                    RaiseNotifyPropertyChanging("SovrapponiAttivitaOperatore");
                    this.mSovrapponiAttivitaOperatore = value;
                    RaiseNotifyPropertyChanged("SovrapponiAttivitaOperatore");
                }
            }
        }
        #endregion

        #region Intestazione


        #region Anagrafiche

        /// <summary>
        /// Null until a table is assigned. Adding or removing rows inside the table does not pass
        /// through this setter, so only assigning a new value to the property raises these
        /// notifications.
        /// </summary>
        private TempTable mAnagrafiche;
        [DataMember()]
        public TempTable Anagrafiche
        {
            get { return this.mAnagrafiche; }
            set
            {
                if (this.mAnagrafiche != value)
                {
                    RaiseNotifyPropertyChanging("Anagrafiche");
                    this.mAnagrafiche = value;
                    RaiseNotifyPropertyChanged("Anagrafiche");
                }
            }
        }
        #endregion

        #endregion

        #region Lista Operatori
        /// <summary>
        /// Same rule as Anagrafiche: notifications follow assignment of the property, not edits to
        /// the table it holds.
        /// </summary>
        private TempTable mOperatori;
        [DataMember()]
        public TempTable Operatori
        {
            get { return this.mOperatori; }
            set
            {
                if (this.mOperatori != value)
                {
                    RaiseNotifyPropertyChanging("Operatori");
                    this.mOperatori = value;
                    RaiseNotifyPropertyChanged("Operatori");
                }
            }
        }
        #endregion

        #region ListaControlloPositivo
        /// <summary>
        /// This property is a TempTable, while its negative counterpart below is a TempTable1N, so
        /// the two lists are not interchangeable between these properties.
        /// </summary>
        private TempTable mListaControlloPositivo;
        [DataMember()]
        public TempTable ListaControlloPositivo
        {
            get { return this.mListaControlloPositivo; }
            set
            {
                if (this.mListaControlloPositivo != value)
                {
                    RaiseNotifyPropertyChanging("ListaControlloPositivo");
                    this.mListaControlloPositivo = value;
                    RaiseNotifyPropertyChanged("ListaControlloPositivo");
                }
            }
        }
        #endregion

        #region ListaControlloNegativo
        private TempTable1N mListaControlloNegativo;
        [DataMember()]
        public TempTable1N ListaControlloNegativo
        {
            get { return this.mListaControlloNegativo; }
            set
            {
                if (this.mListaControlloNegativo != value)
                {
                    RaiseNotifyPropertyChanging("ListaControlloNegativo");
                    this.mListaControlloNegativo = value;
                    RaiseNotifyPropertyChanged("ListaControlloNegativo");
                }
            }
        }
        #endregion

        #region Simulazione, proprietà di appoggio per la pianificazione automatica
        /// <summary>
        /// A TempTable1N like ListaControlloNegativo and EsitoNegativo; it starts null until
        /// assigned.
        /// </summary>
        private TempTable1N mSimulazione;
        [DataMember()]
        public TempTable1N Simulazione
        {
            get { return this.mSimulazione; }
            set
            {
                if (this.mSimulazione != value)
                {
                    RaiseNotifyPropertyChanging("Simulazione");
                    this.mSimulazione = value;
                    RaiseNotifyPropertyChanged("Simulazione");
                }
            }
        }

        #endregion




        #region EsitoPositivo
        /// <summary>
        /// EsitoPositivo is a TempTable and EsitoNegativo a TempTable1N, mirroring the type split
        /// of the two ListaControllo properties.
        /// </summary>
        private TempTable mEsitoPositivo;
        [DataMember()]
        public TempTable EsitoPositivo
        {
            get { return this.mEsitoPositivo; }
            set
            {
                if (this.mEsitoPositivo != value)
                {
                    RaiseNotifyPropertyChanging("EsitoPositivo");
                    this.mEsitoPositivo = value;
                    RaiseNotifyPropertyChanged("EsitoPositivo");
                }
            }
        }
        #endregion

        #region EsitoNegativo
        /// <summary>
        /// Null until assigned; replacing it with another TempTable1N raises both notifications
        /// whenever != reports a difference.
        /// </summary>
        private TempTable1N mEsitoNegativo;
        [DataMember()]
        public TempTable1N EsitoNegativo
        {
            get { return this.mEsitoNegativo; }
            set
            {
                if (this.mEsitoNegativo != value)
                {
                    RaiseNotifyPropertyChanging("EsitoNegativo");
                    this.mEsitoNegativo = value;
                    RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }
        #endregion

        #endregion

        #region Proprietà non memorizzate
        #endregion


        #region Computed property

        /// <summary>
        /// Indica se vengono applicate le regole di gestione delle attività
        /// </summary>
        [DataMember()]
        public bool GestioneFiltriAttivita { get; set; }

        /// <summary>
        /// Indica che ci sono delle cose da ricalcolare nei dati
        /// </summary>
        [DataMember()]
        public bool DaRicalcolare { get; set; }
        #endregion
        #endregion

        /// <summary>
        /// Indica la descrizione dell'etichetta da utilizzare
        /// <para>Viene utilizzata lato View per far venire disabilitate le attività che rispettano certe caratteristiche</para>
        /// </summary>
        [DataMember()]
        public string DescrizioneEtichetta { get; set; }

        /// <summary>
        /// Forwards the message list to the base validation unchanged; this override adds no
        /// messages of its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // The base call is the only step, so whatever the base adds is everything the list
            // receives from this method.
            base.OnIsValid(messageList);
        }

        /// <summary>
        /// Builds a new list on each call, holding six names in a fixed order with Filtri first and
        /// Esito last; a caller that edits the returned list does not change what the next call
        /// returns.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new List<string>() {"Filtri", 
                                    "Impostazioni", 
                                    "Selezione",
                                    "Simulazione",
                                    "ListaControllo",
                                    "Esito"};
                                        
        }
    }
}
