/*
 * Holds the parameters of a customer-order print that analyses delivery dates. It extends the
 * document-date entity with a row status, a document status, a requested-delivery date range
 * filtered on the row table, a flag for dates that disagree, and a document number range. The
 * presumed-delivery range is redeclared over the base storage under new attributes. Validation
 * runs the inherited document-date and delivery-date rules first. It then completes and
 * order-checks the requested-delivery range in the same way.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Common;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class StampeOrdiniClientiAnalisiDataConsegnaEntity : StampeOrdiniClientiDateEntity
    {
        #region StatoRigaOrdine
        /// <summary>
        /// Passed to the report as a formula value. The constructor resets it to 0.
        /// </summary>
        private int mStatoRigaOrdine;
        [DataMember, DataParameter(Group = "Formulas", Name = "StatoRigaOrdine")]
        public int StatoRigaOrdine
        {
            get { return mStatoRigaOrdine; }
            set
            {
                if (this.mStatoRigaOrdine != value)
                {
                    this.RaiseNotifyPropertyChanging("StatoRigaOrdine");
                    this.mStatoRigaOrdine = value;
                    this.RaiseNotifyPropertyChanged("StatoRigaOrdine");
                }
            }
        }
        #endregion
        #region StatoDocumento
        /// <summary>
        /// Carries only DataMember, so the attributes here do not turn it into a report parameter
        /// or filter.
        /// </summary>
        private int mStatoDocumento;
        [DataMember]
        public int StatoDocumento
        {
            get { return mStatoDocumento; }
            set
            {
                if (this.mStatoDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("StatoDocumento");
                    this.mStatoDocumento = value;
                    this.RaiseNotifyPropertyChanged("StatoDocumento");
                }
            }
        }
        #endregion
        #region DataPresuntaConsegnaRichiestaDa
        /// <summary>
        /// Filters ATTDocRighe.DataPresConsegnaRichiesta with greater-or-equal. DynamicDate None
        /// gives it no automatic default, unlike the document dates in the base.
        /// </summary>
        private DateTime mDataPresuntaConsegnaRichiestaDa;
        [DataMember]
        [DataParameter(Group = "RecordSelections", Name = "DataPresConsegnaRichiestaDA", TableName = "ATTDocRighe", FieldName = "DataPresConsegnaRichiesta", Operator = Operator.GreatEqual, IgnoreIfDefault = true),
        DynamicDate(DefaultValue = DynamicDateValues.None)]
        public DateTime DataPresuntaConsegnaRichiestaDa
        {
            get { return this.mDataPresuntaConsegnaRichiestaDa; }
            set
            {
                if (this.mDataPresuntaConsegnaRichiestaDa != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPresuntaConsegnaRichiestaDa");
                    this.mDataPresuntaConsegnaRichiestaDa = value;
                    this.RaiseNotifyPropertyChanged("DataPresuntaConsegnaRichiestaDa");
                }
            }
        }
        #endregion
        #region DataPresuntaConsegnaRichiestaA
        /// <summary>
        /// Upper bound of the same row filter, compared with less-or-equal.
        /// </summary>
        private DateTime mDataPresuntaConsegnaRichiestaA;
        [DataMember]
        [DataParameter(Group = "RecordSelections", Name = "DataPresConsegnaRichiestaA", TableName = "ATTDocRighe", FieldName = "DataPresConsegnaRichiesta", Operator = Operator.LessEqual, IgnoreIfDefault = true),
        DynamicDate(DefaultValue = DynamicDateValues.None)]
        public DateTime DataPresuntaConsegnaRichiestaA
        {
            get { return this.mDataPresuntaConsegnaRichiestaA; }
            set
            {
                if (this.mDataPresuntaConsegnaRichiestaA != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPresuntaConsegnaRichiestaA");
                    this.mDataPresuntaConsegnaRichiestaA = value;
                    this.RaiseNotifyPropertyChanged("DataPresuntaConsegnaRichiestaA");
                }
            }
        }
        #endregion
        #region DataPresuntaConsegnaA
        /// <summary>
        /// Storage and notifications stay in the base property. This override declares the
        /// DataMember and Formulas parameter again without the DynamicDate attribute that the base
        /// declaration carries.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "DataConsegnaA", IgnoreIfDefault = true)]
        public override DateTime DataPresuntaConsegnaA
        {
            get
            {
                // Every read and write goes through the base, so the base OnIsValid rules see the
                // same value.
                return base.DataPresuntaConsegnaA;
            }
            set
            {
                base.DataPresuntaConsegnaA = value;
            }
        }
        #endregion
        #region DataPresuntaConsegnaDa
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "DataConsegnaDa", IgnoreIfDefault = true)]
        public override DateTime DataPresuntaConsegnaDa
        {
            get
            {
                return base.DataPresuntaConsegnaDa;
            }
            set
            {
                base.DataPresuntaConsegnaDa = value;
            }
        }
        #endregion
        #region Data differenze
        /// <summary>
        /// Exposed to the report as the formula DateDiscordi.
        /// </summary>
        private bool mDataDiscordi;
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "DateDiscordi")]
        public bool DataDiscordi
        {
            get
            {
                return this.mDataDiscordi;
            }
            set
            {
                if (mDataDiscordi != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDiscordi");
                    this.mDataDiscordi = value;
                    this.RaiseNotifyPropertyChanged("DataDiscordi");
                }
            }
        }
        #endregion
        #region NumeroDocumentoDa
        /// <summary>
        /// Limited to 20 characters. Only DataMember is declared, so no record selection comes from
        /// it here.
        /// </summary>
        private string mNumeroDocumentoDa;
        [DataMember, StringLen(20)]
        public string NumeroDocumentoDa
        {
            get
            {
                return mNumeroDocumentoDa;
            }
            set
            {
                if (mNumeroDocumentoDa != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumentoDa");
                    this.mNumeroDocumentoDa = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumentoDa");
                }
            }
        }
        #endregion
        #region NumeroDocumentoA
        private string mNumeroDocumentoA;
        [DataMember, StringLen(20)]
        public string NumeroDocumentoA
        {
            get
            {
                return mNumeroDocumentoA;
            }
            set
            {
                if (mNumeroDocumentoA != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumentoA");
                    this.mNumeroDocumentoA = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumentoA");
                }
            }
        }
        #endregion
        /// <summary>
        /// Both fields already start at 0, so the equality guards raise no notifications for these
        /// assignments.
        /// </summary>
        public StampeOrdiniClientiAnalisiDataConsegnaEntity()
            : base()
        {
            this.StatoRigaOrdine = 0;
            this.StatoDocumento = 0;
        }
        /// <summary>
        /// The base call completes and checks the document and presumed-delivery ranges first. The
        /// requested-delivery range is then handled with the same pattern.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            if (DBHelper.IsNullDate(this.DataPresuntaConsegnaRichiestaDa) && !DBHelper.IsNullDate(this.DataPresuntaConsegnaRichiestaA))
            {
                // With only the upper requested date set, the lower one becomes the start of the
                // application date's month.
                this.DataPresuntaConsegnaRichiestaDa = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione.Date.Month, UserContext.Current.DataApplicazione.Date.Year);
            }
            else if (!DBHelper.IsNullDate(this.DataPresuntaConsegnaRichiestaDa) && DBHelper.IsNullDate(this.DataPresuntaConsegnaRichiestaA))
            {
                // With only the lower requested date set, the upper one becomes the end of the
                // application date's month. A lower date later than that end then fails the check
                // below.
                this.DataPresuntaConsegnaRichiestaA = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione.Date.Month, UserContext.Current.DataApplicazione.Date.Year);
            }
            // The order check runs only when both dates are present after the fill step above.
            if (!DBHelper.IsNullDate(this.DataPresuntaConsegnaRichiestaDa) && !DBHelper.IsNullDate(this.DataPresuntaConsegnaRichiestaA))
            {
                // Only a lower date strictly later than the upper one is rejected. With Da on the
                // 10th and A on the 5th of the same month the error is added, while equal dates
                // pass.
                if (this.DataPresuntaConsegnaRichiestaDa.CompareTo(this.DataPresuntaConsegnaRichiestaA) == 1)
                {
                    // The error is attached to DataPresuntaConsegnaRichiestaDa and uses -1 as its
                    // number.
                    messageList.Add(new MessageItem("La Data Presunta Consegna Richiesta Da deve essere precedente alla Data Presunta Consegna Richiesta A", -1,
                        MessageType.Error, "DataPresuntaConsegnaRichiestaDa"));
                }
            }
        }
    }
}
