/*
 * Adds two date ranges to the supplier order print parameters: the document date, filtered on the
 * DataDocumento column of PASDocTeste, and the presumed delivery date, passed to report formulas.
 * Validation first runs the inherited checks, then, for each range, fills a missing end from the
 * month of the application date when only the other end is set, and reports an error bound to the
 * start field when the start is later than the end. A range with both ends empty is left as it is
 * and, since its attributes ignore default values, sends no filter.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Parametri comuni per la stampa di Ordini dei Fornitori.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class StampeOrdiniFornitoriDateEntity : StampeOrdiniFornitoriEntity
    {
        /// <summary>
        /// Nome della tabella PAS dove e' memorizzata la colonna DataDocumento
        /// </summary>
        const string TABLENAME_DATADOCUMENTO = "PASDocTeste";
        /// <summary>
        /// Nome della colonna DataDocumento all'interno della tabella TABLENAME_DATADOCUMENTO
        /// </summary>
        const string COLUMNNAME_DATADOCUMENTO = "DataDocumento";
        
        /// <summary>
        /// Both document date fields start at the DateTime default, which IgnoreIfDefault keeps out
        /// of the record selection until a value is given.
        /// </summary>
        private DateTime mDataDocumentoDa;

        private DateTime mDataDocumentoA;

        /// <summary>
        /// Each presumed delivery end is published under two formula names through its two
        /// DataParameter attributes, so both report formulas receive the same value.
        /// </summary>
        private DateTime mDataPresuntaConsegnaDa;

        private DateTime mDataPresuntaConsegnaA;

        /// <summary>
        /// Costruttore di default.
        /// </summary>
        public StampeOrdiniFornitoriDateEntity()
        {
        }

        /// <summary>
        /// Data iniziale del periodo da considerare per la data di emissione Documento.
        /// Se Vuota equivale alla Data di Applicazione
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, Name = "DataDocumentoDa", TableName = TABLENAME_DATADOCUMENTO, FieldName = COLUMNNAME_DATADOCUMENTO, Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        public DateTime DataDocumentoDa
        {
            get
            {
                return this.mDataDocumentoDa;
            }
            set
            {
                // The setter writes and notifies only when the value differs, raising Changing
                // before the assignment and Changed after it.
                if ((this.mDataDocumentoDa != value))
                {
                    this.RaiseNotifyPropertyChanging("DataDocumentoDa");
                    this.mDataDocumentoDa = value;
                    this.RaiseNotifyPropertyChanged("DataDocumentoDa");
                }
            }
        }

        /// <summary>
        /// Data finale del periodo da considerare per la data di emissione Documento.
        /// Se Vuota equivale alla Data di Applicazione
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, Name = "DataDocumentoA", TableName = TABLENAME_DATADOCUMENTO, FieldName = COLUMNNAME_DATADOCUMENTO, Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataDocumentoA
        {
            get
            {
                return this.mDataDocumentoA;
            }
            set
            {
                if ((this.mDataDocumentoA != value))
                {
                    this.RaiseNotifyPropertyChanging("DataDocumentoA");
                    this.mDataDocumentoA = value;
                    this.RaiseNotifyPropertyChanged("DataDocumentoA");
                }
            }
        }

        /// <summary>
        ///  Data Presunta Consegna Da
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.FormulasGroup, Name = "DataPresuntaConsDa", IgnoreIfDefault = true)]
        [DataParameter(Group = DataParameter.FormulasGroup, Name = "DataPresuntaConsegnaRichDa", IgnoreIfDefault = true)]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public virtual DateTime DataPresuntaConsegnaDa
        {
            // Virtual, so a derived entity can replace how this end of the range is read and
            // written.
            get
            {
                return mDataPresuntaConsegnaDa;
            }
            set
            {
                if (mDataPresuntaConsegnaDa != value)
                {
                    RaiseNotifyPropertyChanging("DataPresuntaConsegnaDa");
                    mDataPresuntaConsegnaDa = value;
                    RaiseNotifyPropertyChanged("DataPresuntaConsegnaDa");
                }
            }
        }

        /// <summary>
        /// Data Presunta Consegna A
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.FormulasGroup, Name = "DataPresuntaConsA", IgnoreIfDefault = true)]
        [DataParameter(Group = DataParameter.FormulasGroup, Name = "DataPresuntaConsegnaRichA", IgnoreIfDefault = true)]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public virtual DateTime DataPresuntaConsegnaA
        {
            get
            {
                return mDataPresuntaConsegnaA;
            }
            set
            {
                if (mDataPresuntaConsegnaA != value)
                {
                    RaiseNotifyPropertyChanging("DataPresuntaConsegnaA");
                    mDataPresuntaConsegnaA = value;
                    RaiseNotifyPropertyChanged("DataPresuntaConsegnaA");
                }
            }
        }

        /// <summary>
        /// Completa gli estremi mancanti dei periodi e ne verifica la coerenza.
        /// </summary>
        /// <param name="messageList"></param>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            // At most one end is filled per range: with Da empty and A set, Da becomes day 1 of
            // the application date's month; with Da set and A empty, A becomes the last day of
            // that month.
            if (DBHelper.IsNullDate(DataDocumentoDa) && !DBHelper.IsNullDate(DataDocumentoA))
                DataDocumentoDa = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione.Date.Month,
                    UserContext.Current.DataApplicazione.Date.Year);
            else if (!DBHelper.IsNullDate(DataDocumentoDa) && DBHelper.IsNullDate(DataDocumentoA))
                DataDocumentoA = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione.Date.Month,
                    UserContext.Current.DataApplicazione.Date.Year);
            
            // Runs after the fill, so a filled start can itself fail the check: with A on day 10
            // of month 2 and the application date in month 3, Da becomes day 1 of month 3, which
            // is later than A.
            if (!DBHelper.IsNullDate(DataDocumentoDa) && !DBHelper.IsNullDate(DataDocumentoA))
            {
                // CompareTo returns 1 only when DataDocumentoDa is later, so equal ends pass; the
                // message is bound to DataDocumentoDa.
                if (DataDocumentoDa.CompareTo(DataDocumentoA) == 1)
                    messageList.Add(new MessageItem("La Data Documento Da deve essere precedente alla Data Documento A",
                        -1, MessageType.Error, new string[] { "DataDocumentoDa" }));
            }

            // Same completion rule as the document dates, again based on the application date's
            // month and not on the other end of the range.
            if (DBHelper.IsNullDate(DataPresuntaConsegnaDa) && !DBHelper.IsNullDate(DataPresuntaConsegnaA))
                DataPresuntaConsegnaDa = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione.Date.Month,
                    UserContext.Current.DataApplicazione.Date.Year);
            else if (!DBHelper.IsNullDate(DataPresuntaConsegnaDa) && DBHelper.IsNullDate(DataPresuntaConsegnaA))
                DataPresuntaConsegnaA = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione.Date.Month,
                    UserContext.Current.DataApplicazione.Date.Year);

            if (!DBHelper.IsNullDate(DataPresuntaConsegnaDa) && !DBHelper.IsNullDate(DataPresuntaConsegnaA))
            {
                // An error here does not stop validation and is added to the same list after any
                // document date error.
                if (DataPresuntaConsegnaDa.CompareTo(DataPresuntaConsegnaA) == 1)
                    messageList.Add(new MessageItem("La Data Presunta Consegna Da deve essere precedente alla Data Presunta Consegna A",
                        -1, MessageType.Error, new string[] { "DataPresuntaConsegnaDa" }));
            }
        }       
       
    }
}
