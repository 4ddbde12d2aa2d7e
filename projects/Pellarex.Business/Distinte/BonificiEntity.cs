/*
 * Holds the selection and header data for printing a bank-transfer distinta report, and is
 * serialized as a data contract. Callers fill the company fields through SetParametriAzienda and
 * the split-payment fields through SetParametriAziendaContabili. The date range and the transfer
 * type are the user's selections. FetchReportSource switches the report layout when the transfer
 * type changes. OnIsValid then checks the dates and the company fields before the operation goes
 * ahead. Every setter raises changing and changed notifications only when the new value differs
 * from the stored one.
 */
namespace Pellarex.Distinte
{
	using Pellarex.EstroAF;
    using System;
	using System.Runtime.Serialization;
    using Pellarex.Common;
    using Pellarex.Enum;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class BonificiEntity : InvioMailBaseReportEntity
	{
        #region [ - Field - ]
        /// <summary>
        /// The two date bounds are both declared against the DataDistinta column of COGDistinte in
        /// the RecordSelections group, so together they form an inclusive range.
        /// </summary>
        private DateTime mDataDistintaDa;
        private DateTime mDataDistintaA;
        private String mNumeroDistintaDa;
        private String mNumeroDistintaA;
        private TipologiaBonifico mTipologiaBonifico;
        private string mCittaAzienda;
        private string mDivisaBase;
        private string mRagioneSociale;
        private string mCodiceFiscale;
        private string mPartitaIva;
        private int mIdDistinta;
        private bool mAziendaSplitPayment;
        private DateTime mDataInizioSplitPayment;
        private bool mGirocontoAutoSplitPayment;
        #endregion

        #region [ - Costruttori - ]

        public BonificiEntity()
        {
        }

        #endregion
        #region [ - Proprietà - ]
        /// <summary>
        /// The lower bound uses GreatEqual and the upper bound uses LessEqual. A distinta dated
        /// exactly on either bound is inside the range. Its DynamicDate default is the first day of
        /// the month.
        /// </summary>
        [DataMember]
        [DataParameter(FieldName = "DataDistinta", TableName = "COGDistinte", Group = "RecordSelections", IgnoreIfDefault = true, Operator = Operator.GreatEqual)]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        public DateTime DataDistintaDa
        {
            get { return this.mDataDistintaDa; }
            set
            {
                if (this.mDataDistintaDa != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDistintaDa");
                    this.mDataDistintaDa = value;
                    this.RaiseNotifyPropertyChanged("DataDistintaDa");
                }
            }
        }

        /// <summary>
        /// The upper bound of the range, paired with DataDistintaDa on the same column. Its
        /// DynamicDate default is the last day of the month.
        /// </summary>
        [DataMember]
        [DataParameter(FieldName = "DataDistinta", TableName = "COGDistinte", Group = "RecordSelections", IgnoreIfDefault = true, Operator = Operator.LessEqual)]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth)]
        public DateTime DataDistintaA
        {
            get { return this.mDataDistintaA; }
            set
            {
                if (this.mDataDistintaA != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDistintaA");
                    this.mDataDistintaA = value;
                    this.RaiseNotifyPropertyChanged("DataDistintaA");
                }
            }
        }

        /// <summary>
        /// Limited to 15 characters by StringLen. Unlike the date bounds, it carries no
        /// DataParameter attribute.
        /// </summary>
        [DataMember]
        [StringLen(15)]
        public string NumeroDistintaDa
        {
            get { return this.mNumeroDistintaDa; }
            set
            {
                if (this.mNumeroDistintaDa != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDistintaDa");
                    this.mNumeroDistintaDa = value;
                    this.RaiseNotifyPropertyChanged("NumeroDistintaDa");
                }
            }
        }

        [DataMember]
        [StringLen(15)]
        public string NumeroDistintaA
        {
            get { return this.mNumeroDistintaA; }
            set
            {
                if (this.mNumeroDistintaA != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDistintaA");
                    this.mNumeroDistintaA = value;
                    this.RaiseNotifyPropertyChanged("NumeroDistintaA");
                }
            }
        }

        /// <summary>
        /// Changing this value through the setter raises a notification carrying the name
        /// TipologiaBonifico. That is the property name FetchReportSource reacts to.
        /// </summary>
        [DataMember]
        public TipologiaBonifico TipologiaBonifico
        {
            get { return this.mTipologiaBonifico; }
            set
            {
                if (this.mTipologiaBonifico != value)
                {
                    this.RaiseNotifyPropertyChanging("TipologiaBonifico");
                    this.mTipologiaBonifico = value;
                    this.RaiseNotifyPropertyChanged("TipologiaBonifico");
                }
            }
        }

        /// <summary>
        /// The next five values come from SetParametriAzienda. OnIsValid checks RagioneSociale,
        /// CodiceFiscale and PartitaIva from this group.
        /// </summary>
        [DataMember]
        public string CittaAzienda
        {
            get { return mCittaAzienda; }
            set
            {
                if (this.mCittaAzienda != value)
                {
                    this.RaiseNotifyPropertyChanging("CittaAzienda");
                    this.mCittaAzienda = value;
                    this.RaiseNotifyPropertyChanged("CittaAzienda");
                }
            }
        }

        [DataMember]
        public string DivisaBase
        {
            get { return mDivisaBase; }
            set
            {
                if (this.mDivisaBase != value)
                {
                    this.RaiseNotifyPropertyChanging("DivisaBase");
                    this.mDivisaBase = value;
                    this.RaiseNotifyPropertyChanged("DivisaBase");
                }
            }
        }

        [DataMember]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (this.mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        [DataMember]
        public string CodiceFiscale
        {
            get { return mCodiceFiscale; }
            set
            {
                if (this.mCodiceFiscale != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceFiscale");
                    this.mCodiceFiscale = value;
                    this.RaiseNotifyPropertyChanged("CodiceFiscale");
                }
            }
        }
        [DataMember]
        public string PartitaIva
        {
            get { return this.mPartitaIva; }
            set
            {
                if (this.mPartitaIva != value)
                {
                    this.RaiseNotifyPropertyChanging("PartitaIva");
                    this.mPartitaIva = value;
                    this.RaiseNotifyPropertyChanged("PartitaIva");
                }
            }
        }

        [DataMember]
        public int IdDistinta
        {
            get { return mIdDistinta; }
            set
            {
                if (this.mIdDistinta != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDistinta");
                    this.mIdDistinta = value;
                    this.RaiseNotifyPropertyChanged("IdDistinta");
                }
            }
        }

        /// <summary>
        /// Exposed in the Formulas group under its own name, together with the two split-payment
        /// properties below. All three are set by SetParametriAziendaContabili.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "AziendaSplitPayment")]
        public bool AziendaSplitPayment
        {
            get
            {
                return mAziendaSplitPayment;
            }
            set
            {
                if (mAziendaSplitPayment != value)
                {
                    this.RaiseNotifyPropertyChanging("AziendaSplitPayment");
                    this.mAziendaSplitPayment = value;
                    this.RaiseNotifyPropertyChanged("AziendaSplitPayment");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Formulas", Name = "DataInizioSplitPayment")]
        public DateTime DataInizioSplitPayment
        {
            get
            {
                return mDataInizioSplitPayment;
            }
            set
            {
                if (mDataInizioSplitPayment != value)
                {
                    this.RaiseNotifyPropertyChanging("DataInizioSplitPayment");
                    this.mDataInizioSplitPayment = value;
                    this.RaiseNotifyPropertyChanged("DataInizioSplitPayment");
                }
            }
        }

        /// <summary>
        /// Stored as a bool derived from an enum setting rather than copied from a flag.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "GirocontoAutoSplitPayment")]
        public bool GirocontoAutoSplitPayment
        {
            get
            {
                return mGirocontoAutoSplitPayment;
            }
            set
            {
                if (mGirocontoAutoSplitPayment != value)
                {
                    this.RaiseNotifyPropertyChanging("GirocontoAutoSplitPayment");
                    this.mGirocontoAutoSplitPayment = value;
                    this.RaiseNotifyPropertyChanged("GirocontoAutoSplitPayment");
                }
            }
        }
        #endregion

        /// <summary>
        /// Lets the base class handle the property first, then overrides the selected report only
        /// for TipologiaBonifico. For example, InValutaBase selects DistintaBonifici, and any other
        /// transfer type selects DistintaBonificiValuta. Changes to any other property leave the
        /// selection as the base left it.
        /// </summary>
        protected override void FetchReportSource(string propertyName)
        {
            base.FetchReportSource(propertyName);

            if (propertyName == "TipologiaBonifico")
            {
                if (TipologiaBonifico == TipologiaBonifico.InValutaBase)
                    ReportSources.SelectedItem = ReportSources["DistintaBonifici"];
                else
                    ReportSources.SelectedItem = ReportSources["DistintaBonificiValuta"];
            }
        }

        /// <summary> Gestisce i messaggi di validazione </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Runs the inherited checks first, so this method only adds messages to the same list
            // and never removes the base ones.
            base.OnIsValid(messageList);

            // The date messages carry the property name, which ties them to that field. The
            // company-data messages below use MessageType.EndOperation instead, since those values come
            // from the company parameters.
            if(DBHelper.IsNullDate(DataDistintaDa))
                messageList.Add(new MessageItem("Impostare la data distinta di inizio selezione", -1, nameof(DataDistintaDa)));

            // Checked separately from the start date, so leaving both empty yields two messages.
            if(DBHelper.IsNullDate(DataDistintaA))
                messageList.Add(new MessageItem("Impostare la data distinta di fine selezione", -1, nameof(DataDistintaA)));

            // A null, empty or whitespace-only name all count as missing.
            if (String.IsNullOrWhiteSpace(RagioneSociale))
                messageList.Add(new MessageItem("Manca la Ragione Sociale della Ditta nei parametri azienda", -1, MessageType.EndOperation));

            // A message appears only when both identifiers are missing. For example, CodiceFiscale
            // set to "" with a filled PartitaIva passes this check.
            if (String.IsNullOrWhiteSpace(CodiceFiscale) && String.IsNullOrWhiteSpace(PartitaIva))
                messageList.Add(new MessageItem("Manca la Partita Iva o il Codice Fiscale della Ditta nei parametri azienda", -1, MessageType.EndOperation));
        }

        /// <summary>
        /// Copies five company values through the property setters, so each value that actually
        /// changes raises its notifications. Because OnIsValid checks these company fields, they
        /// must be filled before validation or it reports them as missing. Passing null throws
        /// NullReferenceException on the first line.
        /// </summary>
        public void SetParametriAzienda(ParametriAzienda parametriAzienda)
        {
            CittaAzienda = parametriAzienda.Citta;
            DivisaBase = parametriAzienda.DivisaBase;
            RagioneSociale = parametriAzienda.RagioneSociale;
            CodiceFiscale = parametriAzienda.CodiceFiscale;
            PartitaIva = parametriAzienda.PartitaIva;
        }

        /// <summary>
        /// Fills the three Formulas split-payment properties from the accounting parameters. A null
        /// argument throws NullReferenceException on the first assignment.
        /// </summary>
        public void SetParametriAziendaContabili(ParametriAziendaContabili aziendaContabili)
        {
            AziendaSplitPayment = aziendaContabili.AziendaSplitPayment;
            DataInizioSplitPayment = aziendaContabili.DataInizioSplitPayment;
            // True only when GestioneSplitPaymentPassivo equals GirocontoAutomatico. Every other
            // management type becomes false.
            GirocontoAutoSplitPayment = aziendaContabili.GestioneSplitPaymentPassivo == TipoGestioneSplitPayment.GirocontoAutomatico;
        }
    }
}
