/*
 * Holds the selection parameters for reports that list distinte, and leaves the document type to
 * concrete subclasses. The constructor sets a synthetic print and all states as starting values.
 * FetchReportSource picks the synthetic or detailed layout from ReportSources whenever it is
 * called for ReportSources or TipoStampa. Setters raise change notifications only on a real
 * change. Date, bank and cash-account filters are tagged as COGDistinte record selections, and
 * most properties also carry MapInputProperty with a source name.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Distinte
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class ElencoDistinteEntity : InvioMailBaseReportEntity
    {
        #region Constructors

        public ElencoDistinteEntity()
        {
            // These defaults go through the setters, so notifications are raised here only if the
            // values differ from the enums' default members.
            TipoStampa = TipoStampaSinteticaDettagliata.Sintetica;
            StatoDistinta = TipoStatoDistinteIncassiPagamenti.Tutte;
        }

        #endregion

        #region Abstract members

        /// <summary>
        /// Each concrete subclass returns a constant and tags it as an equality selection on
        /// COGDistinte.TipoDocumento, which ties every list to one document type.
        /// </summary>
        public abstract TipologiaDocumento TipoDocumento { get; }


        #endregion

        /// <summary>
        /// Reacts only to the two property names tested. Any other name leaves the selection
        /// untouched. Every TipoStampa other than Sintetica falls to the detailed layout. The
        /// entries are looked up by the keys ElencoDistinteSintetico and ElencoDistinteDettagliato,
        /// so the ReportSources collection has to hold them under exactly those names.
        /// </summary>
        protected override void FetchReportSource(string propertyName)
        {
            if (propertyName == "ReportSources" ||
                propertyName == "TipoStampa")
            {
                if (TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
                    ReportSources.SelectedItem = ReportSources["ElencoDistinteSintetico"];
                else
                    ReportSources.SelectedItem = ReportSources["ElencoDistinteDettagliato"];
            }
        }

        #region Public methods & property

        /// <summary>
        /// Data della distinta dal
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "DataDistinta", TableName = "COGDistinte", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "DataDistinta")]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataDistintaDa
        {
            // DataDistintaDa and DataDistintaA share the field COGDistinte.DataDistinta and the
            // input source DataDistinta, using GreatEqual and LessEqual. This gives an inclusive
            // range whose start defaults to AppDate and whose end has no dynamic default.
            get { return mDataDistintaDa; }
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
        /// Data della distinta a
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "DataDistinta", TableName = "COGDistinte", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "DataDistinta")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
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
        /// Numero della distinta dal
        /// </summary>
        [DataMember]
        [StringLen(15)]
        [MapInputProperty(SourcePropertyName = "NumeroDistinta")]
        public string NumeroDistintaDa
        {
            // NumeroDistintaDa and NumeroDistintaA are limited to 15 characters by StringLen and
            // mapped from NumeroDistinta. They carry no DataParameter, so they are not tagged as
            // record selections here.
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

        /// <summary>
        /// Numero della distinta a
        /// </summary>
        [DataMember]
        [StringLen(15)]
        [MapInputProperty(SourcePropertyName = "NumeroDistinta")]
        public string NumeroDistintaA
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
        /// Selezionare la banca timbro delle distinte
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "IdBancaDitta", TableName = "COGDistinte", Operator = Operator.Equal, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "BancaDitta")]
        public int BancheDitta
        {
            // Not virtual and separate from the bank property of EffettiPortafoglioEntity. It is
            // only a COGDistinte.IdBancaDitta equality selection, with no location parameter.
            get { return mBancheDitta; }
            set
            {
                if (mBancheDitta != value)
                {
                    RaiseNotifyPropertyChanging("BancheDitta");
                    mBancheDitta = value;
                    RaiseNotifyPropertyChanged("BancheDitta");
                }
            }
        }

        /// <summary>
        /// Selezionare il codice conto cassa
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "CodContoCassa", TableName = "COGDistinte", Operator = Operator.Equal, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "ContoCassa")]
        public string ContoCassa
        {
            // String equality on COGDistinte.CodContoCassa. The setter compares content, so
            // assigning the same code raises no notification.
            get { return mContoCassa; }
            set
            {
                if (mContoCassa != value)
                {
                    RaiseNotifyPropertyChanging("ContoCassa");
                    mContoCassa = value;
                    RaiseNotifyPropertyChanged("ContoCassa");
                }
            }
        }
        /// <summary>
        /// Scegliere lo stato delle distinte
        /// </summary>
        [DataMember]
        public TipoStatoDistinteIncassiPagamenti StatoDistinta
        {
            // Defaults to Tutte from the constructor. It has no DataParameter, so it is only
            // serialized.
            get { return mStatoDistinta; }
            set
            {
                if (mStatoDistinta != value)
                {
                    RaiseNotifyPropertyChanging("StatoDistinta");
                    mStatoDistinta = value;
                    RaiseNotifyPropertyChanged("StatoDistinta");
                }
            }
        }

        /// <summary>
        /// Scegliere il tipo ti stampa
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "TipoStampa")]
        public TipoStampaSinteticaDettagliata TipoStampa
        {
            // A change here matters for layout because FetchReportSource switches the selected
            // report when it is called with the name TipoStampa.
            get { return mTipoStampa; }
            set
            {
                if (mTipoStampa != value)
                {
                    RaiseNotifyPropertyChanging("TipoStampa");
                    mTipoStampa = value;
                    RaiseNotifyPropertyChanged("TipoStampa");
                }
            }
        }

        #endregion

        #region private variabiles

        private DateTime mDataDistintaDa;
        private DateTime mDataDistintaA;
        private string mNumeroDistintaDa;
        private string mNumeroDistintaA;
        private int mBancheDitta;
        private string mContoCassa;
        private TipoStatoDistinteIncassiPagamenti mStatoDistinta;
        private TipoStampaSinteticaDettagliata mTipoStampa;

        #endregion
    }
}
