/*
 * Holds the parameters for the analytic ledger card report as a serializable data contract. Each
 * value lives in a private field behind a property whose setter raises change notifications. The
 * attributes on each property tell the reporting layer how to use it. Most become record-selection
 * filters on four tables: accounts on the entry rows, dates on the entry headers, and job and cost
 * centre on the analytic tables. The boolean flags become named report formulas instead. No call
 * order is required: callers set the properties they need and leave the rest at their defaults.
 */
using System;

using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Parameters for the analytic ledger card. Each range becomes a record-selection filter on the
    /// named table. IgnoreIfDefault drops a bound left at its default, so setting only one bound
    /// gives an open-ended range.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SchedaContabileAnaliticaEntity : InvioMailBaseReportEntity
    {
        #region Parameters

        /// <summary>
        /// Stays null until set. With IgnoreIfDefault, null means there is no lower account bound.
        /// </summary>
        private String mContoContabileDal;

        /// <summary>
        /// With ContoContabileAl, this gives CodConto &gt;= from and &lt;= to, inclusive at both
        /// ends. A null account leaves this bound out.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "RecordSelections", FieldName = "CodConto", TableName = "COGPrimeNoteRCont", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        public String ContoContabileDal
        {
            get { return mContoContabileDal; }
            set
            {
                // Notifications fire only on a real change. Assigning the same account again
                // raises no events. Strings compare by value here, not by reference.
                if (mContoContabileDal != value)
                {
                    // Changing is raised before the assignment, so listeners still read the old
                    // value. Changed is raised after it, so they read the new one. Keep this order
                    // if the setter is edited.
                    RaiseNotifyPropertyChanging("ContoContabileDal");
                    mContoContabileDal = value;
                    RaiseNotifyPropertyChanged("ContoContabileDal");
                }
            }
        }

        private String mContoContabileAl;

        /// <summary>
        /// Uses the same FieldName and TableName as ContoContabileDal, and only the Operator
        /// differs. For example, with Dal = "100" and Al left null, only CodConto &gt;= "100" is
        /// applied, so the range is open at the top.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "RecordSelections", FieldName = "CodConto", TableName = "COGPrimeNoteRCont", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        public String ContoContabileAl
        {
            get { return mContoContabileAl; }
            set
            {
                if (mContoContabileAl != value)
                {
                    RaiseNotifyPropertyChanging("ContoContabileAl");
                    mContoContabileAl = value;
                    RaiseNotifyPropertyChanged("ContoContabileAl");
                }
            }
        }

        /// <summary>
        /// A DateTime cannot be null. An unset date stays at default(DateTime), which is the value
        /// that IgnoreIfDefault tests against.
        /// </summary>
        private DateTime mDataRegistrazioneDa;

        /// <summary>
        /// Inclusive registration-date range on the entry headers. When unset, it defaults to the
        /// current month through DynamicDate.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "RecordSelections", FieldName = "DataRegistrazione", TableName = "COGPrimeNoteTeste", Operator = Operator.GreatEqual, IgnoreIfDefault = true), DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        public DateTime DataRegistrazioneDa
        {
            get { return mDataRegistrazioneDa; }
            set
            {
                // DateTime inequality compares ticks only. Setting the same instant with a
                // different Kind raises no notification.
                if (mDataRegistrazioneDa != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneDa");
                    mDataRegistrazioneDa = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneDa");
                }
            }
        }

        private DateTime mDataRegistrazioneA;

        /// <summary>
        /// Uses the same field and table as DataRegistrazioneDa, with LessEqual, so a record dated
        /// exactly on this bound is included.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "RecordSelections", FieldName = "DataRegistrazione", TableName = "COGPrimeNoteTeste", Operator = Operator.LessEqual, IgnoreIfDefault = true), DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth)]
        public DateTime DataRegistrazioneA
        {
            get { return mDataRegistrazioneA; }
            set
            {
                if (mDataRegistrazioneA != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneA");
                    mDataRegistrazioneA = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneA");
                }
            }
        }

        /// <summary>
        /// Starts at default(DateTime), like the registration dates, but no DynamicDate attribute
        /// replaces it.
        /// </summary>
        private DateTime mDataCompetenzaDa;

        /// <summary>
        /// Competence dates have no DynamicDate default. They stay at the default value, so the
        /// filter is dropped unless the caller sets them.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "RecordSelections", FieldName = "DataCompetenza", TableName = "COGPrimeNoteTeste", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        public DateTime DataCompetenzaDa
        {
            get { return mDataCompetenzaDa; }
            set
            {
                if (mDataCompetenzaDa != value)
                {
                    RaiseNotifyPropertyChanging("DataCompetenzaDa");
                    mDataCompetenzaDa = value;
                    RaiseNotifyPropertyChanged("DataCompetenzaDa");
                }
            }
        }

        private DateTime mDataCompetenzaA;

        /// <summary>
        /// Setting only DataCompetenzaA leaves DataCompetenzaDa at its default, so only
        /// DataCompetenza &lt;= A is applied.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "RecordSelections", FieldName = "DataCompetenza", TableName = "COGPrimeNoteTeste", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        public DateTime DataCompetenzaA
        {
            get { return mDataCompetenzaA; }
            set
            {
                if (mDataCompetenzaA != value)
                {
                    RaiseNotifyPropertyChanging("DataCompetenzaA");
                    mDataCompetenzaA = value;
                    RaiseNotifyPropertyChanged("DataCompetenzaA");
                }
            }
        }

        /// <summary>
        /// Null until set, so no job filter is applied by default.
        /// </summary>
        private string mCommessa;
        /// <summary>
        /// Exact match on the job of the analytic movement rows. CentroDiCosto below matches CodCdc
        /// on ANACentriCosto in the same way.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "RecordSelections", FieldName = "CodCommessa", TableName = "ANAMovCommessaRighe", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string Commessa
        {
            get { return mCommessa; }
            set
            {
                if (mCommessa != value)
                {
                    RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        private string mCentroDiCosto;

        /// <summary>
        /// Can be set together with Commessa. The two attributes name different tables,
        /// ANACentriCosto and ANAMovCommessaRighe.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "RecordSelections", FieldName = "CodCdc", TableName = "ANACentriCosto", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string CentroDiCosto
        {
            get { return mCentroDiCosto; }
            set
            {
                if (mCentroDiCosto != value)
                {
                    RaiseNotifyPropertyChanging("CentroDiCosto");
                    mCentroDiCosto = value;
                    RaiseNotifyPropertyChanged("CentroDiCosto");
                }
            }
        }
        
        /// <summary>
        /// Starts false. Unlike the filter attributes, the formula attributes set no
        /// IgnoreIfDefault.
        /// </summary>
        private bool mStampaDettagliata;
        
        /// <summary>
        /// The flags from here down are report formulas, not record filters. Their formula names
        /// (Dettaglio, IncludiAperture, IncludiChiusure) differ from the property names.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Formulas", Name = "Dettaglio")]
        public bool StampaDettagliata
        {
            // The report sees this value as Dettaglio because the formula name comes from the
            // attribute's Name. Renaming the property keeps that binding. It does change the
            // serialized member name, since DataMember sets no Name.
            get { return mStampaDettagliata; }
            set
            {
                if (mStampaDettagliata != value)
                {
                    RaiseNotifyPropertyChanging("StampaDettagliata");
                    mStampaDettagliata = value;
                    RaiseNotifyPropertyChanged("StampaDettagliata");
                }
            }
        }
        
        private bool mSoloRegistrazioniSquadrate;
        
        /// <summary>
        /// Here Name repeats the property name explicitly, so renaming the property still leaves
        /// the formula name as it is.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Formulas", Name = "SoloRegistrazioniSquadrate")]
        public bool SoloRegistrazioniSquadrate
        {
            get { return mSoloRegistrazioniSquadrate; }
            set
            {
                if (mSoloRegistrazioniSquadrate != value)
                {
                    RaiseNotifyPropertyChanging("SoloRegistrazioniSquadrate");
                    mSoloRegistrazioniSquadrate = value;
                    RaiseNotifyPropertyChanged("SoloRegistrazioniSquadrate");
                }
            }
        }
        
        private bool mApertureIncluse;
        
        /// <summary>
        /// Bound to the IncludiAperture formula. The report matches that name, not ApertureIncluse.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Formulas", Name = "IncludiAperture")]
        public bool ApertureIncluse
        {
            get { return mApertureIncluse; }
            set
            {
                if (mApertureIncluse != value)
                {
                    RaiseNotifyPropertyChanging("ApertureIncluse");
                    mApertureIncluse = value;
                    RaiseNotifyPropertyChanged("ApertureIncluse");
                }
            }
        }
        
        private bool mChiusureIncluse;
        
        /// <summary>
        /// Bound to IncludiChiusure. It has the same shape as ApertureIncluse, so the two flags can
        /// be set independently of each other.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Formulas", Name = "IncludiChiusure")]
        public bool ChiusureIncluse
        {
            get { return mChiusureIncluse; }
            set
            {
                // Like every setter here, it skips both events when the new flag equals the
                // current one.
                if (mChiusureIncluse != value)
                {
                    RaiseNotifyPropertyChanging("ChiusureIncluse");
                    mChiusureIncluse = value;
                    RaiseNotifyPropertyChanged("ChiusureIncluse");
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds no checks and does not call the base. A reversed account or date range is passed to
        /// the report as it is.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        #endregion
    }
}
