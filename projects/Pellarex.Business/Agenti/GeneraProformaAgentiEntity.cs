/*
 * Holds the state of a multi-step wizard that filters agents, collects accounting settings and
 * carries the temporary tables and per-agent fee data used to build agent proformas. Filter and
 * settings values are properties that raise change notifications only when the value actually
 * changes. Most of them carry a DataParameter group that matches a state returned by
 * GetEntityStates. SetDataCompetenza and ResetPeriodo derive the competence date range from Anno,
 * Periodo and Periodicita. For a selected row, GetDatiParcelle copies its amounts into a
 * DatiParcelle, and GetParametriParcella adds that to the matching ParametriModale entry together
 * with the names of two of the temp tables.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.Agenti
{
    /// <summary>
    /// DataContract puts the class under DataContractSerializer, so only members marked DataMember
    /// travel with it. KnownType lets TipoRigaParcella values be read back where a member's
    /// declared type does not name that enum.
    /// </summary>
    [DataContract()]
    [System.Runtime.Serialization.KnownType(typeof(Pellarex.Enum.TipoRigaParcella))]
    public class GeneraProformaAgentiEntity : AbstractWizardEntity
    {
        /// <summary>
        /// Backing fields for the filter step. In this class each one is written only inside its
        /// own property setter, so every change goes through the Changing/Changed notification
        /// pair.
        /// </summary>
        private int mIdAgente;
        private string mCategoriaAgente;
        private int mAnno;
        /// <summary>
        /// Holds either a month number or a quarter member; SetDataCompetenza tells the two apart
        /// by numeric range.
        /// </summary>
        private TipoDecodificaPeriodo mPeriodo;
        private TipoPeriodicitaBlackList mPeriodicita;
        private DateTime mDataCompetenzaDal;
        private DateTime mDataCompetenzaAl;
        private DateTime mDataDistinta;

        /// <summary>
        /// Stored and serialized only; no method in this class reads it.
        /// </summary>
        private bool mEscludiAgenti;

        /// <summary>
        /// Backing fields for the settings step, written only through their setters like the filter
        /// fields.
        /// </summary>
        private DateTime mDataRegistrazione;
        private DateTime mDataCompetenza;
        private string mProprietaPrimaNota;
        private TipoPrimaNota mTipologiaPrimaNota;
        private bool mStampaProforma;
        private string mCausaleContabile;
        private string mSezionaleContabile;
        private string mCommento;

        private bool mWarningBloccanti;

        private bool mGeneraDistintaTrimestrale;

        /// <summary>
        /// Temporary tables carried between wizard steps. The class only stores and serializes
        /// them, and none of its methods reads their rows.
        /// </summary>
        private TempTable mSelezioneAgenti;
        private TempTable mTempEnasarco;
        private TempTable mTempEnasarcoQuote;
        private TempTable mProformaDatiParcella;
        private TempTable mContributiEnasarcoSelezionati;
        private TempTable mRigheParcellaSelezione;
        private TempTable mDatiParcellaTemp;

        /// <summary>
        /// Result tables of the confirmation; the negative one has type TempTable1N, unlike the
        /// other tables, which are all TempTable.
        /// </summary>
        private TempTable mEsitoPositivo;
        private TempTable1N mEsitoNegativo;

        /// <summary>
        /// Ctor
        /// </summary>
        public GeneraProformaAgentiEntity() : base()
        {
            // Creates a fresh Esercizio and both lists, so on a new instance the lookup in
            // GetParametriParcella searches an empty list rather than null. The lists have public
            // setters, so callers can still replace them later.
            this.EsercizioCorrente = new Esercizio();
            this.ParametriModale = new List<ParametriDatiParcelle>();
            this.ImpostazioniPercipienti = new List<ImpostazioniPercipienti>();
        }
        /// <inheritdoc />
        protected override void OnIsValid(MessageList messageList)
        {
            // Adds no rule of its own; every check applied to this entity comes from the base
            // wizard class.
            base.OnIsValid(messageList);
        }
        /// <inheritdoc />
        protected override List<string> GetEntityStates()
        {
            // The order of this list defines the wizard's steps. The Group strings "Filtri" and
            // "Impostazioni" used on the properties below are spelled exactly like two of these
            // states.
            return new List<string>() { "Filtri", "Impostazioni", "Selezione", "Simulazione", "ListaControllo", "Esito"};
        }
        /// <summary>
        /// Esercizio corrente
        /// </summary>
        [DataMember()]
        public Esercizio EsercizioCorrente { get; set; }
        /// <summary>
        /// Code for temporary table of distinta
        /// </summary>
        [DataMember()]
        public int IdDistintaTemporanea { get; set; }
        /// <summary>
        /// Id of the agent to search
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri", Name = "IdAnagrafica")]
        public int IdAgente
        {
            get
            {
                return this.mIdAgente;
            }
            set
            {
                // The equality check stops a repeated assignment from raising any notification.
                // Every notifying setter in the class follows this pattern, raising Changing
                // before the field is written and Changed after it.
                if (this.mIdAgente != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAgente");
                    this.mIdAgente = value;
                    this.RaiseNotifyPropertyChanged("IdAgente");
                }
            }
        }
        /// <summary>
        /// Code of the agent's category to search
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri", Name = "CategoriaAgente")]
        public string CategoriaAgente
        {
            get
            {
                return this.mCategoriaAgente;
            }
            set
            {
                // For strings, != compares values, so assigning an equal string held in another
                // instance raises nothing. A change from null to an empty string does count as a
                // change and raises both events.
                if (this.mCategoriaAgente != value)
                {
                    this.RaiseNotifyPropertyChanging("CategoriaAgente");
                    this.mCategoriaAgente = value;
                    this.RaiseNotifyPropertyChanged("CategoriaAgente");
                }
            }
        }
        /// <summary>
        /// Year to search
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri", Name = "Anno")]
        public int Anno
        {
            get
            {
                return this.mAnno;
            }
            set
            {
                if (this.mAnno != value)
                {
                    this.RaiseNotifyPropertyChanging("Anno");
                    this.mAnno = value;
                    this.RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        /// <summary>
        /// Period to search
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri", Name = "Trimestre")]
        public TipoDecodificaPeriodo Periodo
        {
            get
            {
                return this.mPeriodo;
            }
            set
            {
                // The numeric value of the enum decides how SetDataCompetenza reads it: 1 to 12 as
                // a month, anything else as a possible quarter.
                if (this.mPeriodo != value)
                {
                    this.RaiseNotifyPropertyChanging("Periodo");
                    this.mPeriodo = value;
                    this.RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }

        /// <summary>
        /// Periodicity to search
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "", Name = "Periodicita")]
        public TipoPeriodicitaBlackList Periodicita
        {
            get
            {
                return this.mPeriodicita;
            }
            set
            {
                // Changing Periodicita does not update Periodo by itself; only ResetPeriodo reads
                // this value, to choose between month and quarter.
                if (this.mPeriodicita != value)
                {
                    this.RaiseNotifyPropertyChanging("Periodicita");
                    this.mPeriodicita = value;
                    this.RaiseNotifyPropertyChanged("Periodicita");
                }
            }
        }

        /// <summary>
        /// Start date to search
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri", Name = "DataInizio")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfFiscalYear)]
        public DateTime DataCompetenzaDal
        {
            get
            {
                return this.mDataCompetenzaDal;
            }
            set
            {
                // SetDataCompetenza overwrites this value together with DataCompetenzaAl through
                // the setters, so a recomputed range raises notifications for both.
                if (this.mDataCompetenzaDal != value)
                {
                    this.RaiseNotifyPropertyChanging("DataCompetenzaDal");
                    this.mDataCompetenzaDal = value;
                    this.RaiseNotifyPropertyChanged("DataCompetenzaDal");
                }
            }
        }
        /// <summary>
        /// End date to search
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri", Name = "DataFine")]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfFiscalYear)]
        public DateTime DataCompetenzaAl
        {
            get
            {
                return this.mDataCompetenzaAl;
            }
            set
            {
                // The setter accepts any date, and nothing in this class compares it with
                // DataCompetenzaDal.
                if (this.mDataCompetenzaAl != value)
                {
                    this.RaiseNotifyPropertyChanging("DataCompetenzaAl");
                    this.mDataCompetenzaAl = value;
                    this.RaiseNotifyPropertyChanged("DataCompetenzaAl");
                }
            }
        }

        /// <summary>
        /// Distinta Date
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "", Name = "DataDistinta")]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataDistinta
        {
            get
            {
                return this.mDataDistinta;
            }
            set
            {
                // Stored and serialized only; no method in this class reads it. Like Periodicita,
                // it is bound with an empty Group.
                if (this.mDataDistinta != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDistinta");
                    this.mDataDistinta = value;
                    this.RaiseNotifyPropertyChanged("DataDistinta");
                }
            }
        }
        /// <summary>
        /// TRUE to exclude agents
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri", Name = "EscludiAgenti")]
        public bool EscludiAgenti
        {
            get
            {
                return this.mEscludiAgenti;
            }
            set
            {
                // Only the value is kept here; how agents are excluded is not decided in this
                // class.
                if (this.mEscludiAgenti != value)
                {
                    this.RaiseNotifyPropertyChanging("EscludiAgenti");
                    this.mEscludiAgenti = value;
                    this.RaiseNotifyPropertyChanged("EscludiAgenti");
                }
            }
        }
        /// <summary>
        /// Method for set date competence
        /// </summary>
        public void SetDataCompetenza()
        {
            // The comparison is on the enum's numeric value, so Periodo from 1 to 12 is taken as a
            // month of Anno. For example, Periodo cast to 3 sets DataCompetenzaDal to
            // PrimoGiornoMese(3, Anno) and DataCompetenzaAl to UltimoGiornoMese(3, Anno). The
            // quarter members below are reached only if their numeric values lie outside 1 to 12.
            if (this.Periodo > 0 && (int)this.Periodo < 13)
            {
                this.DataCompetenzaDal = DateUtility.PrimoGiornoMese((int)this.Periodo, this.Anno);
                this.DataCompetenzaAl = DateUtility.UltimoGiornoMese((int)this.Periodo, this.Anno);
            }
            else
            {
                // Starts empty, so a Periodo outside 1 to 12 that matches none of the four quarter
                // members leaves the list with zero items and the current range untouched.
                List<DateTime> date = new List<DateTime>();
                // Each quarter member is passed to DateUtility.DateTrimestre with Anno and its
                // quarter number, from 1 to 4.
                switch (this.Periodo)
                {
                    case TipoDecodificaPeriodo.PrimoTrimestre:
                        date = DateUtility.DateTrimestre(this.Anno, 1);

                        break;

                    case TipoDecodificaPeriodo.SecondoTrimestre:
                        date = DateUtility.DateTrimestre(this.Anno, 2);

                        break;

                    case TipoDecodificaPeriodo.TerzoTrimestre:
                        date = DateUtility.DateTrimestre(this.Anno, 3);

                        break;

                    case TipoDecodificaPeriodo.QuartoTrimestre:
                        date = DateUtility.DateTrimestre(this.Anno, 4);

                        break;
                }

                // The dates are applied only when exactly two came back, read as start then end.
                // Any other count leaves both properties as they were.
                if (date.Count == 2)
                {
                    this.DataCompetenzaDal = date[0];
                    this.DataCompetenzaAl = date[1];
                }
            }
        }
        /// <summary>
        /// Method to reset Period 
        /// </summary>
        public void ResetPeriodo()
        {
            // Sets Periodo from the application date in UserContext, not from Anno, and does not
            // recompute the range. SetDataCompetenza has to run afterwards for DataCompetenzaDal
            // and DataCompetenzaAl to follow the new period.
            switch (Periodicita)
            {
                case TipoPeriodicitaBlackList.Mensile:
                    // The month, 1 to 12, is cast straight to the enum, which is exactly the range
                    // SetDataCompetenza treats as a month. For example, month 5 gives a Periodo
                    // with value 5 and then a month-5 range.
                    Periodo = (TipoDecodificaPeriodo)UserContext.Current.DataApplicazione.Month;
                    break;
                case TipoPeriodicitaBlackList.Trimestrale:
                    // DateUtility.PeriodoTrimestre turns the month into a quarter number. The
                    // results 2, 3 and 4 pick the matching member, and any other result, including
                    // 1, picks PrimoTrimestre.
                    switch (DateUtility.PeriodoTrimestre(UserContext.Current.DataApplicazione.Month))
                    {
                        case 2:
                            Periodo = TipoDecodificaPeriodo.SecondoTrimestre;
                            break;
                        case 3:
                            Periodo = TipoDecodificaPeriodo.TerzoTrimestre;
                            break;
                        case 4:
                            Periodo = TipoDecodificaPeriodo.QuartoTrimestre;
                            break;
                        default:
                            Periodo = TipoDecodificaPeriodo.PrimoTrimestre;
                            break;
                    }
                    break;
                // Any other periodicity leaves Periodo unchanged.
                default:
                    break;
            }
        }
        /// <summary>
        /// Registration data
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Impostazioni", Name = "DataRegistrazione")]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataRegistrazione
        {
            get
            {
                return this.mDataRegistrazione;
            }
            set
            {
                // Defaulted from the application date through DynamicDate. No method in this class
                // reads it.
                if (this.mDataRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    this.mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        /// <summary>
        /// Date competence
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Impostazioni", Name = "DataCompetenza")]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataCompetenza
        {
            get
            {
                return this.mDataCompetenza;
            }
            set
            {
                // This is the date GetParametriParcella copies into every ParametriDatiParcelle,
                // so a change here affects parameters built afterwards, not those already built.
                if (this.mDataCompetenza != value)
                {
                    this.RaiseNotifyPropertyChanging("DataCompetenza");
                    this.mDataCompetenza = value;
                    this.RaiseNotifyPropertyChanged("DataCompetenza");
                }
            }
        }

        /// <summary>
        /// Code of the prime nota's propriety
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Impostazioni", Name = "CodProprieta")]
        public string ProprietaPrimaNota
        {
            get
            {
                return this.mProprietaPrimaNota;
            }
            set
            {
                // Bound under the parameter name CodProprieta, which differs from the property
                // name.
                if (this.mProprietaPrimaNota != value)
                {
                    this.RaiseNotifyPropertyChanging("ProprietaPrimaNota");
                    this.mProprietaPrimaNota = value;
                    this.RaiseNotifyPropertyChanged("ProprietaPrimaNota");
                }
            }
        }
        /// <summary>
        /// Prime nota's type
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Impostazioni", Name = "TipoPrimaNota")]
        public TipoPrimaNota TipologiaPrimaNota
        {
            get
            {
                return this.mTipologiaPrimaNota;
            }
            set
            {
                // Bound under the parameter name TipoPrimaNota, which differs from the property
                // name.
                if (this.mTipologiaPrimaNota != value)
                {
                    this.RaiseNotifyPropertyChanging("TipologiaPrimaNota");
                    this.mTipologiaPrimaNota = value;
                    this.RaiseNotifyPropertyChanged("TipologiaPrimaNota");
                }
            }
        }

        /// <summary>
        /// Print proforma TRUE or FALSE
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Impostazioni", Name = "StampaProforma")]
        public bool StampaProforma
        {
            get
            {
                return this.mStampaProforma;
            }
            set
            {
                // Stored and serialized only; no method in this class reads it.
                if (this.mStampaProforma != value)
                {
                    this.RaiseNotifyPropertyChanging("StampaProforma");
                    this.mStampaProforma = value;
                    this.RaiseNotifyPropertyChanged("StampaProforma");
                }
            }
        }
        /// <summary>
        /// Prime nota's ackno
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Impostazioni", Name = "CausaleContabile")]
        public string CausaleContabile
        {
            get
            {
                return this.mCausaleContabile;
            }
            set
            {
                if (this.mCausaleContabile != value)
                {
                    this.RaiseNotifyPropertyChanging("CausaleContabile");
                    this.mCausaleContabile = value;
                    this.RaiseNotifyPropertyChanged("CausaleContabile");
                }
            }
        }
        /// <summary>
        /// Prime nota's sectional
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Impostazioni", Name = "SezionaleContabile")]
        public string SezionaleContabile
        {
            get
            {
                return this.mSezionaleContabile;
            }
            set
            {
                if (this.mSezionaleContabile != value)
                {
                    this.RaiseNotifyPropertyChanging("SezionaleContabile");
                    this.mSezionaleContabile = value;
                    this.RaiseNotifyPropertyChanged("SezionaleContabile");
                }
            }
        }
        /// <summary>
        /// Comment of the prime nota
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Impostazioni", Name = "Commento")]
        [StringLen(50)]
        public string Commento
        {
            get
            {
                return this.mCommento;
            }
            set
            {
                // StringLen(50) only declares the limit. The setter itself neither cuts nor
                // rejects a longer string.
                if (this.mCommento != value)
                {
                    this.RaiseNotifyPropertyChanging("Commento");
                    this.mCommento = value;
                    this.RaiseNotifyPropertyChanged("Commento");
                }
            }
        }

        /// <summary>
        /// Warnings to show TRUE or FALSE
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Impostazioni", Name = "")]
        public bool WarningBloccanti
        {
            get
            {
                return this.mWarningBloccanti;
            }
            set
            {
                // Bound in the settings group with an empty parameter Name, unlike the other
                // settings.
                if (this.mWarningBloccanti != value)
                {
                    this.RaiseNotifyPropertyChanging("WarningBloccanti");
                    this.mWarningBloccanti = value;
                    this.RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }


        /// <summary>
        /// Distinta created TRUE or FALSE
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri", Name = "DistintaTrimestrale")]
        public bool GeneraDistintaTrimestrale
        {
            get
            {
                return this.mGeneraDistintaTrimestrale;
            }
            set
            {
                // Grouped under Filtri although it is declared among the settings, and bound under
                // the name DistintaTrimestrale.
                if (this.mGeneraDistintaTrimestrale != value)
                {
                    this.RaiseNotifyPropertyChanging("GeneraDistintaTrimestrale");
                    this.mGeneraDistintaTrimestrale = value;
                    this.RaiseNotifyPropertyChanged("GeneraDistintaTrimestrale");
                }
            }
        }
        /// <summary>
        /// Enasarco's parameter of the calculation
        /// </summary>
        [DataMember()]
        public ParametriAgenti ParametriAgenti { get; set; }
        /// <summary>
        /// Temp table for the agents' selection
        /// </summary>
        [DataMember()]
        public TempTable SelezioneAgenti
        {
            get
            {
                return this.mSelezioneAgenti;
            }
            set
            {
                // Assigning another table object raises the notifications. Of all the tables,
                // GetParametriParcella reads only the TableName of DatiParcellaTemp and
                // RigheParcellaSelezione.
                if (this.mSelezioneAgenti != value)
                {
                    this.RaiseNotifyPropertyChanging("SelezioneAgenti");
                    this.mSelezioneAgenti = value;
                    this.RaiseNotifyPropertyChanged("SelezioneAgenti");
                }
            }
        }
        /// <summary>
        /// Temp table for the enasarco's contribute
        /// </summary>
        [DataMember()]
        public TempTable TempEnasarco
        {
            get
            {
                return this.mTempEnasarco;
            }
            set
            {
                // A separate table from TempEnasarcoQuote, although both share the same summary.
                if (this.mTempEnasarco != value)
                {
                    this.RaiseNotifyPropertyChanging("TempEnasarco");
                    this.mTempEnasarco = value;
                    this.RaiseNotifyPropertyChanged("TempEnasarco");
                }
            }
        }
        /// <summary>
        /// Temp table for the enasarco's contribute
        /// </summary>
        [DataMember()]
        public TempTable TempEnasarcoQuote
        {
            get
            {
                return this.mTempEnasarcoQuote;
            }
            set
            {
                if (this.mTempEnasarcoQuote != value)
                {
                    this.RaiseNotifyPropertyChanging("TempEnasarcoQuote");
                    this.mTempEnasarcoQuote = value;
                    this.RaiseNotifyPropertyChanged("TempEnasarcoQuote");
                }
            }
        }
        /// <summary>
        /// Temp table for the agents' proforma data
        /// </summary>
        [DataMember()]
        public TempTable ProformaDatiParcella
        {
            get
            {
                return this.mProformaDatiParcella;
            }
            set
            {
                if (this.mProformaDatiParcella != value)
                {
                    this.RaiseNotifyPropertyChanging("ProformaDatiParcella");
                    this.mProformaDatiParcella = value;
                    this.RaiseNotifyPropertyChanged("ProformaDatiParcella");
                }
            }
        }
        /// <summary>
        /// Temp table for the enasarco's contribute selected row
        /// </summary>
        [DataMember()]
        public TempTable ContributiEnasarcoSelezionati
        {
            get
            {
                return this.mContributiEnasarcoSelezionati;
            }
            set
            {
                if (this.mContributiEnasarcoSelezionati != value)
                {
                    this.RaiseNotifyPropertyChanging("ContributiEnasarcoSelezionati");
                    this.mContributiEnasarcoSelezionati = value;
                    this.RaiseNotifyPropertyChanged("ContributiEnasarcoSelezionati");
                }
            }
        }
        /// <summary>
        /// Temp table for the agents' proforma rows
        /// </summary>
        [DataMember()]
        public TempTable RigheParcellaSelezione
        {
            get
            {
                return this.mRigheParcellaSelezione;
            }
            set
            {
                if (this.mRigheParcellaSelezione != value)
                {
                    // Its TableName goes into TabellaRigheDatiParcelleProforma in
                    // GetParametriParcella, so this table must be set before that method runs.
                    this.RaiseNotifyPropertyChanging("RigheParcellaSelezione");
                    this.mRigheParcellaSelezione = value;
                    this.RaiseNotifyPropertyChanged("RigheParcellaSelezione");
                }
            }
        }
        /// <summary>
        /// Temp table for select datas of the selected agents
        /// </summary>
        [DataMember()]
        [Column(Name = "DatiParcellaTemp")]
        public TempTable DatiParcellaTemp
        {
            get
            {
                return this.mDatiParcellaTemp;
            }
            set
            {
                // Its TableName goes into TabellaDatiParcelleProforma in GetParametriParcella, so
                // this table must be set before that method runs.
                if (this.mDatiParcellaTemp != value)
                {
                    this.RaiseNotifyPropertyChanging("DatiParcellaTemp");
                    this.mDatiParcellaTemp = value;
                    this.RaiseNotifyPropertyChanged("DatiParcellaTemp");
                }
            }
        }
        /// <summary>
        /// Paremeters to use in the "Dati Parcella" modale to calculate the expenses for withdrawals
        /// </summary>
        [DataMember()]
        public List<ParametriDatiParcelle> ParametriModale { get; set; }
        /// <summary>
        /// Parameters of agents percipients
        /// </summary>
        [DataMember()]
        public List<ImpostazioniPercipienti> ImpostazioniPercipienti { get; set; }
        /// <summary>
        /// CurrentRigaDatiParcella
        /// </summary>
        [DataMember()]
        public RigaSelezioneProformaAgentiDatiParcella CurrentRigaDatiParcella { get; protected set; }

        /// <summary>
        /// Method to get the parameterns of the agent
        /// </summary>
        /// <returns>ParametriDatiParcelle with data filled</returns>
        public ParametriDatiParcelle GetParametriParcella(RigaSelezioneProformaAgentiDatiParcella rigaSelezioneProformaAgentiDatiParcella)
        {
            // Builds the amounts first through GetDatiParcelle, so Parcella always receives a new
            // DatiParcelle built from this row.
            DatiParcelle parcella = GetDatiParcelle(rigaSelezioneProformaAgentiDatiParcella);
            // Looks up the entry by the row's IdAnagrafica, and the first match wins if the list
            // holds duplicates. A matching entry must already be in ParametriModale, because every
            // following line writes through parametro.
            ParametriDatiParcelle parametro = ParametriModale.FirstOrDefault(p => p.IdAnagrafica == rigaSelezioneProformaAgentiDatiParcella.IdAnagrafica);
            parametro.Parcella = parcella;
            // Marks the parameters as coming from this wizard and points them at the two wizard
            // temp tables by name.
            parametro.FromProformaAgenti = true;
            parametro.TabellaDatiParcelleProforma = this.DatiParcellaTemp.TableName;
            parametro.TabellaRigheDatiParcelleProforma = this.RigheParcellaSelezione.TableName;
            // IdRigaPadre links the parameters back to the row, and the row's Imponibile is passed
            // on as CompensoAgente.
            parametro.IdRigaPadre = rigaSelezioneProformaAgentiDatiParcella.IdRiga;
            parametro.CompensoAgente = rigaSelezioneProformaAgentiDatiParcella.Imponibile;
            parametro.SpeseAnticipate = rigaSelezioneProformaAgentiDatiParcella.SpAnticipate;
            parametro.BaseDiCalcolo = rigaSelezioneProformaAgentiDatiParcella.BaseDiCalcolo;
            // The six numbered slots are copied position by position. For example, CodConto3,
            // TipoRiga3, ServizioParcella3 and Valore3 all come from slot 3 of the row.
            parametro.CodConto1 = rigaSelezioneProformaAgentiDatiParcella.CodConto1;
            parametro.CodConto2 = rigaSelezioneProformaAgentiDatiParcella.CodConto2;
            parametro.CodConto3 = rigaSelezioneProformaAgentiDatiParcella.CodConto3;
            parametro.CodConto4 = rigaSelezioneProformaAgentiDatiParcella.CodConto4;
            parametro.CodConto5 = rigaSelezioneProformaAgentiDatiParcella.CodConto5;
            parametro.CodConto6 = rigaSelezioneProformaAgentiDatiParcella.CodConto6;
            parametro.TipoRiga1 = rigaSelezioneProformaAgentiDatiParcella.TipoRiga1;
            parametro.TipoRiga2 = rigaSelezioneProformaAgentiDatiParcella.TipoRiga2;
            parametro.TipoRiga3 = rigaSelezioneProformaAgentiDatiParcella.TipoRiga3;
            parametro.TipoRiga4 = rigaSelezioneProformaAgentiDatiParcella.TipoRiga4;
            parametro.TipoRiga5 = rigaSelezioneProformaAgentiDatiParcella.TipoRiga5;
            parametro.TipoRiga6 = rigaSelezioneProformaAgentiDatiParcella.TipoRiga6;
            parametro.ServizioParcella1 = rigaSelezioneProformaAgentiDatiParcella.ServizioParcella1;
            parametro.ServizioParcella2 = rigaSelezioneProformaAgentiDatiParcella.ServizioParcella2;
            parametro.ServizioParcella3 = rigaSelezioneProformaAgentiDatiParcella.ServizioParcella3;
            parametro.ServizioParcella4 = rigaSelezioneProformaAgentiDatiParcella.ServizioParcella4;
            parametro.ServizioParcella5 = rigaSelezioneProformaAgentiDatiParcella.ServizioParcella5;
            parametro.ServizioParcella6 = rigaSelezioneProformaAgentiDatiParcella.ServizioParcella6;
            parametro.Valore1 = rigaSelezioneProformaAgentiDatiParcella.Valore1;
            parametro.Valore2 = rigaSelezioneProformaAgentiDatiParcella.Valore2;
            parametro.Valore3 = rigaSelezioneProformaAgentiDatiParcella.Valore3;
            parametro.Valore4 = rigaSelezioneProformaAgentiDatiParcella.Valore4;
            parametro.Valore5 = rigaSelezioneProformaAgentiDatiParcella.Valore5;
            parametro.Valore6 = rigaSelezioneProformaAgentiDatiParcella.Valore6;
            // Taken from the entity's settings rather than from the row, so every agent in one run
            // gets the same competence date.
            parametro.DataCompetenza = DataCompetenza;
            parametro.IdAgenteCollegato = rigaSelezioneProformaAgentiDatiParcella.IdAgenteCollegato;
            parametro.MassimaleRaggiunto = rigaSelezioneProformaAgentiDatiParcella.MassimaleRaggiunto;
            // Returns the entry found in ParametriModale, now filled from the row and the entity.
            return parametro;
        }

        /// <summary>
        /// Public way to change CurrentRigaDatiParcella, whose setter is protected. It stores the
        /// row as given, including null, and raises no notification, unlike the properties with
        /// backing fields.
        /// </summary>
        public void SetCurrentRigaDatiParcella(RigaSelezioneProformaAgentiDatiParcella currentRigaDatiParcella)
        {
            this.CurrentRigaDatiParcella = currentRigaDatiParcella;
        }

        /// <summary>
        /// Positive result of the confirmation
        /// </summary>
        [DataMember()]
        public TempTable EsitoPositivo
        {
            get
            {
                return this.mEsitoPositivo;
            }
            set
            {
                // Holds the positive results of the confirmation. Like the other tables, the class
                // only stores it.
                if (this.mEsitoPositivo != value)
                {
                    this.RaiseNotifyPropertyChanging("EsitoPositivo");
                    this.mEsitoPositivo = value;
                    this.RaiseNotifyPropertyChanged("EsitoPositivo");
                }
            }
        }
        /// <summary>
        /// Datas of the negative results of the confirmation
        /// </summary>
        [DataMember()]
        public TempTable1N EsitoNegativo
        {
            get
            {
                return this.mEsitoNegativo;
            }
            set
            {
                if (this.mEsitoNegativo != value)
                {
                    this.RaiseNotifyPropertyChanging("EsitoNegativo");
                    this.mEsitoNegativo = value;
                    this.RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }

        /// <summary>
        /// Method to save the current selected year when it is valid
        /// </summary>
        /// <param name="esercizio">Esercizio select</param>
        public void SetEsercizio(Esercizio esercizio)
        {
            // Only a valid Esercizio replaces the current one; an invalid one is ignored without
            // any message, and the earlier value stays, at first the one made in the constructor.
            // The argument must not be null, since IsValid is read from it directly.
            if (esercizio.IsValid)
            {
                this.EsercizioCorrente = esercizio;
            }
        }

        /// <summary>
        /// Builds a new DatiParcelle by copying the row field by field, computing nothing. Target
        /// and source names often differ, so each pair is matched by hand; for example, the row's
        /// Contributo goes to ContributoInps and its ContributoEnasarcoPerc to
        /// ContributoEnasarcoTotale. Each VB field is copied next to its plain counterpart.
        /// </summary>
        public DatiParcelle GetDatiParcelle(RigaSelezioneProformaAgentiDatiParcella rigaSelezioneProformaAgentiDatiParcella)
        {
            DatiParcelle result = new DatiParcelle();
            result.Bolli = rigaSelezioneProformaAgentiDatiParcella.Bolli;
            result.BolliSoggettiInps = rigaSelezioneProformaAgentiDatiParcella.BolliSoggInps;
            result.BolliSoggettiRitenutaAcconto = rigaSelezioneProformaAgentiDatiParcella.BolliSoggRa;
            result.BolliSoggettoEnasarco = rigaSelezioneProformaAgentiDatiParcella.BolliSoggEnasarco;
            result.BolliVB = rigaSelezioneProformaAgentiDatiParcella.BolliVB;
            result.CalcoliManuali = rigaSelezioneProformaAgentiDatiParcella.CalcoliManuali;
            result.Cassa = rigaSelezioneProformaAgentiDatiParcella.Cassa;
            result.CassaVB = rigaSelezioneProformaAgentiDatiParcella.CassaVB;
            result.Causale = rigaSelezioneProformaAgentiDatiParcella.CodCausale;
            result.CodiceCompensi = rigaSelezioneProformaAgentiDatiParcella.CodCompensi;
            result.CodiceIvaCassa = rigaSelezioneProformaAgentiDatiParcella.CodIvaCassa;
            result.CodiceIvaRivalsa = rigaSelezioneProformaAgentiDatiParcella.CodIvaRivalsa;
            result.CodiceScaglioneInail = rigaSelezioneProformaAgentiDatiParcella.CodScaglioneInail;
            result.CompensoLordo = rigaSelezioneProformaAgentiDatiParcella.CompensoLordo;
            result.CompensoLordoVB = rigaSelezioneProformaAgentiDatiParcella.CompensoLordoVB;
            result.CompensoNonSoggettoEnasarco = rigaSelezioneProformaAgentiDatiParcella.CompensoNonSoggEnasarco;
            result.CompensoNonSoggettoRitenutaAcconto = rigaSelezioneProformaAgentiDatiParcella.CompensoNonSoggRa;
            result.CompensoNonSoggettoRitenutaAccontoVB = rigaSelezioneProformaAgentiDatiParcella.CompensoNonSoggRaVB;
            result.CompensoSoggettoEnasarco = rigaSelezioneProformaAgentiDatiParcella.CompensoSoggEnasarco;
            result.CompensoSoggettoRitenutaAcconto = rigaSelezioneProformaAgentiDatiParcella.CompensoSoggRa;
            result.CompensoSoggettoRitenutaAccontoVB = rigaSelezioneProformaAgentiDatiParcella.CompensoSoggRaVB;
            result.ContributoAzienda = rigaSelezioneProformaAgentiDatiParcella.ContributoAz;
            result.ContributoAziendaVB = rigaSelezioneProformaAgentiDatiParcella.ContributoAzVB;
            result.ContributoEnasarcoTotale = rigaSelezioneProformaAgentiDatiParcella.ContributoEnasarcoPerc;
            result.ContributoEnasarcoTotaleVB = rigaSelezioneProformaAgentiDatiParcella.ContributoEnasarcoPercVB;
            result.ContributoInail = rigaSelezioneProformaAgentiDatiParcella.ContributoInail;
            result.ContributoInailAzienda = rigaSelezioneProformaAgentiDatiParcella.ContributoInailAz;
            result.ContributoInailAziendaVB = rigaSelezioneProformaAgentiDatiParcella.ContributoInailAzVB;
            result.ContributoInailPercipiente = rigaSelezioneProformaAgentiDatiParcella.ContributoInailPerc;
            result.ContributoInailPercipienteVB = rigaSelezioneProformaAgentiDatiParcella.ContributoInailPercVB;
            result.ContributoInailVB = rigaSelezioneProformaAgentiDatiParcella.ContributoInailVB;
            result.ContributoInps = rigaSelezioneProformaAgentiDatiParcella.Contributo;
            result.ContributoInpsPercipiente = rigaSelezioneProformaAgentiDatiParcella.ContributoPerc;
            result.ContributoInpsPercipienteVB = rigaSelezioneProformaAgentiDatiParcella.ContributoPercVB;
            result.ContributoInpsVB = rigaSelezioneProformaAgentiDatiParcella.ContributoVB;
            result.EnasarcoAzienda = rigaSelezioneProformaAgentiDatiParcella.EnasarcoAz;
            result.EnasarcoAziendaVB = rigaSelezioneProformaAgentiDatiParcella.EnasarcoAzVB;
            result.EnasarcoPercipienti = rigaSelezioneProformaAgentiDatiParcella.EnasarcoPerc;
            result.EnasarcoPercipientiVB = rigaSelezioneProformaAgentiDatiParcella.EnasarcoPercVB;
            result.IdAnagrafica = rigaSelezioneProformaAgentiDatiParcella.IdAnagrafica;
            // These four identifiers are fixed literals, not read from the row, so every
            // DatiParcelle built here carries the same IdDocumento, IdParcella, IdPrimaNota and
            // IdRigaContabile.
            result.IdDocumento = 0;
            result.IdParcella = -1;
            result.IdPrimaNota = 0;
            result.IdRigaContabile = 1;
            result.Imponibile = rigaSelezioneProformaAgentiDatiParcella.Imponibile;
            result.ImponibileContributo = rigaSelezioneProformaAgentiDatiParcella.ImponibileContrib;
            result.ImponibileContributoInail = rigaSelezioneProformaAgentiDatiParcella.ImponibileContribInail;
            result.ImponibileContributoInailVB = rigaSelezioneProformaAgentiDatiParcella.ImponibileContribInailVB;
            result.ImponibileContributoVB = rigaSelezioneProformaAgentiDatiParcella.ImponibileContribVB;
            result.ImponibileSoggettoEnasarco = rigaSelezioneProformaAgentiDatiParcella.ImponibileSoggEnasarco;
            result.ImponibileSoggettoInps = rigaSelezioneProformaAgentiDatiParcella.ImponibileSoggInps;
            result.ImponibileSoggettoRitenutaAcconto = rigaSelezioneProformaAgentiDatiParcella.ImponibileSoggRa;
            result.ImponibileVB = rigaSelezioneProformaAgentiDatiParcella.ImponibileVB;
            result.ImportoDaPagare = rigaSelezioneProformaAgentiDatiParcella.ImportoDaPagare;
            result.ImportoDaPagareVB = rigaSelezioneProformaAgentiDatiParcella.ImportoDaPagareVB;
            result.ImportoNetto = rigaSelezioneProformaAgentiDatiParcella.ImportoNetto;
            result.ImportoNettoVB = rigaSelezioneProformaAgentiDatiParcella.ImportoNettoVB;
            result.Imposta = rigaSelezioneProformaAgentiDatiParcella.Imposta;
            result.ImpostaVB = rigaSelezioneProformaAgentiDatiParcella.ImpostaVB;
            result.NonImponibile = rigaSelezioneProformaAgentiDatiParcella.NonImponibile;
            result.NonImponibileSoggettoEnasarco = rigaSelezioneProformaAgentiDatiParcella.NonImponibileSoggEnasarco;
            result.NonImponibileSoggettoInps = rigaSelezioneProformaAgentiDatiParcella.NonImponibileSoggInps;
            result.NonImponibileSoggettoRitenutaAcconto = rigaSelezioneProformaAgentiDatiParcella.NonImponibileSoggRa;
            result.NonImponibileVB = rigaSelezioneProformaAgentiDatiParcella.NonImponibileVB;
            result.PercentualeEnasarco = rigaSelezioneProformaAgentiDatiParcella.PercEnasarco;
            result.Ritenuta = rigaSelezioneProformaAgentiDatiParcella.Ritenuta;
            result.RitenutaVB = rigaSelezioneProformaAgentiDatiParcella.RitenutaVB;
            result.Rivalsa = rigaSelezioneProformaAgentiDatiParcella.Rivalsa;
            result.RivalsaSoggettaEnasarco = rigaSelezioneProformaAgentiDatiParcella.RivalsaSoggEnasarco;
            result.RivalsaSoggettaRitenutaAcconto = rigaSelezioneProformaAgentiDatiParcella.RivalsaSoggRa;
            result.RivalsaVB = rigaSelezioneProformaAgentiDatiParcella.RivalsaVB;
            result.Scaglione = rigaSelezioneProformaAgentiDatiParcella.CodScaglione;
            // SpAnticipate is read both here and in GetParametriParcella, where it also fills
            // SpeseAnticipate of the parameters.
            result.SpeseAnticipate = rigaSelezioneProformaAgentiDatiParcella.SpAnticipate;
            result.SpeseAnticipateVB = rigaSelezioneProformaAgentiDatiParcella.SpAnticipateVB;
            // The row's TipoDocumento is cast to TipologiaDocumento without a range check, so a
            // number that matches no member is kept unchanged.
            result.TipoDocumento = (TipologiaDocumento)rigaSelezioneProformaAgentiDatiParcella.TipoDocumento;
            result.TotaleDocumento = rigaSelezioneProformaAgentiDatiParcella.TotaleDocumento;
            result.TotaleDocumentoVB = rigaSelezioneProformaAgentiDatiParcella.TotaleDocumentoVB;
            return result;
        }

        /// <summary>
        /// Stores the given object as ParametriAgenti with no notification. The property also has a
        /// public setter, so both ways end in the same stored value.
        /// </summary>
        public void SetParametriEnasarco(ParametriAgenti parametriAgenti)
        {
            this.ParametriAgenti = parametriAgenti;
        }
    }
}
