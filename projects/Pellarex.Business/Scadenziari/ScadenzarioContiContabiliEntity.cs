/*
 * Carries the parameters for a report of open instalments by account. Each property raises a
 * changing and a changed notification only when its value actually changes. FetchReportSource
 * picks one of two layouts from ReportSources by the current TipoAnalisi whenever it is given the
 * name ReportSources or TipoAnalisi. Properties with a DataParameter in the LocationParameters
 * group hand the date range, account, currency and partita to the report under their parameter
 * names. The rest travel only as data members.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Scadenziari;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Scadenziari
{
    /// <summary>
    /// Report parameters for open instalments by account. Properties marked DataParameter reach the
    /// report under the Name given, not under the property name.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ScadenzarioContiContabiliEntity : InvioMailBaseReportEntity
    {
        /// <summary>
        /// Backing fields. Even the constructor writes mRateAperteFinoAl through its setter, so
        /// every write shown here goes through the notification pair.
        /// </summary>
        private bool mNoSaldoProgressivo;
        private DateTime mRateAperteDal;
        private DateTime mRateAperteFinoAl;
        private string mContoContabile;
        private TipoScadenze mTipologiaScadenze;
        private TipoPrimaNota mTipoPrimeNote;
        private string mDivisa;
        private TipoStampaSinteticaDettagliata mTipoStampa;
        private ObservableList<RigaTipologiaPagamento> mTipologiePagamentoElenco;
        private string mPartita;
        private TipoAnalisiSituazione mTipoAnalisi;

        public ScadenzarioContiContabiliEntity()
        {
            // Starts from the null-date marker rather than default(DateTime). The assignment goes
            // through the setter, so notifications fire during construction whenever the two
            // values differ.
            RateAperteFinoAl = DBHelper.NullDateValue;
        }

        /// <summary>
        /// Acts only when ReportSources itself or TipoAnalisi changes, so the layout always follows
        /// the latest analysis type. Both report keys must be present in ReportSources.
        /// </summary>
        protected override void FetchReportSource(string propertyName)
        {
            // Any other property name leaves SelectedItem as it is, so edits to dates, account or
            // currency never change the chosen layout.
            if (propertyName == nameof(ReportSources) || propertyName == nameof(TipoAnalisi))
            {
                // Only PerScadenza selects the per-deadline layout; every other TipoAnalisi value,
                // including any new one, gets the partita layout.
                if (TipoAnalisi == TipoAnalisiSituazione.Rate)
                {
                    this.ReportSources.SelectedItem = this.ReportSources["ScadenzarioContiContabili"];
                    // Returning here stops the partita assignment below from overwriting the
                    // selection.
                    return;
                }
                this.ReportSources.SelectedItem = this.ReportSources["ScadenzarioContiContabiliPartita"];
            }
        }

        #region Proprietà

        [DataMember]
        public bool NoSaldoProgressivo
        {
            get { return mNoSaldoProgressivo; }
            set
            {
                if (mNoSaldoProgressivo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(NoSaldoProgressivo));
                    mNoSaldoProgressivo = value;
                    RaiseNotifyPropertyChanged(nameof(NoSaldoProgressivo));
                }
            }
        }

        /// <summary>
        /// Reaches the report as DataDal. Its DynamicDate default is None, unlike the AppDate
        /// default on RateAperteFinoAl, so the two ends of the range carry different defaults. The
        /// field itself starts at default(DateTime) because the constructor leaves it alone.
        /// </summary>
        [DataMember]
        [DataParameter(Name = "DataDal", Group = "LocationParameters")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public DateTime RateAperteDal
        {
            get { return mRateAperteDal; }
            set
            {
                if (mRateAperteDal != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RateAperteDal));
                    mRateAperteDal = value;
                    RaiseNotifyPropertyChanged(nameof(RateAperteDal));
                }
            }
        }

        /// <summary>
        /// Reaches the report as DataAl. The AppDate default is only an attribute setting; the
        /// constructor still starts the field at the null-date marker.
        /// </summary>
        [DataMember]
        [DataParameter(Name = "DataAl", Group = "LocationParameters")]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime RateAperteFinoAl
        {
            get { return mRateAperteFinoAl; }
            set
            {
                if (mRateAperteFinoAl != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RateAperteFinoAl));
                    mRateAperteFinoAl = value;
                    RaiseNotifyPropertyChanged(nameof(RateAperteFinoAl));
                }
            }
        }

        /// <summary>
        /// The account code goes out as CodContoAnagrafico. Because the property name and the
        /// parameter name differ, search for the parameter name when tracing where the report uses
        /// it.
        /// </summary>
        [DataMember]
        [DataParameter(Name = "CodContoAnagrafico", Group = "LocationParameters")]
        public string ContoContabile
        {
            get { return mContoContabile; }
            set
            {
                if (mContoContabile != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ContoContabile));
                    mContoContabile = value;
                    RaiseNotifyPropertyChanged(nameof(ContoContabile));
                }
            }
        }

        /// <summary>
        /// TipologiaScadenze, TipoPrimeNote and TipoStampa have no DataParameter, so they are not
        /// among the named report parameters; they still serialize as data members.
        /// </summary>
        [DataMember]
        public TipoScadenze TipologiaScadenze
        {
            get { return mTipologiaScadenze; }
            set
            {
                if (mTipologiaScadenze != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipologiaScadenze));
                    mTipologiaScadenze = value;
                    RaiseNotifyPropertyChanged(nameof(TipologiaScadenze));
                }
            }
        }

        [DataMember]
        public TipoPrimaNota TipoPrimeNote
        {
            get { return mTipoPrimeNote; }
            set
            {
                if (mTipoPrimeNote != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoPrimeNote));
                    mTipoPrimeNote = value;
                    RaiseNotifyPropertyChanged(nameof(TipoPrimeNote));
                }
            }
        }

        [DataMember]
        [DataParameter(Name = "CodDivisa", Group = "LocationParameters")]
        public string Divisa
        {
            get { return mDivisa; }
            set
            {
                if (mDivisa != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Divisa));
                    mDivisa = value;
                    RaiseNotifyPropertyChanged(nameof(Divisa));
                }
            }
        }

        [DataMember]
        public TipoStampaSinteticaDettagliata TipoStampa
        {
            get { return mTipoStampa; }
            set
            {
                if (mTipoStampa != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoStampa));
                    mTipoStampa = value;
                    RaiseNotifyPropertyChanged(nameof(TipoStampa));
                }
            }
        }

        /// <summary>
        /// Not created by the constructor, so it stays null until assigned. With no DataParameter,
        /// it is not passed as a location parameter.
        /// </summary>
        [DataMember]
        public ObservableList<RigaTipologiaPagamento> TipologiePagamentoElenco
        {
            get { return mTipologiePagamentoElenco; }
            set
            {
                // For this list type, != is reference identity unless the type overloads the
                // operator. Assigning a different instance holding the same rows still notifies,
                // while adding or removing rows in the current list never passes through this
                // setter.
                if (mTipologiePagamentoElenco != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipologiePagamentoElenco));
                    mTipologiePagamentoElenco = value;
                    RaiseNotifyPropertyChanged(nameof(TipologiePagamentoElenco));
                }
            }
        }

        /// <summary>
        /// StringLen(26) declares a 26-character limit, but the setter stores any length it is
        /// given, so the limit holds only where the attribute is read.
        /// </summary>
        [DataMember]
        [DataParameter(Name = "Partita", Group = "LocationParameters")]
        [StringLen(26)]
        public string Partita
        {
            get { return mPartita; }
            set
            {
                if (mPartita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Partita));
                    mPartita = value;
                    RaiseNotifyPropertyChanged(nameof(Partita));
                }
            }
        }

        /// <summary>
        /// The name raised here, nameof(TipoAnalisi), is the same string that FetchReportSource
        /// tests. A caller that forwards changed property names to it therefore keeps the layout in
        /// step with this value.
        /// </summary>
        [DataMember]
        public TipoAnalisiSituazione TipoAnalisi
        {
            get { return mTipoAnalisi; }
            set
            {
                if (mTipoAnalisi != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoAnalisi));
                    mTipoAnalisi = value;
                    RaiseNotifyPropertyChanged(nameof(TipoAnalisi));
                }
            }
        }
        #endregion
    }
}
