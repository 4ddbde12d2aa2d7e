/*
 * Persistent per-document record of an intervention's billing details. It holds the intervention
 * class and general supply condition, a call-out charge flag, the travel expense type and unit
 * cost, and three timed segments: the outbound trip, the return trip and the intervention itself.
 * Each segment has start and end dates, integer start and end hours and integer billable hours,
 * and the two trips also carry billable kilometres. Every column-mapped property uses one setter
 * pattern: an incoming value equal to the stored one is ignored; otherwise a changing notification
 * is raised, the backing field is written, and a changed notification follows, so handlers see the
 * state before and after the write. The setters store values as given, with no range or ordering
 * checks between dates, hours or amounts.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Serialized under the shared data-model namespace constant. Only the first two members get
    /// short PropertyDataMember names (C1, C2); every other DataMember here serializes under its
    /// own property name, so renaming one of those properties changes its serialized name.
    /// </summary>
    [DataContract(Namespace = EntityHelper.MODELLO_DATI_VELROVIK)]    
    public class CodaInterventi : AbstractUpdatableEntity
    {
        /// <summary>
        /// Backing field of the document key; it stays 0 until assigned, as int fields default to
        /// zero.
        /// </summary>
        int mIdDocumento;
        /// <summary>
        /// NoTemplate excludes it from templates. The column is the literal IdDoc rather than a
        /// PropertyName constant, which is the same literal RigaInterventiTicket uses for its own
        /// document key.
        /// </summary>
        [NoTemplate]
        [DataMember(Name = PropertyDataMember.C1)]
        [Column(Name="IdDoc")]
        public int IdDocumento
        {
            get { return this.mIdDocumento; }
            set
            {                
                // Because of the equality guard, assigning the current value raises neither
                // notification, so reassigning a freshly loaded value is silent.
                if (this.mIdDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.IDDOCUMENTO);
                    this.mIdDocumento = value;
                    this.RaiseNotifyPropertyChanged(PropertyName.IDDOCUMENTO);
                }
            }
        }

        /// <summary>
        /// Stays null until set. The setter compares strings by value, so assigning an equal string
        /// from another instance does nothing.
        /// </summary>
        string mClasseIntervento;
        /// <summary>
        /// Serialized as C2 and marked Required, the same marking that CondizioneGeneraleFornitura
        /// carries.
        /// </summary>
        [DataMember(Name = PropertyDataMember.C2)]        
        [Column(Name=PropertyName.CODCLASSE)]
        [Required]
        public string ClasseIntervento
        {
            get { return this.mClasseIntervento; }
            set
            {
                if (this.mClasseIntervento != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.CLASSEINTERVENTO);
                    this.mClasseIntervento= value;
                    this.RaiseNotifyPropertyChanged(PropertyName.CLASSEINTERVENTO);
                }
            }
        }

        /// <summary>
        /// The field name follows the column constant PropertyName.CODFORNITURA rather than the
        /// property name.
        /// </summary>
        string mCodFornitura;
        [DataMember]
        [Required]
        [Column(Name = PropertyName.CODFORNITURA)]
        public string CondizioneGeneraleFornitura
        {
            get { return this.mCodFornitura; }
            set
            {
                if (this.mCodFornitura != value)
                {
                    // The notifications use the literal "CondizioneGeneraleFornitura" instead of a
                    // PropertyName constant, so renaming the property leaves these strings
                    // unchanged.
                    this.RaiseNotifyPropertyChanging("CondizioneGeneraleFornitura");
                    this.mCodFornitura= value;
                    this.RaiseNotifyPropertyChanged("CondizioneGeneraleFornitura");
                }
            }
        }

        /// <summary>
        /// Call-out charge flag; false until set.
        /// </summary>
        bool mDirittoChiamata;
        [DataMember]        
        [Column(Name=PropertyName.DIRITTOCHIAMATA)]        
        public bool DirittoChiamata
        {
            get { return this.mDirittoChiamata; }
            set
            {
                if (this.mDirittoChiamata != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.DIRITTOCHIAMATA);
                    this.mDirittoChiamata = value;
                    this.RaiseNotifyPropertyChanged(PropertyName.DIRITTOCHIAMATA);
                }
            }
        }

        /// <summary>
        /// Until assigned, this holds whatever enum member has the value zero.
        /// </summary>
        TipoSpeseViaggio mTipoSpeseViaggio;
        [DataMember]
        [Column(Name=PropertyName.TIPOSPESEVIAGGIO)]        
        public TipoSpeseViaggio TipoSpeseViaggio
        {
            get { return this.mTipoSpeseViaggio; }
            set
            {
             
                if (this.mTipoSpeseViaggio != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.TIPOSPESEVIAGGIO);
                    this.mTipoSpeseViaggio = value;
                    this.RaiseNotifyPropertyChanged(PropertyName.TIPOSPESEVIAGGIO);
                }
            }
        }

        /// <summary>
        /// DateTime fields default to DateTime.MinValue, so an unset date cannot be told apart from
        /// a stored minimum date.
        /// </summary>
        DateTime mDataInizioAndata;
        [DataMember]
        [Column(Name=PropertyName.DATAINIZIOANDATA)]        
        public DateTime DataInizioAndata
        {
            get { return this.mDataInizioAndata; }
            set
            {
             
                // DateTime inequality compares ticks only. Replacing a value with one for the same
                // instant but a different Kind raises no notification and keeps the old Kind.
                if (this.mDataInizioAndata != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.DATAINIZIOANDATA);
                    this.mDataInizioAndata = value;
                    this.RaiseNotifyPropertyChanged(PropertyName.DATAINIZIOANDATA);
                }
            }
        }

        DateTime mDataFineAndata;
        [DataMember]
        [Column(Name=PropertyName.DATAFINEANDATA)]        
        public DateTime DataFineAndata
        {
            get { return this.mDataFineAndata; }
            set
            {
             
                if (this.mDataFineAndata != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.DATAFINEANDATA);
                    this.mDataFineAndata= value;
                    this.RaiseNotifyPropertyChanged(PropertyName.DATAFINEANDATA);
                }
            }
        }

        /// <summary>
        /// Billable outbound hours as a whole number; fractions cannot be held here, unlike
        /// RigaInterventiTicket.OreTicket, which is decimal.
        /// </summary>
        int mOreAndataDaFatturare;
        [DataMember]
        [Column(Name=PropertyName.OREANDATADAFATTURARE)]     
        public int OreAndataDaFatturare
        {
            get { return this.mOreAndataDaFatturare; }
            set
            {
             
                if (this.mOreAndataDaFatturare != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.OREANDATADAFATTURARE);
                    this.mOreAndataDaFatturare = value;
                    this.RaiseNotifyPropertyChanged(PropertyName.OREANDATADAFATTURARE);
                }
            }
        }
        /// <summary>
        /// Billable outbound kilometres. No bound is enforced, so zero or a negative number is
        /// stored as given.
        /// </summary>
        int mKMAndataDaFatturare;
        [DataMember]
        [Column(Name=PropertyName.KMANDATADAFATTURARE)]        
        public int KMAndataDaFatturare
        {
            get { return this.mKMAndataDaFatturare; }
            set
            {
             
                if (this.mKMAndataDaFatturare != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.KMANDATADAFATTURARE);
                    this.mKMAndataDaFatturare = value;
                    this.RaiseNotifyPropertyChanged(PropertyName.KMANDATADAFATTURARE);
                }
            }
        }

        /// <summary>
        /// The return leg mirrors the outbound properties one for one: two dates, billable hours,
        /// billable kilometres, and later two integer hours.
        /// </summary>
        DateTime mDataInizioRitorno;
        [DataMember]
        [Column(Name=PropertyName.DATAINIZIORITORNO)]        
        public DateTime DataInizioRitorno
        {
            get { return this.mDataInizioRitorno; }
            set
            {
             
                if (this.mDataInizioRitorno != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.DATAINIZIORITORNO);
                    this.mDataInizioRitorno = value;
                    this.RaiseNotifyPropertyChanged(PropertyName.DATAINIZIORITORNO);
                }
            }
        }

        DateTime mDataFineRitorno;
        [DataMember]
        [Column(Name=PropertyName.DATAFINERITORNO)]        
        public DateTime DataFineRitorno
        {
            get { return this.mDataFineRitorno; }
            set
            {
             
                if (this.mDataFineRitorno != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.DATAFINERITORNO);
                    this.mDataFineRitorno = value;
                    this.RaiseNotifyPropertyChanged(PropertyName.DATAFINERITORNO);
                }
            }
        }

        /// <summary>
        /// Both the column and the notifications use the mixed-case constant
        /// PropertyName.OreRitornoDaFatturare.
        /// </summary>
        int mOreRitornoDaFatturare;
        [DataMember]
        [Column(Name=PropertyName.OreRitornoDaFatturare)]           
        public int OreRitornoDaFatturare
        {
            get { return this.mOreRitornoDaFatturare; }
            set
            {
             
                if (this.mOreRitornoDaFatturare != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.OreRitornoDaFatturare);
                    this.mOreRitornoDaFatturare = value;
                    this.RaiseNotifyPropertyChanged(PropertyName.OreRitornoDaFatturare);
                }
            }
        }

        /// <summary>
        /// Billable return kilometres; same rules as KMAndataDaFatturare.
        /// </summary>
        int mKMRitornoDaFatturare;
        [DataMember]
        [Column(Name=PropertyName.KMRitornoDaFatturare)]            
        public int KMRitornoDaFatturare
        {
            get { return this.mKMRitornoDaFatturare; }
            set
            {
             
                if (this.mKMRitornoDaFatturare != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.KMRitornoDaFatturare);
                    this.mKMRitornoDaFatturare = value;
                    this.RaiseNotifyPropertyChanged(PropertyName.KMRitornoDaFatturare);
                }
            }
        }

        /// <summary>
        /// This is a bool flag, despite sharing its prefix with the duration dates and hours, and
        /// it follows the same guarded setter.
        /// </summary>
        bool mDurataIntervento;
        [DataMember]
        [Column(Name=PropertyName.DURATAINTERVENTO)]        
        public bool DurataIntervento
        {
            get { return this.mDurataIntervento; }
            set
            {
             
                if (this.mDurataIntervento != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.DURATAINTERVENTO);
                    this.mDurataIntervento= value;
                    this.RaiseNotifyPropertyChanged(PropertyName.DURATAINTERVENTO);
                }
            }
        }

        /// <summary>
        /// Start of the intervention window, paired with DataFineDurataIntervento. Nothing here
        /// requires the end to follow the start.
        /// </summary>
        DateTime mDataInizioDurataIntervento;
        [DataMember]
        [Column(Name=PropertyName.DATAINIZIODURATAINTERVENTO)]        
        public DateTime DataInizioDurataIntervento
        {
            get { return this.mDataInizioDurataIntervento; }
            set
            {
             
                if (this.mDataInizioDurataIntervento != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.DATAINIZIODURATAINTERVENTO);
                    this.mDataInizioDurataIntervento= value;
                    this.RaiseNotifyPropertyChanged(PropertyName.DATAINIZIODURATAINTERVENTO);
                }
            }
        }

        DateTime mDataFineDurataIntervento;
        [DataMember]
        [Column(Name=PropertyName.DATAFINEDURATAINTERVENTO)]        
        public DateTime DataFineDurataIntervento
        {
            get { return this.mDataFineDurataIntervento; }
            set
            {
             
                if (this.mDataFineDurataIntervento != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.DATAFINEDURATAINTERVENTO);
                    this.mDataFineDurataIntervento= value;
                    this.RaiseNotifyPropertyChanged(PropertyName.DATAFINEDURATAINTERVENTO);
                }
            }
        }

        /// <summary>
        /// Billable intervention hours, kept separate from the two trip hour counts. Whole numbers
        /// only.
        /// </summary>
        int mOreDurataInterventoDaFatturare;
        [DataMember]
        [Column(Name=PropertyName.OREDURATAINTERVENTODAFATTURARE)]     
        public int OreDurataInterventoDaFatturare
        {
            get { return this.mOreDurataInterventoDaFatturare; }
            set
            {
             
                if (this.mOreDurataInterventoDaFatturare != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.OREDURATAINTERVENTODAFATTURARE);
                    this.mOreDurataInterventoDaFatturare = value;
                    this.RaiseNotifyPropertyChanged(PropertyName.OREDURATAINTERVENTODAFATTURARE);
                }
            }
        }

        /// <summary>
        /// This is the only member without a backing field, a Column mapping or notifications, so
        /// setting it raises no change events.
        /// </summary>
        [DataMember]
        public decimal CostoUnitarioSpeseViaggio { get; set; }

        /// <summary>
        /// The six Ora properties are stored separately from the matching DataInizio and DataFine
        /// values. Any int is accepted, because there is no range check.
        /// </summary>
        int mOraInizioAndata;
        [DataMember]
        [Column(Name = PropertyName.ORA_INIZIO_ANDATA)]
        public int OraInizioAndata
        {
            get { return this.mOraInizioAndata; }
            set
            {

                if (this.mOraInizioAndata != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.ORA_INIZIO_ANDATA);
                    this.mOraInizioAndata = value;
                    this.RaiseNotifyPropertyChanged(PropertyName.ORA_INIZIO_ANDATA);
                }
            }
        }

        /// <summary>
        /// End hour of the outbound trip; nothing relates it to OraInizioAndata.
        /// </summary>
        int mOraFineAndata;
        [DataMember]
        [Column(Name = PropertyName.ORA_FINE_ANDATA)]
        public int OraFineAndata
        {
            get { return this.mOraFineAndata; }
            set
            {

                if (this.mOraFineAndata != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.ORA_FINE_ANDATA);
                    this.mOraFineAndata = value;
                    this.RaiseNotifyPropertyChanged(PropertyName.ORA_FINE_ANDATA);
                }
            }
        }

        /// <summary>
        /// Start hour of the return trip; same guarded pattern.
        /// </summary>
        int mOraInizioRitorno;
        [DataMember]
        [Column(Name = PropertyName.ORA_INIZIO_RITORNO)]
        public int OraInizioRitorno
        {
            get { return this.mOraInizioRitorno; }
            set
            {

                if (this.mOraInizioRitorno != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.ORA_INIZIO_RITORNO);
                    this.mOraInizioRitorno = value;
                    this.RaiseNotifyPropertyChanged(PropertyName.ORA_INIZIO_RITORNO);
                }
            }
        }

        /// <summary>
        /// End hour of the return trip.
        /// </summary>
        int mOraFineRitorno;
        [DataMember]
        [Column(Name = PropertyName.ORA_FINE_RITORNO)]
        public int OraFineRitorno
        {
            get { return this.mOraFineRitorno; }
            set
            {

                if (this.mOraFineRitorno != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.ORA_FINE_RITORNO);
                    this.mOraFineRitorno = value;
                    this.RaiseNotifyPropertyChanged(PropertyName.ORA_FINE_RITORNO);
                }
            }
        }

        /// <summary>
        /// Start hour of the intervention window, stored alongside DataInizioDurataIntervento.
        /// </summary>
        int mOraInizioDurataIntervento;
        [DataMember]
        [Column(Name = PropertyName.ORA_INIZIO_DURATA_INTERVENTO)]
        public int OraInizioDurataIntervento
        {
            get { return this.mOraInizioDurataIntervento; }
            set
            {

                if (this.mOraInizioDurataIntervento != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.ORA_INIZIO_DURATA_INTERVENTO);
                    this.mOraInizioDurataIntervento = value;
                    this.RaiseNotifyPropertyChanged(PropertyName.ORA_INIZIO_DURATA_INTERVENTO);
                }
            }
        }

        /// <summary>
        /// End hour of the intervention window; like the other Ora values it is unchecked.
        /// </summary>
        int mOraFineDurataIntervento;
        [DataMember]
        [Column(Name = PropertyName.ORA_FINE_DURATA_INTERVENTO)]
        public int OraFineDurataIntervento
        {
            get { return this.mOraFineDurataIntervento; }
            set
            {

                if (this.mOraFineDurataIntervento != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.ORA_FINE_DURATA_INTERVENTO);
                    this.mOraFineDurataIntervento = value;
                    this.RaiseNotifyPropertyChanged(PropertyName.ORA_FINE_DURATA_INTERVENTO);
                }
            }
        }
    }
}
