/*
 * Holds the selection criteria for a requirements-analysis report and picks which of two report
 * sources to use. Callers set the item range, description, warehouse, calculation date, three
 * TipoNettifica settings and two flags through properties, all of them data members. Each setter
 * raises the changing and changed notifications only when the value differs. Only Descrizione and
 * Deposito declare record-selection mappings onto _RPTTMPAnalisiFabbisogni, and
 * RaggruppaArticoloDeposito sits in the Selezione group. When report sources are fetched,
 * RaggruppaArticoloDeposito decides between the grouped and the detailed source.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Produzione
{
    /// <summary>
    /// As a DataContract, only members marked DataMember are serialized, so the m-prefixed backing
    /// fields travel only through their properties.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class AnalisiFabbisogniReportEntity : Pellarex.Common.InvioMailBaseReportEntity
    {
        #region Membri privati

        string mArticoloDa;
        string mArticoloA;
        string mDescrizione;
        string mDeposito;
        DateTime mDataCalcolo;
        TipoNettifica mTipoNettificaProdottiFiniti;
        TipoNettifica mTipoNettificaSemilavorati;
        TipoNettifica mTipoNettificaMateriePrime;
        DateTime mDataPresuntoDisponileAl;
        Boolean mEscludiFabbisogniAZero;
        Boolean mRaggruppaArticoloDeposito;

        /// <summary>
        /// Unlike the other fields it holds an object reference, so the setter's != check uses
        /// whatever equality TempTable defines, not a value comparison.
        /// </summary>
        TempTable mRigheFabbisogni;

        #endregion

        /// <summary>
        /// Adds nothing to messageList, so this override rejects no combination of criteria.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        #region Proprietà

        [DataMember]
        [StringLen(50)]
        public String ArticoloDa
        {
            get
            {
                return mArticoloDa;
            }
            set
            {
                // String != compares contents, so assigning "A100" when "A100" is already stored
                // skips both notifications. A real change raises PropertyChanging, stores the
                // value, then raises PropertyChanged, in that order.
                if (mArticoloDa != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloDa");
                    mArticoloDa = value;
                    RaiseNotifyPropertyChanged("ArticoloDa");
                }
            }
        }

        [DataMember]
        [StringLen(50)]
        public String ArticoloA
        {
            get
            {
                return mArticoloA;
            }
            set
            {
                if (mArticoloA != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloA");
                    mArticoloA = value;
                    RaiseNotifyPropertyChanged("ArticoloA");
                }
            }
        }

        /// <summary>
        /// Its DataParameter declares a StartsWith comparison on field Descrizione of
        /// _RPTTMPAnalisiFabbisogni in the RecordSelections group, with IgnoreIfDefault set for a
        /// value left at its default.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", TableName = "_RPTTMPAnalisiFabbisogni", FieldName = "Descrizione", Operator = Operator.StartsWith, IgnoreIfDefault = true)]
        [StringLen(1024)]
        public String Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Mapped like Descrizione but with Operator.Equal, so its declared test is a whole-value
        /// match. It is the only string criterion here without a StringLen attribute.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", TableName = "_RPTTMPAnalisiFabbisogni", FieldName = "Deposito", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public String Deposito
        {
            get
            {
                return mDeposito;
            }
            set
            {
                if (mDeposito != value)
                {
                    RaiseNotifyPropertyChanging("Deposito");
                    mDeposito = value;
                    RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }

        /// <summary>
        /// DateTime equality compares ticks, so changing only the time part still counts as a
        /// change and raises notifications.
        /// </summary>
        [DataMember]
        public DateTime DataCalcolo
        {
            get
            {
                return mDataCalcolo;
            }
            set
            {
                if (mDataCalcolo != value)
                {
                    RaiseNotifyPropertyChanging("DataCalcolo");
                    mDataCalcolo = value;
                    RaiseNotifyPropertyChanged("DataCalcolo");
                }
            }
        }

        [DataMember]
        public TipoNettifica TipoNettificaProdottiFiniti
        {
            get
            {
                return mTipoNettificaProdottiFiniti;
            }
            set
            {
                if (mTipoNettificaProdottiFiniti != value)
                {
                    RaiseNotifyPropertyChanging("TipoNettificaProdottiFiniti");
                    mTipoNettificaProdottiFiniti = value;
                    RaiseNotifyPropertyChanged("TipoNettificaProdottiFiniti");
                }
            }
        }

        [DataMember]
        public TipoNettifica TipoNettificaSemilavorati
        {
            get
            {
                return mTipoNettificaSemilavorati;
            }
            set
            {
                if (mTipoNettificaSemilavorati != value)
                {
                    RaiseNotifyPropertyChanging("TipoNettificaSemilavorati");
                    mTipoNettificaSemilavorati = value;
                    RaiseNotifyPropertyChanged("TipoNettificaSemilavorati");
                }
            }
        }

        [DataMember]
        public TipoNettifica TipoNettificaMateriePrime
        {
            get
            {
                return mTipoNettificaMateriePrime;
            }
            set
            {
                if (mTipoNettificaMateriePrime != value)
                {
                    RaiseNotifyPropertyChanging("TipoNettificaMateriePrime");
                    mTipoNettificaMateriePrime = value;
                    RaiseNotifyPropertyChanged("TipoNettificaMateriePrime");
                }
            }
        }

        [DataMember]
        public DateTime DataPresuntoDisponileAl
        {
            get
            {
                return mDataPresuntoDisponileAl;
            }
            set
            {
                if (mDataPresuntoDisponileAl != value)
                {
                    RaiseNotifyPropertyChanging("DataPresuntoDisponileAl");
                    mDataPresuntoDisponileAl = value;
                    RaiseNotifyPropertyChanged("DataPresuntoDisponileAl");
                }
            }
        }

        /// <summary>
        /// Like DataCalcolo, the TipoNettifica settings and DataPresuntoDisponileAl, this flag
        /// declares no DataParameter, so nothing in this class ties it to a table field.
        /// </summary>
        [DataMember]
        public Boolean EscludiFabbisogniAZero
        {
            get
            {
                return mEscludiFabbisogniAZero;
            }
            set
            {
                if (mEscludiFabbisogniAZero != value)
                {
                    RaiseNotifyPropertyChanging("EscludiFabbisogniAZero");
                    mEscludiFabbisogniAZero = value;
                    RaiseNotifyPropertyChanged("EscludiFabbisogniAZero");
                }
            }
        }

        /// <summary>
        /// This flag steers FetchReportSource: true selects the AnalisiFabbisogni source and false
        /// selects AnalisiFabbisogniDettagliata. Changing it does not reselect by itself; the
        /// choice is made only on the next fetch for ReportSources.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Selezione")]
        public Boolean RaggruppaArticoloDeposito
        {
            get
            {
                return mRaggruppaArticoloDeposito;
            }
            set
            {
                if (mRaggruppaArticoloDeposito != value)
                {
                    RaiseNotifyPropertyChanging("RaggruppaArticoloDeposito");
                    mRaggruppaArticoloDeposito = value;
                    RaiseNotifyPropertyChanged("RaggruppaArticoloDeposito");
                }
            }
        }

        [DataMember]
        public TempTable RigheFabbisogni
        {
            get
            {
                return mRigheFabbisogni;
            }
            set
            {
                if (mRigheFabbisogni != value)
                {
                    RaiseNotifyPropertyChanging("RigheFabbisogni");
                    mRigheFabbisogni = value;
                    RaiseNotifyPropertyChanged("RigheFabbisogni");
                }
            }
        }
        #endregion

        /// <summary>
        /// Lets the base run first, then picks the selected item by name, but only when the call is
        /// for "ReportSources" and the collection is non-null and non-empty. The null test precedes
        /// Count, so a missing collection is skipped rather than dereferenced. For example, with
        /// RaggruppaArticoloDeposito false, a call with "ReportSources" selects
        /// ReportSources["AnalisiFabbisogniDettagliata"]. A call with any other property name
        /// leaves SelectedItem untouched by this override.
        /// </summary>
        protected override void FetchReportSource(string propertyName)
        {
            base.FetchReportSource(propertyName);

            if (this.ReportSources != null && this.ReportSources.Count > 0 && propertyName == "ReportSources")
            {
                if (this.RaggruppaArticoloDeposito)
                    this.ReportSources.SelectedItem = this.ReportSources["AnalisiFabbisogni"];
                else
                    this.ReportSources.SelectedItem = this.ReportSources["AnalisiFabbisogniDettagliata"]; 
            }
        }
    }
}
