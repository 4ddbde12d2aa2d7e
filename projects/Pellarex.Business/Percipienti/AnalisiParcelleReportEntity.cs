/*
 * Holds the selection values for a report entity derived from InvioMailBaseReportEntity: an
 * anagrafica id, a ragione sociale and a start and end date. Each value sits in a private field
 * behind a serializable DataMember property. Every setter does nothing when the value is
 * unchanged. Otherwise it raises the changing notification, stores the value, then raises the
 * changed notification. OnIsValid adds no messages of its own.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;
using Pellarex.Common;

namespace Pellarex.Percipienti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AnalisiParcelleReportEntity : InvioMailBaseReportEntity
    {
        private int mIdAnagrafica;
        private string mRagioneSociale;
        private DateTime mDataInizio;
        private DateTime mDataFine;

        protected override void OnIsValid(MessageList messageList)
        {
        }

        /// <summary>
        /// Overrides the base IdAnagrafica. Its DataParameter names field IdAnagrafica of
        /// PRCDatiParcelle with Operator.Equal and IgnoreIfDefault, and an unset int holds its
        /// default of 0.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "IdAnagrafica", TableName = "PRCDatiParcelle", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public override int IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }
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
        /// Unlike the other three properties it has no DataParameter, so it declares no record
        /// selection. String != compares contents, so assigning an equal string raises no events.
        /// </summary>
        [DataMember]
        public string RagioneSociale
        {
            get
            {
                return mRagioneSociale;
            }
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


        /// <summary>
        /// DataInizio and DataFine both name DataDocumento of COGPrimeNoteTeste. DataInizio is the
        /// lower bound with GreatEqual and DataFine the upper bound with LessEqual. Their
        /// DynamicDate defaults are FirstDayOfYear and LastDayOfYear.
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
        [DataParameter(Group = "RecordSelections", FieldName = "DataDocumento", TableName = "COGPrimeNoteTeste", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        public DateTime DataInizio
        {
            get
            {
                return mDataInizio;
            }
            set
            {
                // DateTime equality compares ticks only, so assigning the same instant with a
                // different Kind raises no notification and keeps the stored Kind.
                if (mDataInizio != value)
                {
                    RaiseNotifyPropertyChanging("DataInizio");
                    mDataInizio = value;
                    RaiseNotifyPropertyChanged("DataInizio");
                }
            }
        }


        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
        [DataParameter(Group = "RecordSelections", FieldName = "DataDocumento", TableName = "COGPrimeNoteTeste", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        public DateTime DataFine
        {
            get
            {
                return mDataFine;
            }
            set
            {
                if (mDataFine != value)
                {
                    RaiseNotifyPropertyChanging("DataFine");
                    mDataFine = value;
                    RaiseNotifyPropertyChanged("DataFine");
                }
            }
        }
    }
}
