/*
 * Holds the parameters of customer-order prints that filter on dates. A document date range
 * filters ATTDocTeste.DataDocumento, with dynamic defaults of the first and last day of the month.
 * A presumed-delivery range is sent as formula values through virtual properties that subclasses
 * may redeclare. Validation completes each half-filled range from the application date's month and
 * then reports an error when its lower end is after its upper end. The two ranges are handled one
 * after the other, so both errors can appear in the same pass.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Common;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class StampeOrdiniClientiDateEntity : StampeOrdiniClientiEntity
    {
        #region DataDocumentoDa
        /// <summary>
        /// Greater-or-equal filter on ATTDocTeste.DataDocumento. DynamicDate gives it the first day
        /// of the month as its default.
        /// </summary>
        private DateTime mDataDocumentoDa;
        [DataMember]
        [DataParameter(Group = "RecordSelections", Name = "DataDocumentoDa", TableName = "ATTDocTeste", FieldName = "DataDocumento", Operator = Operator.GreatEqual, IgnoreIfDefault = true),
        DynamicDate(DefaultValue=DynamicDateValues.FirstDayOfMonth)]
        public DateTime DataDocumentoDa
        {
            get { return this.mDataDocumentoDa; }
            set
            {
                if (this.mDataDocumentoDa != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumentoDa");
                    this.mDataDocumentoDa = value;
                    this.RaiseNotifyPropertyChanged("DataDocumentoDa");
                }
            }
        }
        #endregion
        #region DataDocumentoA
        /// <summary>
        /// Less-or-equal filter on the same column, with the last day of the month as its dynamic
        /// default.
        /// </summary>
        private DateTime mDataDocumentoA;
        [DataMember]
        [DataParameter(Group = "RecordSelections", Name = "DataDocumentoA", TableName = "ATTDocTeste", FieldName = "DataDocumento", Operator = Operator.LessEqual, IgnoreIfDefault = true),
        DynamicDate(DefaultValue=DynamicDateValues.LastDayOfMonth)]
        public DateTime DataDocumentoA
        {
            get { return this.mDataDocumentoA; }
            set
            {
                if (this.mDataDocumentoA != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumentoA");
                    this.mDataDocumentoA = value;
                    this.RaiseNotifyPropertyChanged("DataDocumentoA");
                }
            }
        }
        #endregion
        #region DataPresuntaConsegnaDa
        /// <summary>
        /// Virtual so that a subclass can redeclare its attributes. Writes from OnIsValid go
        /// through any override.
        /// </summary>
        private DateTime mDataPresuntaConsegnaDa;
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "DataConsegnaDa", IgnoreIfDefault = true), DynamicDate(DefaultValue=DynamicDateValues.None)]
        public virtual DateTime DataPresuntaConsegnaDa
        {
            get { return this.mDataPresuntaConsegnaDa; }
            set
            {
                if (this.mDataPresuntaConsegnaDa != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPresuntaConsegnaDa");
                    this.mDataPresuntaConsegnaDa = value;
                    this.RaiseNotifyPropertyChanged("DataPresuntaConsegnaDa");
                }
            }
        }
        #endregion
        #region DataPresuntaConsegnaA
        /// <summary>
        /// Upper end of the presumed-delivery formula range, paired with DataPresuntaConsegnaDa in
        /// OnIsValid.
        /// </summary>
        private DateTime mDataPresuntaConsegnaA;
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "DataConsegnaA", IgnoreIfDefault = true), DynamicDate(DefaultValue=DynamicDateValues.None)]
        public virtual DateTime DataPresuntaConsegnaA
        {
            get { return this.mDataPresuntaConsegnaA; }
            set
            {
                if (this.mDataPresuntaConsegnaA != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPresuntaConsegnaA");
                    this.mDataPresuntaConsegnaA = value;
                    this.RaiseNotifyPropertyChanged("DataPresuntaConsegnaA");
                }
            }
        }
        #endregion
        #region Constructors
        public StampeOrdiniClientiDateEntity()
            : base()
        {
        }
        #endregion
        #region Implementation of ERPDocumentEntity
        /// <summary>
        /// Inherited rules run first. Then each range goes through two steps in order: fill a
        /// missing end from the application date, then compare the two ends.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            if (DBHelper.IsNullDate(this.DataDocumentoDa) && !DBHelper.IsNullDate(this.DataDocumentoA))
            {
                // Only the upper date is set, so the lower one becomes the start of the current
                // application month. It is not derived from DataDocumentoA.
                this.DataDocumentoDa = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione.Date.Month, UserContext.Current.DataApplicazione.Date.Year);
            }
            else if (!DBHelper.IsNullDate(this.DataDocumentoDa) && DBHelper.IsNullDate(this.DataDocumentoA))
            {
                // Only the lower date is set, so the upper one becomes the end of the current
                // application month.
                this.DataDocumentoA = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione.Date.Month, UserContext.Current.DataApplicazione.Date.Year);
            }
            if (!DBHelper.IsNullDate(this.DataDocumentoDa) && !DBHelper.IsNullDate(this.DataDocumentoA))
            {
                // Equal dates pass. Only a strictly later lower date adds an error, bound to
                // DataDocumentoDa.
                if (this.DataDocumentoDa.CompareTo(this.DataDocumentoA) == 1)
                {
                    messageList.Add(new MessageItem("La Data Documento Da deve essere precedente alla Data Documento A", -1,
                        MessageType.Error, "DataDocumentoDa"));
                }
            }
            // The same fill-then-compare sequence for the delivery range. It runs even when the
            // document range has already reported an error.
            if (DBHelper.IsNullDate(this.DataPresuntaConsegnaDa) && !DBHelper.IsNullDate(this.DataPresuntaConsegnaA))
            {
                this.DataPresuntaConsegnaDa = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione.Date.Month, UserContext.Current.DataApplicazione.Date.Year);
            }
            else if (!DBHelper.IsNullDate(this.DataPresuntaConsegnaDa) && DBHelper.IsNullDate(this.DataPresuntaConsegnaA))
            {
                this.DataPresuntaConsegnaA = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione.Date.Month, UserContext.Current.DataApplicazione.Date.Year);
            }
            if (!DBHelper.IsNullDate(this.DataPresuntaConsegnaDa) && !DBHelper.IsNullDate(this.DataPresuntaConsegnaA))
            {
                if (this.DataPresuntaConsegnaDa.CompareTo(this.DataPresuntaConsegnaA) == 1)
                {
                    // Bound to DataPresuntaConsegnaDa, so the message attaches to the lower
                    // delivery field.
                    messageList.Add(new MessageItem("La Data Presunta Consegna Da deve essere precedente alla Data Presunta Consegna A", -1,
                        MessageType.Error, "DataPresuntaConsegnaDa"));
                }
            }
        }
        #endregion
    }
}
