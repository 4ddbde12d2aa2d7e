/*
 * Report parameter entity for inspection reports. Its RecordSelections properties filter
 * QLTRapportoCollaudoTesta by report id, report number range, report date range, operator,
 * department and supplier, while StampaDettagliata sits in the Formulas group. Every setter raises
 * a changing notification, stores the value and raises a changed notification, and it does this
 * only when the value actually differs. DmsReportAttachment links the report to the item
 * RapportoCollaudo, keyed by the report id.
 */
#define  Debug


using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;

namespace Pellarex.Qualita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RapportoCollaudoReportEntity : AbstractReportEntity
    {
        public RapportoCollaudoReportEntity()
        {
        }

        /// <summary>
        /// Adds no checks of its own, so validation is whatever the base class does with the
        /// message list.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }

        /// <summary>
        /// Backing field for IdRapporto; it is an int, so it holds 0 until set.
        /// </summary>
        private int mIdRapporto;

        #region Properties
        /// <summary>
        /// This is the only property with MapInputProperty, which takes its value from a source
        /// property named IdRapporto. It is also the key used by DmsReportAttachment.
        /// IgnoreIfDefault is set, and the int default is 0.
        /// </summary>
        [DataParameter(Group = "RecordSelections", Name = "IdRapporto",
            FieldName = "IdRapporto",
            TableName = "QLTRapportoCollaudoTesta",
            IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "IdRapporto")]
        [DataMember()]
        public int IdRapporto
        {
            get { return mIdRapporto; }
            // An equal value fires no events. Otherwise the changing notification goes out before
            // the field changes and the changed one after it, so listeners see the old value first
            // and then the new one.
            set
            {
                if (mIdRapporto != value)
                {
                    RaiseNotifyPropertyChanging("IdRapporto");
                    mIdRapporto = value;
                    RaiseNotifyPropertyChanged("IdRapporto");
                }
            }
        }

        private string mNumeroRapportoDa;
        /// <summary>
        /// NumeroRapportoDa and NumeroRapportoA both target the NumeroRapporto column, one with
        /// GreatEqual and the other with LessEqual, so together they give the lower and upper bound
        /// of a range. For example, Da "R100" and A "R200" bound the range at both ends.
        /// </summary>
        [DataParameter(Group = "RecordSelections", Name = "NumeroRapportoDa",
            FieldName = "NumeroRapporto",
            TableName = "QLTRapportoCollaudoTesta", Operator = Pellarex.EstroAF.Operator.GreatEqual,
            IgnoreIfDefault = true)]
        [DataMember()]
        public String NumeroRapportoDa
        {
            get { return mNumeroRapportoDa; }
            set
            {
                // The string != operator compares contents, not references, so assigning an equal
                // string held in another instance raises nothing.
                if (mNumeroRapportoDa != value)
                {
                    RaiseNotifyPropertyChanging("NumeroRapportoDa");
                    mNumeroRapportoDa = value;
                    RaiseNotifyPropertyChanged("NumeroRapportoDa");
                }
            }
        }

        private string mNumeroRapportoA;
        [DataParameter(Group = "RecordSelections", Name = "NumeroRapportoA",
            FieldName = "NumeroRapporto",
            TableName = "QLTRapportoCollaudoTesta", Operator = Pellarex.EstroAF.Operator.LessEqual,
            IgnoreIfDefault = true)]
        [DataMember()]
        public String NumeroRapportoA
        {
            get { return mNumeroRapportoA; }
            set
            {
                if (mNumeroRapportoA != value)
                {
                    RaiseNotifyPropertyChanging("NumeroRapportoA");
                    mNumeroRapportoA = value;
                    RaiseNotifyPropertyChanged("NumeroRapportoA");
                }
            }
        }

        private DateTime mDataRapportoDa;
        /// <summary>
        /// DataRapportoDa and DataRapportoA form the same pair of bounds on DataRapporto; an unset
        /// DateTime is DateTime.MinValue.
        /// </summary>
        [DataParameter(Group = "RecordSelections", Name = "DataRapportoDa",
            FieldName = "DataRapporto",
            TableName = "QLTRapportoCollaudoTesta", Operator = Pellarex.EstroAF.Operator.GreatEqual,
            IgnoreIfDefault = true)]
        [DataMember()]
        public DateTime DataRapportoDa
        {
            get { return mDataRapportoDa; }
            set
            {
                // DateTime != compares ticks only and ignores Kind, so a Local and a Utc value
                // with the same ticks count as equal and raise no events.
                if (mDataRapportoDa != value)
                {
                    RaiseNotifyPropertyChanging("DataRapportoDa");
                    mDataRapportoDa = value;
                    RaiseNotifyPropertyChanged("DataRapportoDa");
                }
            }
        }

        private DateTime mDataRapportoA;
        [DataParameter(Group = "RecordSelections", Name = "DataRapportoA",
            FieldName = "DataRapporto",
            TableName = "QLTRapportoCollaudoTesta", Operator = Pellarex.EstroAF.Operator.LessEqual,
            IgnoreIfDefault = true)]
        [DataMember()]
        public DateTime DataRapportoA
        {
            get { return mDataRapportoA; }
            set
            {
                if (mDataRapportoA != value)
                {
                    RaiseNotifyPropertyChanging("DataRapportoA");
                    mDataRapportoA = value;
                    RaiseNotifyPropertyChanged("DataRapportoA");
                }
            }
        }

        private string mOperatore;
        [DataParameter(Group = "RecordSelections", Name = "Operatore",
            FieldName = "Operatore",
            TableName = "QLTRapportoCollaudoTesta",
            IgnoreIfDefault = true)]
        [DataMember()]
        public string Operatore
        {
            get { return mOperatore; }
            set
            {
                if (mOperatore != value)
                {
                    RaiseNotifyPropertyChanging("Operatore");
                    mOperatore = value;
                    RaiseNotifyPropertyChanged("Operatore");
                }
            }
        }

        private string mReparto;
        /// <summary>
        /// The parameter name and field are CodReparto even though the property is named Reparto.
        /// </summary>
        [DataParameter(Group = "RecordSelections", Name = "CodReparto",
            FieldName = "CodReparto",
            TableName = "QLTRapportoCollaudoTesta",
            IgnoreIfDefault = true)]
        [DataMember()]
        public string Reparto
        {
            get { return mReparto; }
            set
            {
                if (mReparto != value)
                {
                    RaiseNotifyPropertyChanging("Reparto");
                    mReparto = value;
                    RaiseNotifyPropertyChanged("Reparto");
                }
            }
        }

        private int mIdFornitore;
        [DataParameter(Group = "RecordSelections", Name = "IdFornitore",
            FieldName = "IdFornitore",
            TableName = "QLTRapportoCollaudoTesta",
            IgnoreIfDefault = true)]
        [DataMember()]
        public int IdFornitore
        {
            get { return mIdFornitore; }
            set
            {
                if (mIdFornitore != value)
                {
                    RaiseNotifyPropertyChanging("IdFornitore");
                    mIdFornitore = value;
                    RaiseNotifyPropertyChanged("IdFornitore");
                }
            }
        }
        private bool mStampaDettagliata;
        /// <summary>
        /// It names no field or table, unlike the RecordSelections properties above.
        /// </summary>
        [DataParameter(Group = "Formulas")]
        [DataMember()]
        public bool StampaDettagliata
        {
            get { return mStampaDettagliata; }
            // Same changing, assign, changed sequence as the other setters, written on one line.
            set { if (mStampaDettagliata != value) { RaiseNotifyPropertyChanging("StampaDettagliata"); mStampaDettagliata = value; RaiseNotifyPropertyChanged("StampaDettagliata"); } }
        }

        #endregion

        /// <summary>
        /// PkLink is IdRapporto turned into text; for example IdRapporto 42 gives "42", and an
        /// unset id gives "0".
        /// </summary>
        public override DmsReportAttachment DmsReportAttachment()
        {
            return new DmsReportAttachment { ItemName = "RapportoCollaudo", PkLink = IdRapporto.ToString() };
        }
    }
}
