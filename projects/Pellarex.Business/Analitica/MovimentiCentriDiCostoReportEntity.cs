/*
 * Collects the filters for a cost-centre movements report and checks that usable date ranges were
 * given. Each selection property maps through DataParameter to a field of the header table
 * (registration date) or of the row table (competence date and codes). GreatEqual and LessEqual
 * form the lower and upper bound of a range, and Equal is used for codes. IgnoreIfDefault marks a
 * filter to be dropped when left at its default. Two flags go to the "Formulas" group instead.
 * OnIsValid overrides the inherited checks without calling them and adds messages for missing or
 * half-filled ranges.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class MovimentiCentriDiCostoReportEntity : InvioMailBaseReportEntity
    {
        /// <summary>
        /// Lower bound on ANAMovCdcTesta.DataReg, with a dynamic default of the first day of the
        /// month; AllaDataRegistrazione defaults to the last day, so the two defaults pair up as
        /// one month.
        /// </summary>
        private DateTime mDallaDataRegistrazione;
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "DataReg", TableName ="ANAMovCdcTesta",Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        public DateTime DallaDataRegistrazione
        {
            get { return mDallaDataRegistrazione; }
            set { if (mDallaDataRegistrazione != value) { RaiseNotifyPropertyChanging("DallaDataRegistrazione"); mDallaDataRegistrazione = value; RaiseNotifyPropertyChanged("DallaDataRegistrazione"); } }
        }

        private DateTime mAllaDataRegistrazione;
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "DataReg", TableName = "ANAMovCdcTesta", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth)]
        public DateTime AllaDataRegistrazione
        {
            get { return mAllaDataRegistrazione; }
            set { if (mAllaDataRegistrazione != value) { RaiseNotifyPropertyChanging("AllaDataRegistrazione"); mAllaDataRegistrazione = value; RaiseNotifyPropertyChanged("AllaDataRegistrazione"); } }
        }

        /// <summary>
        /// The competence dates filter the row table and have no dynamic default, so they stay
        /// empty unless set and are then marked to be ignored as filters.
        /// </summary>
        private DateTime mDallaDataCompetenza;
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "DataCompetenza", TableName = "ANAMovCdcRighe", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        public DateTime DallaDataCompetenza
        {
            get { return mDallaDataCompetenza; }
            set { if (mDallaDataCompetenza != value) { RaiseNotifyPropertyChanging("DallaDataCompetenza"); mDallaDataCompetenza = value; RaiseNotifyPropertyChanged("DallaDataCompetenza"); } }
        }

        private DateTime mAllaDataCompetenza;
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "DataCompetenza", TableName = "ANAMovCdcRighe", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        public DateTime AllaDataCompetenza
        {
            get { return mAllaDataCompetenza; }
            set { if (mAllaDataCompetenza != value) { RaiseNotifyPropertyChanging("AllaDataCompetenza"); mAllaDataCompetenza = value; RaiseNotifyPropertyChanged("AllaDataCompetenza"); } }
        }

        /// <summary>
        /// Each code is matched by equality on ANAMovCdcRighe, and IgnoreIfDefault lets an unset
        /// code drop out of the selection.
        /// </summary>
        private string mCentroDiCosto;
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "CodCdc", TableName = "ANAMovCdcRighe", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string CentroDiCosto
        {
            get { return mCentroDiCosto; }
            set { if (mCentroDiCosto != value) { RaiseNotifyPropertyChanging("CentroDiCosto"); mCentroDiCosto = value; RaiseNotifyPropertyChanged("CentroDiCosto"); } }
        }

        private string mSottocentroDiCosto;
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "CodSottoCdc", TableName = "ANAMovCdcRighe", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string SottocentroDiCosto
        {
            get { return mSottocentroDiCosto; }
            set { if (mSottocentroDiCosto != value) { RaiseNotifyPropertyChanging("SottocentroDiCosto"); mSottocentroDiCosto = value; RaiseNotifyPropertyChanged("SottocentroDiCosto"); } }
        }

        private string mCausaleAnalitica;
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "CodCausaleAnalitica", TableName = "ANAMovCdcRighe", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string CausaleAnalitica
        {
            get { return mCausaleAnalitica; }
            set { if (mCausaleAnalitica != value) { RaiseNotifyPropertyChanging("CausaleAnalitica"); mCausaleAnalitica = value; RaiseNotifyPropertyChanged("CausaleAnalitica"); } }
        }

        private string mLineaProdotto;
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "CodLineaProdotto", TableName = "ANAMovCdcRighe", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string LineaProdotto
        {
            get { return mLineaProdotto; }
            set { if (mLineaProdotto != value) { RaiseNotifyPropertyChanging("LineaProdotto"); mLineaProdotto = value; RaiseNotifyPropertyChanged("LineaProdotto"); } }
        }

        private string mUnitaBusiness;
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "CodUnitaBusiness", TableName = "ANAMovCdcRighe", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string UnitaBusiness
        {
            get { return mUnitaBusiness; }
            set { if (mUnitaBusiness != value) { RaiseNotifyPropertyChanging("UnitaBusiness"); mUnitaBusiness = value; RaiseNotifyPropertyChanged("UnitaBusiness"); } }
        }

        /// <summary>
        /// Read-only and always false, so every report selects only rows whose Rettifica field
        /// equals false. It has no DataMember, so it is not serialized, and it lacks
        /// IgnoreIfDefault, so it is not marked to be skipped even though false is the default
        /// value.
        /// </summary>
        [DataParameter(Group = "RecordSelections", FieldName = "Rettifica", TableName = "ANAMovCdcRighe", Operator = Operator.Equal)]
        public bool Rettifica
        {
            get { return false; }
        }

        /// <summary>
        /// Passed to the "Formulas" group as "ChAperti" rather than as a record selection.
        /// </summary>
        private bool mDocumentiAperti;
        [DataMember]
        [DataParameter(Group ="Formulas", Name = "ChAperti")]
        public bool DocumentiAperti
        {
            get { return mDocumentiAperti; }
            set { if (mDocumentiAperti != value) { RaiseNotifyPropertyChanging("DocumentiAperti"); mDocumentiAperti = value; RaiseNotifyPropertyChanged("DocumentiAperti"); } }
        }

        /// <summary>
        /// Sent to the "Formulas" group as "ChParziali".
        /// </summary>
        private bool mDocumentiParzialmenteChiusi;
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "ChParziali")]
        public bool DocumentiParzialmenteChiusi
        {
            get { return mDocumentiParzialmenteChiusi; }
            set { if (mDocumentiParzialmenteChiusi != value) { RaiseNotifyPropertyChanging("DocumentiParzialmenteChiusi"); mDocumentiParzialmenteChiusi = value; RaiseNotifyPropertyChanged("DocumentiParzialmenteChiusi"); } }
        }

        /// <summary>
        /// Five independent checks, each adding at most one message, so several can appear
        /// together. With registration from 1 March and no end date, only the "fine analisi"
        /// message keyed to AllaDataRegistrazione is added. With all four dates empty, only the
        /// general message is added, because each half-range check needs one side set.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (DBHelper.IsNullDate(DallaDataRegistrazione) && DBHelper.IsNullDate(AllaDataRegistrazione)
                && DBHelper.IsNullDate(DallaDataCompetenza) && DBHelper.IsNullDate(AllaDataCompetenza))
            {
                // Setting any one of the four dates avoids this message; the checks below then
                // catch a range left half filled.
                messageList.Add(new MessageItem("Impostare le Date di Registrazione o le Date di Competenza", -1));
            }

            // The next four checks each report a range with only one end set, naming the missing
            // property so the message can be tied to that field.
            if (DBHelper.IsNullDate(DallaDataRegistrazione) && !DBHelper.IsNullDate(AllaDataRegistrazione))
            {
                messageList.Add(new MessageItem("Impostare la Data Registrazione di inizio analisi", -1, "DallaDataRegistrazione"));
            }

            if (!DBHelper.IsNullDate(DallaDataRegistrazione) && DBHelper.IsNullDate(AllaDataRegistrazione))
            {
                messageList.Add(new MessageItem("Impostare la Data Registrazione di fine analisi", -1, "AllaDataRegistrazione"));
            }

            if (DBHelper.IsNullDate(DallaDataCompetenza) && !DBHelper.IsNullDate(AllaDataCompetenza))
            {
                messageList.Add(new MessageItem("Impostare la Data Competenza di inizio analisi", -1, "DallaDataCompetenza"));
            }

            if (!DBHelper.IsNullDate(DallaDataCompetenza) && DBHelper.IsNullDate(AllaDataCompetenza))
            {
                messageList.Add(new MessageItem("Impostare la Data Competenza di fine analisi", -1, "AllaDataCompetenza"));
            }
        }
    }
}
