/*
 * Holds the selection criteria and print options for a report on distinte, built on
 * InvioMailBaseReportEntity. Each property keeps its value in a private field. When a new value
 * differs from the old one, the setter raises a changing notification, writes the field, then
 * raises a changed notification. Attributes on each property declare where its value goes: a
 * RecordSelections filter on a COGDistinte column, a named LocationParameters entry, or a Formulas
 * entry. Validation runs the base checks first and then rejects reversed from/to date pairs, while
 * FetchReportSource switches the selected report source when the scadenze-only flag or the source
 * list changes.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Distinte
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DistintaEffettiEntity : InvioMailBaseReportEntity
    {
        #region ...[ "Members" ]...........................
        private DateTime mDataDistintaDa;
        private DateTime mDataDistintaA;
        private String mNumeroDistintaDa;
        private String mNumeroDistintaA;
        private DateTime mDataPresentazioneDa;
        private DateTime mDataPresentazioneA;
        private Int32 mBancaPresentazione;
        private TipoAccreditoEffetti mTipoPresentazione;
        private TipoAccorpamentoDistinta mTipoAccorpamento;
        private TipologieDistinte mTipoDistinte;
        private Boolean mSoloDettagliScadenze;
        private Boolean mCodiceIban;
        private Boolean mStampaTotaliScadenza;
        private String mDescrizioneBanca;
        private String mDivisa;
        private Int32 mTipologiePagamento;
        private String mDescrizioneTipologiaPagamento;
        #endregion


        #region "Constructor"

        /// <summary>
        /// Fields keep their CLR defaults after construction: DateTime.MinValue, null strings,
        /// zero, false and the zero value of each enum. Starting dates are declared through the
        /// DynamicDate attributes, not set here.
        /// </summary>
        public DistintaEffettiEntity()
        {
        }
        #endregion

        #region ...[ "Properties" ]...........................

        /// <summary>
        /// Lower end of an inclusive range on COGDistinte.DataDistinta. This bound uses GreatEqual
        /// and DataDistintaA uses LessEqual, and both map from the same DataDistinta input, so
        /// bounds of 01/01 and 31/12 select the whole year. The selection is marked
        /// IgnoreIfDefault, and the declared starting value is the first day of the year.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "DataDistinta", TableName = "COGDistinte", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        [DataParameter(Group = "LocationParameters", Name = "DataDistintaDal")]
        [MapInputProperty(SourcePropertyName = "DataDistinta")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
        public DateTime DataDistintaDa
        {
            get { return mDataDistintaDa; }
            // The equality check keeps a repeated assignment of the same value silent. Changing is
            // raised before the field is written and changed after it, and every setter in this
            // class follows that order.
            set
            {
                if (mDataDistintaDa != value)
                {
                    RaiseNotifyPropertyChanging("DataDistintaDa");
                    mDataDistintaDa = value;
                    RaiseNotifyPropertyChanged("DataDistintaDa");
                }
            }
        }

        /// <summary>
        /// Upper end of the DataDistinta range, declared to start on the last day of the year. It
        /// reaches the location as DataDistintaAl, next to DataDistintaDal from the lower bound.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "DataDistinta", TableName = "COGDistinte", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        [DataParameter(Group = "LocationParameters", Name = "DataDistintaAl")]
        [MapInputProperty(SourcePropertyName = "DataDistinta")]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
        public DateTime DataDistintaA
        {
            get { return mDataDistintaA; }
            set
            {
                if (mDataDistintaA != value)
                {
                    RaiseNotifyPropertyChanging("DataDistintaA");
                    mDataDistintaA = value;
                    RaiseNotifyPropertyChanged("DataDistintaA");
                }
            }
        }

        /// <summary>
        /// The distinta number bounds are declared only as LocationParameters, with no
        /// RecordSelections entry, so they are not among the declared COGDistinte filters. This
        /// lower bound also carries a StringLen of 15.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        [MapInputProperty(SourcePropertyName = "NumeroDistinta")]
        [StringLen(15)]
        public String NumeroDistintaDa
        {
            get { return mNumeroDistintaDa; }
            set
            {
                if (mNumeroDistintaDa != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDistintaDa");
                    mNumeroDistintaDa = value;
                    RaiseNotifyPropertyChanged("NumeroDistintaDa");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        [MapInputProperty(SourcePropertyName = "NumeroDistinta")]
        public String NumeroDistintaA
        {
            get { return mNumeroDistintaA; }
            set
            {
                if (mNumeroDistintaA != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDistintaA");
                    mNumeroDistintaA = value;
                    RaiseNotifyPropertyChanged("NumeroDistintaA");
                }
            }
        }

        /// <summary>
        /// Presentation date range on COGDistinte.DataPresentazione, built like the distinta date
        /// range. Both ends are declared to start at the application date, so the declared default
        /// range covers a single day.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "DataPresentazione", TableName = "COGDistinte", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        [DataParameter(Group = "LocationParameters", Name = "DataPresentazioneDal")]
        [MapInputProperty(SourcePropertyName = "DataPresentazione")]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataPresentazioneDa
        {
            get { return mDataPresentazioneDa; }
            set
            {
                if (mDataPresentazioneDa != value)
                {
                    RaiseNotifyPropertyChanging("DataPresentazioneDa");
                    mDataPresentazioneDa = value;
                    RaiseNotifyPropertyChanged("DataPresentazioneDa");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "DataPresentazione", TableName = "COGDistinte", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        [DataParameter(Group = "LocationParameters", Name = "DataPresentazioneAl")]
        [MapInputProperty(SourcePropertyName = "DataPresentazione")]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataPresentazioneA
        {
            get { return mDataPresentazioneA; }
            set
            {
                if (mDataPresentazioneA != value)
                {
                    RaiseNotifyPropertyChanging("DataPresentazioneA");
                    mDataPresentazioneA = value;
                    RaiseNotifyPropertyChanged("DataPresentazioneA");
                }
            }
        }

        /// <summary>
        /// Bank filter on COGDistinte.IdBancaDitta using Equal, marked IgnoreIfDefault; an unset
        /// value is 0, the Int32 default. It is passed to the location under the name BancaDitta.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "IdBancaDitta", TableName = "COGDistinte", Operator = Operator.Equal, IgnoreIfDefault = true)]
        [DataParameter(Group = "LocationParameters", Name = "BancaDitta")]
        [MapInputProperty(SourcePropertyName = "BancaDitta")]
        public Int32 BancaPresentazione
        {
            get { return mBancaPresentazione; }
            set
            {
                if (mBancaPresentazione != value)
                {
                    RaiseNotifyPropertyChanging("BancaPresentazione");
                    mBancaPresentazione = value;
                    RaiseNotifyPropertyChanged("BancaPresentazione");
                }
            }
        }

        /// <summary>
        /// TipoPresentazione, TipoAccorpamento and SoloDettagliScadenze are declared as
        /// LocationParameters without a Name, unlike most parameters here.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public TipoAccreditoEffetti TipoPresentazione
        {
            get { return mTipoPresentazione; }
            set
            {
                if (mTipoPresentazione != value)
                {
                    RaiseNotifyPropertyChanging("TipoPresentazione");
                    mTipoPresentazione = value;
                    RaiseNotifyPropertyChanged("TipoPresentazione");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public TipoAccorpamentoDistinta TipoAccorpamento
        {
            get { return mTipoAccorpamento; }
            set
            {
                if (mTipoAccorpamento != value)
                {
                    RaiseNotifyPropertyChanging("TipoAccorpamento");
                    mTipoAccorpamento = value;
                    RaiseNotifyPropertyChanged("TipoAccorpamento");
                }
            }
        }

        /// <summary>
        /// Passed under the name StatoDistinta, which differs from the property name.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "StatoDistinta")]
        public TipologieDistinte TipoDistinte
        {
            get { return mTipoDistinte; }
            set
            {
                if (mTipoDistinte != value)
                {
                    RaiseNotifyPropertyChanging("TipoDistinte");
                    mTipoDistinte = value;
                    RaiseNotifyPropertyChanged("TipoDistinte");
                }
            }
        }

        /// <summary>
        /// Besides being a parameter, this flag drives FetchReportSource, which reacts to this
        /// property name and picks the report source from the flag's value.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public Boolean SoloDettagliScadenze
        {
            get { return mSoloDettagliScadenze; }
            set
            {
                if (mSoloDettagliScadenze != value)
                {
                    RaiseNotifyPropertyChanging("SoloDettagliScadenze");
                    mSoloDettagliScadenze = value;
                    RaiseNotifyPropertyChanged("SoloDettagliScadenze");
                }
            }
        }

        /// <summary>
        /// Has no DataParameter attribute, so it travels in the data contract but is not declared
        /// for the query, the location or the formulas. DescrizioneBanca and
        /// DescrizioneTipologiaPagamento are the same.
        /// </summary>
        [DataMember]
        public Boolean CodiceIban
        {
            get { return mCodiceIban; }
            set
            {
                if (mCodiceIban != value)
                {
                    RaiseNotifyPropertyChanging("CodiceIban");
                    mCodiceIban = value;
                    RaiseNotifyPropertyChanged("CodiceIban");
                }
            }
        }

        /// <summary>
        /// The only property in the Formulas group, under the name StTotaliScadenza.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "StTotaliScadenza")]
        public Boolean StampaTotaliScadenza
        {
            get { return mStampaTotaliScadenza; }
            set
            {
                if (mStampaTotaliScadenza != value)
                {
                    RaiseNotifyPropertyChanging("StampaTotaliScadenza");
                    mStampaTotaliScadenza = value;
                    RaiseNotifyPropertyChanged("StampaTotaliScadenza");
                }
            }
        }

        [DataMember]
        public String DescrizioneBanca
        {
            get { return mDescrizioneBanca; }
            set
            {
                if (mDescrizioneBanca != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneBanca");
                    mDescrizioneBanca = value;
                    RaiseNotifyPropertyChanged("DescrizioneBanca");
                }
            }
        }

        /// <summary>
        /// Currency code passed to the location as CodDivisa.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "CodDivisa")]
        public String Divisa
        {
            get { return mDivisa; }
            set
            {
                if (mDivisa != value)
                {
                    RaiseNotifyPropertyChanging("Divisa");
                    mDivisa = value;
                    RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        /// <summary>
        /// Payment type id passed as IdTipologiaPagamento; its description below has no parameter
        /// attribute.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "IdTipologiaPagamento")]
        public Int32 TipologiePagamento
        {
            get { return mTipologiePagamento; }
            set
            {
                if (mTipologiePagamento != value)
                {
                    RaiseNotifyPropertyChanging("TipologiePagamento");
                    mTipologiePagamento = value;
                    RaiseNotifyPropertyChanged("TipologiePagamento");
                }
            }
        }

        [DataMember]
        public String DescrizioneTipologiaPagamento
        {
            get { return mDescrizioneTipologiaPagamento; }
            set
            {
                if (mDescrizioneTipologiaPagamento != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneTipologiaPagamento");
                    mDescrizioneTipologiaPagamento = value;
                    RaiseNotifyPropertyChanged("DescrizioneTipologiaPagamento");
                }
            }
        }
        #endregion

        #region ...[ "Helpers" ]..............................
        /// <summary>
        /// Runs the base validation first, then the date checks. When CheckDate reports a problem,
        /// a general Info message with code -1 follows the per-range labels that CheckDate added.
        /// For example, DataPresentazioneDa 10/03 with DataPresentazioneA 05/03 adds the label
        /// "Data Presentazione: " and then the sentence asking for a start date before the end
        /// date.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            if (!CheckDate(messageList))
                messageList.Add(new MessageItem("Impostare una data di inizio selezione precedente alla data di fine selezione", -1, MessageType.Info));

        }

        /// <summary>
        /// Only the names ReportSources and SoloDettagliScadenze trigger a change. The else belongs
        /// to the inner if, so any other property name leaves SelectedItem as it is. When
        /// SoloDettagliScadenze is true the DistintaEffettiScadenze source is selected, otherwise
        /// DistintaEffetti, and both are looked up by key in ReportSources.
        /// </summary>
        protected override void FetchReportSource(string propertyName)
        {
            if (propertyName == "ReportSources" || propertyName == "SoloDettagliScadenze")
                if (SoloDettagliScadenze)
                    ReportSources.SelectedItem = ReportSources["DistintaEffettiScadenze"];
                else
                    ReportSources.SelectedItem = ReportSources["DistintaEffetti"];
        }

        /// <summary>
        /// Adds one Info label for each reversed date range and returns true only when the list
        /// holds no messages after both checks. A range is compared only when neither end counts as
        /// a null date according to DBHelper.IsNullDate, so a range with one open end passes. Equal
        /// dates also pass because the comparison is strict.
        /// </summary>
        private Boolean CheckDate(MessageList messageList)
        {
            if (!DBHelper.IsNullDate(DataDistintaDa) && !DBHelper.IsNullDate(DataDistintaA) && DataDistintaDa > DataDistintaA)
                messageList.Add(new MessageItem("Data Distinta: ", -1, MessageType.Info));

            if (!DBHelper.IsNullDate(DataPresentazioneDa) && !DBHelper.IsNullDate(DataPresentazioneA) && DataPresentazioneDa > DataPresentazioneA)
                messageList.Add(new MessageItem("Data Presentazione: ", -1, MessageType.Info));

            return messageList.IsEmpty;
        }
        #endregion
    }
}
