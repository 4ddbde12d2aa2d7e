/*
 * Extends the CRM filter entity with the settings and result tables of a wizard that works on
 * activities. Each value sits in a private field behind a property whose setter raises
 * PropertyChanging and PropertyChanged only when the value really changes; AttivitaPerAltri and
 * DaRicalcolare are the two auto-properties outside that pattern. The scalar settings, such as the
 * date range, label, schedule, subject and activity state, sit beside a second group of Nuovo
 * values and beside table members for the selected records, the simulation, the check list and the
 * outcome. Validation defers to the parent, and the wizard state names are written out again in
 * full.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Collections.Generic;
using Pellarex.Common;
using System.Runtime.Serialization;
using System;

namespace Pellarex.CRM
{
    /// <summary>
    /// Questa è la classe generata automaticamente (non modificare manualmente!)
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class GestioneAttivitaEntity : FiltriCRMEntity
    {
        #region FIELDS

        /// <summary>
        /// Inherits every filter and the IInvioMailEntity mapping from FiltriCRMEntity and adds the
        /// activity settings and the step tables. Until assigned, the DateTime fields hold
        /// DateTime.MinValue and the TempTable and TempTable1N fields are null.
        /// </summary>
        private bool mWarningBloccanti;
        /// <summary>
        /// Start of the activity range that the Impostazioni step shows through DataInizio. Nothing
        /// in this class ties it to mDataFine or to mSpostaDataAttivita, which is a third,
        /// independent date.
        /// </summary>
        private DateTime mDataInizio;
        private DateTime mDataFine;
        private Int32 mLabelID;
        /// <summary>
        /// mScheduleID and mLabelID are plain Int32 ids that read 0 until set. Their setters take
        /// any value, negative ones included, with no range check.
        /// </summary>
        private Int32 mScheduleID;
        private String mOperatore;
        private String mEtichetta;
        /// <summary>
        /// Strings such as mGruppoCRM, mSubject and mLocation take any length or content. Nothing
        /// here trims or normalises them, so " x" and "x" are different values and switching
        /// between them raises both events.
        /// </summary>
        private String mGruppoCRM;
        private String mSubject;
        private String mLocation;
        private TipoAttivita mTipoAttivitaCalendario;
        /// <summary>
        /// mIdStatoAttivita and mIdOpportunita are ids that read 0 until set. This class does not
        /// check either one against anything, so any check that they exist has to happen outside
        /// the entity.
        /// </summary>
        private Int32 mIdStatoAttivita;
        private Int32 mIdOpportunita;
        /// <summary>
        /// The TipoOperazione property built on this field has no DataParameter attribute, unlike
        /// most settings here. It is still a data member and is serialized with the rest.
        /// </summary>
        private TipoOperazione mTipoOperazione;
        private Int32 mIdNuovoStatoAttivita;
        private String mDescrizioneNuovoStatoAttivita;
        private String mNuovoOperatore;
        private String mNuovaEtichetta;
        private Int32 mNuovaLabelID;
        private Int32 mNuovoScheduleID;
        /// <summary>
        /// mTipoVisualizzazione and mModificaPeriodoAttivita hold their types' default value until
        /// set. Assigning that same default to a new entity therefore raises no events.
        /// </summary>
        private TipoVisualizzazione mTipoVisualizzazione;
        private ReminderAttivita mModificaPeriodoAttivita;
        private DateTime mSpostaDataAttivita;
        /// <summary>
        /// The tables come in pairs that mix the two table types. AnagraficheAttivita is a
        /// TempTable1N and AnagraficheAttivitaSlave a TempTable. In the ListaControllo and Esito
        /// pairs the positive side is a TempTable and the negative side a TempTable1N.
        /// </summary>
        private TempTable1N mAnagraficheAttivita;
        private TempTable mAnagraficheAttivitaSlave;
        /// <summary>
        /// A table name held as a plain string next to the tables. No member here fills it from
        /// them or checks it against them.
        /// </summary>
        private String mNomeTabellaAttivita;
        private TempTable mListaControlloPositivo;
        private TempTable1N mListaControlloNegativo;
        /// <summary>
        /// mSimulazione is the only step table that has no positive and negative split. It stays
        /// null until a caller assigns one.
        /// </summary>
        private TempTable mSimulazione;
        private TempTable mEsitoPositivo;
         private TempTable1N mEsitoNegativo;

        #endregion
        
        #region PROPERTIES

        /// <summary>
        /// [DataMember] on a property makes DataContractSerializer read it through the getter and
        /// write it through the setter. Deserializing an entity therefore runs these setters, and
        /// the events fire for each member whose incoming value differs from the field's default.
        /// </summary>
        [DataMember]
        public bool WarningBloccanti
        {
            get { return mWarningBloccanti; }
            set
            {
                // Example: on a new entity the field is false, so setting false returns at once
                // and raises nothing. The first assignment of true raises PropertyChanging, stores
                // the value, then raises PropertyChanged.
                if (mWarningBloccanti != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.WarningBloccanti));
                    this.mWarningBloccanti = value;
                    RaiseNotifyPropertyChanged(nameof(this.WarningBloccanti));
                }
            }
        }

        /// <summary>
        /// Group names only Impostazioni here, while several inherited filters list "Filtri,
        /// Impostazioni". The members of this class are tagged for that single wizard step.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        public DateTime DataInizio
        {
            get { return mDataInizio; }
            set
            {
                // DateTime != compares ticks only and ignores Kind. Setting the same instant with
                // a different Kind, for example Local instead of Unspecified, therefore counts as
                // no change: the old Kind stays stored and nothing is raised.
                if (mDataInizio != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.DataInizio));
                    this.mDataInizio = value;
                    RaiseNotifyPropertyChanged(nameof(this.DataInizio));
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        public DateTime DataFine
        {
            get { return mDataFine; }
            set
            {
                // This setter accepts any value and does not compare it with DataInizio. OnIsValid
                // below adds no such check either.
                if (mDataFine != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.DataFine));
                    this.mDataFine = value;
                    RaiseNotifyPropertyChanged(nameof(this.DataFine));
                }
            }
        }

        /// <summary>
        /// Example: when LabelID holds 5, assigning 5 returns without raising anything. Assigning 6
        /// raises PropertyChanging while the getter still returns 5, then PropertyChanged once it
        /// returns 6.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        public Int32 LabelID
        {
            get { return mLabelID; }
            set
            {
                if (mLabelID != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.LabelID));
                    this.mLabelID = value;
                    RaiseNotifyPropertyChanged(nameof(this.LabelID));
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        public Int32 ScheduleID
        {
            get { return mScheduleID; }
            set
            {
                if (mScheduleID != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.ScheduleID));
                    this.mScheduleID = value;
                    RaiseNotifyPropertyChanged(nameof(this.ScheduleID));
                }
            }
        }

        /// <summary>
        /// Operatore and Etichetta have no DataParameter attribute, unlike the Impostazioni members
        /// around them, although both are serialized.
        /// </summary>
        [DataMember]
        public String Operatore
        {
            get { return mOperatore; }
            set
            {
                if (mOperatore != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.Operatore));
                    this.mOperatore = value;
                    RaiseNotifyPropertyChanged(nameof(this.Operatore));
                }
            }
        }

        [DataMember]
        public String Etichetta
        {
            get { return mEtichetta; }
            set
            {
                if (mEtichetta != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.Etichetta));
                    this.mEtichetta = value;
                    RaiseNotifyPropertyChanged(nameof(this.Etichetta));
                }
            }
        }

        /// <summary>
        /// GruppoCRM is compared by string value, so assigning an equal string built elsewhere
        /// leaves the stored instance in place and raises nothing.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        public String GruppoCRM
        {
            get { return mGruppoCRM; }
            set
            {
                if (mGruppoCRM != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.GruppoCRM));
                    this.mGruppoCRM = value;
                    RaiseNotifyPropertyChanged(nameof(this.GruppoCRM));
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        public String Subject
        {
            get { return mSubject; }
            set
            {
                if (mSubject != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.Subject));
                    this.mSubject = value;
                    RaiseNotifyPropertyChanged(nameof(this.Subject));
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        public String Location
        {
            get { return mLocation; }
            set
            {
                if (mLocation != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.Location));
                    this.mLocation = value;
                    RaiseNotifyPropertyChanged(nameof(this.Location));
                }
            }
        }

        /// <summary>
        /// The != check compares the stored and incoming values, so a caller that writes the same
        /// TipoAttivita again, as a form rebinding would, raises no events.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        public TipoAttivita TipoAttivitaCalendario
        {
            get { return mTipoAttivitaCalendario; }
            set
            {
                if (mTipoAttivitaCalendario != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.TipoAttivitaCalendario));
                    this.mTipoAttivitaCalendario = value;
                    RaiseNotifyPropertyChanged(nameof(this.TipoAttivitaCalendario));
                }
            }
        }


        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        public Int32 IdStatoAttivita
        {
            get { return mIdStatoAttivita; }
            set
            {
                if (mIdStatoAttivita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.IdStatoAttivita));
                    this.mIdStatoAttivita = value;
                    RaiseNotifyPropertyChanged(nameof(this.IdStatoAttivita));
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        public Int32 IdOpportunita
        {
            get { return mIdOpportunita; }
            set
            {
                if (mIdOpportunita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.IdOpportunita));
                    this.mIdOpportunita = value;
                    RaiseNotifyPropertyChanged(nameof(this.IdOpportunita));
                }
            }
        }

        [DataMember]
        public TipoOperazione TipoOperazione
        {
            get { return mTipoOperazione; }
            set
            {
                if (mTipoOperazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.TipoOperazione));
                    this.mTipoOperazione = value;
                    RaiseNotifyPropertyChanged(nameof(this.TipoOperazione));
                }
            }
        }

        /// <summary>
        /// Kept apart from IdStatoAttivita, and setting one never writes the other.
        /// DescrizioneNuovoStatoAttivita is a separate field too and is not filled in from this id
        /// here.
        /// </summary>
        [DataMember]
        public Int32 IdNuovoStatoAttivita
        {
            get { return mIdNuovoStatoAttivita; }
            set
            {
                if (mIdNuovoStatoAttivita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.IdNuovoStatoAttivita));
                    this.mIdNuovoStatoAttivita = value;
                    RaiseNotifyPropertyChanged(nameof(this.IdNuovoStatoAttivita));
                }
            }
        }

        [DataMember]
        public String DescrizioneNuovoStatoAttivita
        {
            get { return mDescrizioneNuovoStatoAttivita; }
            set
            {
                if (mDescrizioneNuovoStatoAttivita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.DescrizioneNuovoStatoAttivita));
                    this.mDescrizioneNuovoStatoAttivita = value;
                    RaiseNotifyPropertyChanged(nameof(this.DescrizioneNuovoStatoAttivita));
                }
            }
        }

        /// <summary>
        /// NuovoOperatore, NuovaEtichetta, NuovaLabelID and NuovoScheduleID are stored separately
        /// from Operatore, Etichetta, LabelID and ScheduleID. Setting one of a pair never changes
        /// the other.
        /// </summary>
        [DataMember]
        public String NuovoOperatore
        {
            get { return mNuovoOperatore; }
            set
            {
                if (mNuovoOperatore != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.NuovoOperatore));
                    this.mNuovoOperatore = value;
                    RaiseNotifyPropertyChanged(nameof(this.NuovoOperatore));
                }
            }
        }

        [DataMember]
        public String NuovaEtichetta
        {
            get { return mNuovaEtichetta; }
            set
            {
                if (mNuovaEtichetta != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.NuovaEtichetta));
                    this.mNuovaEtichetta = value;
                    RaiseNotifyPropertyChanged(nameof(this.NuovaEtichetta));
                }
            }
        }


        [DataMember]
        public Int32 NuovaLabelID
        {
            get { return mNuovaLabelID; }
            set
            {
                if (mNuovaLabelID != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.NuovaLabelID));
                    this.mNuovaLabelID = value;
                    RaiseNotifyPropertyChanged(nameof(this.NuovaLabelID));
                }
            }
        }

        [DataMember]
        public Int32 NuovoScheduleID
        {
            get { return mNuovoScheduleID; }
            set
            {
                if (mNuovoScheduleID != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.NuovoScheduleID));
                    this.mNuovoScheduleID = value;
                    RaiseNotifyPropertyChanged(nameof(this.NuovoScheduleID));
                }
            }
        }

        /// <summary>
        /// TipoVisualizzazione is tagged for the Impostazioni step like the date and label
        /// settings, while ModificaPeriodoAttivita just below has no DataParameter.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        public TipoVisualizzazione TipoVisualizzazione
        {
            get { return mTipoVisualizzazione; }
            set
            {
                if (mTipoVisualizzazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.TipoVisualizzazione));
                    this.mTipoVisualizzazione = value;
                    RaiseNotifyPropertyChanged(nameof(this.TipoVisualizzazione));
                }
            }
        }

        [DataMember]
        public ReminderAttivita ModificaPeriodoAttivita
        {
            get { return mModificaPeriodoAttivita; }
            set
            {
                if (mModificaPeriodoAttivita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.ModificaPeriodoAttivita));
                    this.mModificaPeriodoAttivita = value;
                    RaiseNotifyPropertyChanged(nameof(this.ModificaPeriodoAttivita));
                }
            }
        }

        /// <summary>
        /// Compared by ticks like DataInizio, so sending the same instant again raises nothing. The
        /// value is stored as given, with no rounding and no check against DataInizio or DataFine.
        /// </summary>
        [DataMember]
        public DateTime SpostaDataAttivita
        {
            get { return mSpostaDataAttivita; }
            set
            {
                if (mSpostaDataAttivita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.SpostaDataAttivita));
                    this.mSpostaDataAttivita = value;
                    RaiseNotifyPropertyChanged(nameof(this.SpostaDataAttivita));
                }
            }
        }

        [DataMember]
        public TempTable1N AnagraficheAttivita
        {
            get { return mAnagraficheAttivita; }
            set
            {
                // Reassigning the same table instance raises nothing. Changes to rows inside the
                // table go through no setter, so they raise nothing here either.
                if (mAnagraficheAttivita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.AnagraficheAttivita));
                    this.mAnagraficheAttivita = value;
                    RaiseNotifyPropertyChanged(nameof(this.AnagraficheAttivita));
                }
            }
        }

        /// <summary>
        /// Stored and notified separately from AnagraficheAttivita. Replacing either table leaves
        /// the other as it was, and assigning null to either is accepted.
        /// </summary>
        [DataMember]
        public TempTable AnagraficheAttivitaSlave
        {
            get { return mAnagraficheAttivitaSlave; }
            set
            {
                if (mAnagraficheAttivitaSlave != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.AnagraficheAttivitaSlave));
                    this.mAnagraficheAttivitaSlave = value;
                    RaiseNotifyPropertyChanged(nameof(this.AnagraficheAttivitaSlave));
                }
            }
        }

        /// <summary>
        /// The setter compares the name by string value only. Changing the name here does not
        /// replace or clear any of the table members.
        /// </summary>
        [DataMember]
        public String NomeTabellaAttivita
        {
            get { return mNomeTabellaAttivita; }
            set
            {
                if (mNomeTabellaAttivita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.NomeTabellaAttivita));
                    this.mNomeTabellaAttivita = value;
                    RaiseNotifyPropertyChanged(nameof(this.NomeTabellaAttivita));
                }
            }
        }

        /// <summary>
        /// Each table in the ListaControllo and Esito pairs is set on its own. A setter never
        /// clears or fills the opposite table, so code that rebuilds one side and leaves the other
        /// keeps the old rows there.
        /// </summary>
        [DataMember]
        public TempTable ListaControlloPositivo
        {
            get { return mListaControlloPositivo; }
            set
            {
                if (mListaControlloPositivo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.ListaControlloPositivo));
                    this.mListaControlloPositivo = value;
                    RaiseNotifyPropertyChanged(nameof(this.ListaControlloPositivo));
                }
            }
        }

        [DataMember]
        public TempTable1N ListaControlloNegativo
        {
            get { return mListaControlloNegativo; }
            set
            {
                if (mListaControlloNegativo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.ListaControlloNegativo));
                    this.mListaControlloNegativo = value;
                    RaiseNotifyPropertyChanged(nameof(this.ListaControlloNegativo));
                }
            }
        }

        /// <summary>
        /// Simulazione follows the same pattern as the other tables. Assigning null over a table
        /// raises both events, and reading it afterwards returns null.
        /// </summary>
        [DataMember]
        public TempTable Simulazione
        {
            get { return mSimulazione; }
            set
            {
                if (mSimulazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.Simulazione));
                    this.mSimulazione = value;
                    RaiseNotifyPropertyChanged(nameof(this.Simulazione));
                }
            }
        }

        [DataMember]
        public TempTable EsitoPositivo
        {
            get { return mEsitoPositivo; }
            set
            {
                if (mEsitoPositivo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.EsitoPositivo));
                    this.mEsitoPositivo = value;
                    RaiseNotifyPropertyChanged(nameof(this.EsitoPositivo));
                }
            }
        }

        /// <summary>
        /// EsitoNegativo is the last of the step tables and, like ListaControlloNegativo, a
        /// TempTable1N. A setter that replaces it leaves EsitoPositivo untouched.
        /// </summary>
        [DataMember]
        public TempTable1N EsitoNegativo
        {
            get { return mEsitoNegativo; }
            set
            {
                if (mEsitoNegativo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.EsitoNegativo));
                    this.mEsitoNegativo = value;
                    RaiseNotifyPropertyChanged(nameof(this.EsitoNegativo));
                }
            }
        }

        /// <summary>
        /// Definisce se l'attività è per altri operatori rispetto a quello loggato e che ha il diritto di modificare le attività altrui
        /// </summary>
        [DataMember]
        public bool AttivitaPerAltri { get; set; }

        /// <summary>
        /// These are auto-properties, unlike the rest of the class. Setting AttivitaPerAltri or
        /// DaRicalcolare raises no PropertyChanging or PropertyChanged.
        /// </summary>
        [DataMember]
        public bool DaRicalcolare { get; set; }

        #endregion
        
        #region OnMethods

        /// <summary>
        /// Adds no checks of its own, so all validation comes from the base. Removing this call
        /// would drop the inherited checks.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }

        #endregion

        /// <summary>
        /// Lists the same six states as FiltriCRMEntity. The list replaces the base one rather than
        /// extending it, so a state added to the parent list will not appear here unless it is
        /// added here as well.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            // Impostazioni in this list is the same string used as the DataParameter Group on the
            // members above. Renaming the state here means changing those attributes as well, or
            // the two will no longer match.
            return new List<String>
            {
                "Filtri"
                , "Impostazioni"
                , "Selezione"
                , "Simulazione"
                , "ListaControllo"
                , "Esito"
            };
        }
    }
}
