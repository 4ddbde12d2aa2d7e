/*
 * Holds the selection parameters for reports on bills in the portfolio and leaves one thing to
 * concrete subclasses: which kind of bill print they are. Every setter compares the new value with
 * the stored one and raises PropertyChanging, stores, then raises PropertyChanged, so an unchanged
 * assignment produces no notifications. DataParameter attributes tag most properties with a group:
 * RecordSelections, which carry a table, field and operator, LocationParameters or Formulas. The
 * remaining properties are only serialized. OnIsValid, called with a MessageList, adds a warning
 * for each inverted date range after the base checks have run.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Distinte
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class EffettiPortafoglioEntity : InvioMailBaseReportEntity
    {
        #region Public methods & property

        /// <summary>
        /// Abstract, and each concrete subclass returns a constant, for example Portafoglio or
        /// Scadenziario.
        /// </summary>
        public abstract TipoStampaEffetti TipoStampaEffetti { get; }

        /// <summary>
        /// Data da cui partire per il calcolo delle distinte
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "DataInizio")]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataScadenzaDa
        {
            get { return mDataScadenzaDa; }
            set
            {
                // The inequality check comes before both notifications, so re-assigning the
                // current date does nothing. Changing is raised before the field is written and
                // Changed after it, and every setter below keeps this same order.
                if (mDataScadenzaDa != value)
                {
                    RaiseNotifyPropertyChanging("DataScadenzaDa");
                    mDataScadenzaDa = value;
                    RaiseNotifyPropertyChanged("DataScadenzaDa");
                }
            }
        }

        /// <summary>
        /// Data di fine selezione distinte
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "DataFine")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public DateTime DataScadenzaA
        {
            // Unlike DataScadenzaDa, this end date uses DynamicDateValues.None rather than AppDate
            // as its dynamic default.
            get { return mDataScadenzaA; }
            set
            {
                if (mDataScadenzaA != value)
                {
                    RaiseNotifyPropertyChanging("DataScadenzaA");
                    mDataScadenzaA = value;
                    RaiseNotifyPropertyChanged("DataScadenzaA");
                }
            }
        }

        /// <summary>
        /// Data Emissione Dal
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "DataPresentazione", TableName = "COGDistinte", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataEmissioneDa
        {
            // DataEmissioneDa and DataEmissioneA both target COGDistinte.DataPresentazione, one
            // with GreatEqual and one with LessEqual, so together they give an inclusive range on
            // that single column.
            get { return mDataEmissioneDa; }
            set
            {
                if (mDataEmissioneDa != value)
                {
                    RaiseNotifyPropertyChanging("DataEmissioneDa");
                    mDataEmissioneDa = value;
                    RaiseNotifyPropertyChanged("DataEmissioneDa");
                }
            }
        }

        /// <summary>
        /// Data Emissione A
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "DataPresentazione", TableName = "COGDistinte", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataEmissioneA
        {
            get { return mDataEmissioneA; }
            set
            {
                if (mDataEmissioneA != value)
                {
                    RaiseNotifyPropertyChanging("DataEmissioneA");
                    mDataEmissioneA = value;
                    RaiseNotifyPropertyChanged("DataEmissioneA");
                }
            }
        }

        /// <summary>
        /// Selezionare la banca timbro delle distinte
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "IdBancaDitta", TableName = "COGDistinte", Operator = Operator.Equal, IgnoreIfDefault = true)]
        [DataParameter(Group = "LocationParameters", Name = "IdBancaDitta")]
        public virtual int BancheDitta
        {
            // Virtual so that a subclass can redeclare its attributes. One value feeds two
            // parameters: a RecordSelections equality on COGDistinte.IdBancaDitta and the
            // LocationParameters entry IdBancaDitta. ScadenziarioEffettiEntity overrides it with
            // its own backing field, and in that case mBancheDitta here stays unused.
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
        /// Definisce se considerare nel report gli effettti Emessi o da emmettre
        /// </summary>
        [DataMember]
        public StatoEffettiEmessi StatoEffettiEmessi
        {
            // Carries no DataParameter, so this choice is only serialized and is not tagged as a
            // record selection or location parameter.
            get { return mStatoEffettiEmessi; }
            set
            {
                if (mStatoEffettiEmessi != value)
                {
                    RaiseNotifyPropertyChanging("StatoEffettiEmessi");
                    mStatoEffettiEmessi = value;
                    RaiseNotifyPropertyChanged("StatoEffettiEmessi");
                }
            }
        }

        /// <summary>
        /// Overrides a base property. Its record selection targets _RPTTMPEstratto, unlike the
        /// COGDistinte filters above, and it is also exposed as the LocationParameters entry
        /// IdAnagrafica.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "IdAnagrafica", TableName = "_RPTTMPEstratto", Operator = Operator.Equal, IgnoreIfDefault = true)]
        [DataParameter(Group = "LocationParameters", Name = "IdAnagrafica")]
        public override int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Stampare i totali per scadenza ?
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "StTotaliScadenza")]
        public bool StampaTotaliScadenza
        {
            // The only property tagged for the Formulas group, under the name StTotaliScadenza.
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
        public string DescrizioneBanca
        {
            // DescrizioneBanca and RagioneSociale have no DataParameter. String != in C# compares
            // content, so assigning equal text raises no notification.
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

        [DataMember]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "TipologiaPagamento")]
        public int TipologiePagamento
        {
            // Exposed only as the LocationParameters entry TipologiaPagamento. Note the singular
            // name against the plural property, and there is no record selection on it.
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
        public string DescrizioneTipologiaPagamento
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

        #region overriden methods and properties

        /// <summary>
        /// The base validation runs first, so its messages come before these. Each check uses a
        /// strict greater-than, so equal dates pass: DataScadenzaDa = 10 March with DataScadenzaA =
        /// 1 March adds a warning attached to DataScadenzaDa, while both on 1 March add nothing.
        /// The messages are Warning type with code -1, and both use the same text.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            if (DataScadenzaDa > DataScadenzaA)
                messageList.Add(new MessageItem("Impostare una data di inizio selezione precedente alla data di fine selezione", -1, "DataScadenzaDa", MessageType.Warning));

            if (DataEmissioneDa > DataEmissioneA)
                messageList.Add(new MessageItem("Impostare una data di inizio selezione precedente alla data di fine selezione", -1, "DataEmissioneDa", MessageType.Warning));
        }



        #endregion

        #region private variabiles

        /// <summary>
        /// The backing fields are private, so the BancheDitta override in a subclass cannot reach
        /// mBancheDitta and declares its own.
        /// </summary>
        private DateTime mDataScadenzaDa;
        private DateTime mDataScadenzaA;
        private int mBancheDitta;
        private DateTime mDataEmissioneDa;
        private DateTime mDataEmissioneA;
        private StatoEffettiEmessi mStatoEffettiEmessi;
        private int mIdAnagrafica;
        private bool mStampaTotaliScadenza;
        private string mDescrizioneBanca;
        private string mRagioneSociale;
        private int mTipologiePagamento;
        private string mDescrizioneTipologiaPagamento;
        #endregion
    }
}
