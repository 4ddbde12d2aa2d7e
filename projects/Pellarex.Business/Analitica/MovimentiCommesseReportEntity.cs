/*
 * Collects the filters for the project-movement report and checks them before use. Registration
 * dates select on ANAMovCommessaTeste, and all other filters select on ANAMovCommessaRighe; each
 * is declared through DataParameter with an operator and IgnoreIfDefault. The two flags go to the
 * formulas group under their own names. Setters raise PropertyChanging and PropertyChanged only
 * when the value actually changes. OnIsValid requires at least one date to be set and each date
 * range to be complete, adding messages to the list it receives.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Common;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Every property here is marked DataMember, including the dates, which are plain properties
    /// rather than overrides.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class MovimentiCommesseReportEntity : InvioMailBaseReportEntity
    {
        /// <summary>
        /// Holds the same text as the DocumentiAperti property name.
        /// </summary>
        public const string DOCUMENTI_APERTI = "DocumentiAperti";

        /// <summary>
        /// The dates start at DateTime.MinValue, the strings at null and the flags at false until a
        /// setter runs.
        /// </summary>
        private DateTime mDallaDataRegistrazione;
        private DateTime mAllaDataRegistrazione;
        private DateTime mDallaDataCompetenza;
        private DateTime mAllaDataCompetenza;
        private String mCommessa;
        private String mSottocommessa;
        private String mCausaleAnalitica;
        private String mLineaProdotto;
        private String mUnitaBusiness;

        private bool mDocumentiAperti;
        private bool mDocumentiParzialmenteChiusi;

        /// <summary>
        /// Inclusive registration range: GreatEqual here and LessEqual on AllaDataRegistrazione,
        /// both on DataReg of ANAMovCommessaTeste. DynamicDate names the first and last day of the
        /// month as the defaults.
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, FieldName = "DataReg", 
            TableName = "ANAMovCommessaTeste", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        public DateTime DallaDataRegistrazione
        {
            get
            {
                return mDallaDataRegistrazione;
            }

            set
            {
                // DateTime inequality compares ticks, so assigning the same instant raises
                // nothing, even if its Kind differs.
                if (mDallaDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DallaDataRegistrazione");
                    mDallaDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DallaDataRegistrazione");
                }
            }
        }
        
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth)]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, FieldName = "DataReg", 
            TableName = "ANAMovCommessaTeste", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        public DateTime AllaDataRegistrazione
        {
            get
            {
                return mAllaDataRegistrazione;
            }

            set
            {
                if (mAllaDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("AllaDataRegistrazione");
                    mAllaDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("AllaDataRegistrazione");
                }
            }
        }

        /// <summary>
        /// Competence range on DataCompetenza of ANAMovCommessaRighe. No DynamicDate default is
        /// declared, so OnIsValid decides whether leaving it unset is acceptable.
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, FieldName = "DataCompetenza", 
            TableName = "ANAMovCommessaRighe", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        public DateTime DallaDataCompetenza
        {
            get
            {
                return mDallaDataCompetenza;
            }

            set
            {
                if (mDallaDataCompetenza != value)
                {
                    RaiseNotifyPropertyChanging("DallaDataCompetenza");
                    mDallaDataCompetenza = value;
                    RaiseNotifyPropertyChanged("DallaDataCompetenza");
                }
            }
        }
        
        /// <summary>
        /// Upper competence bound, LessEqual on the same field. OnIsValid flags it when only one of
        /// the two competence dates is set.
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, FieldName = "DataCompetenza", 
            TableName = "ANAMovCommessaRighe", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        public DateTime AllaDataCompetenza
        {
            get
            {
                return mAllaDataCompetenza;
            }

            set
            {
                if (mAllaDataCompetenza != value)
                {
                    RaiseNotifyPropertyChanging("AllaDataCompetenza");
                    mAllaDataCompetenza = value;
                    RaiseNotifyPropertyChanged("AllaDataCompetenza");
                }
            }
        }

        /// <summary>
        /// Project code, an exact match on CodCommessa. It is flagged separately from
        /// Sottocommessa, so either one can be given without the other.
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, FieldName = "CodCommessa", 
            TableName = "ANAMovCommessaRighe", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public String Commessa
        {
            get
            {
                return mCommessa;
            }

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
        
        /// <summary>
        /// Sub-project code, an exact match on CodSottocommessa in the rows table.
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, FieldName = "CodSottocommessa", 
            TableName = "ANAMovCommessaRighe", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public String Sottocommessa
        {
            get
            {
                return mSottocommessa;
            }

            set
            {
                if (mSottocommessa != value)
                {
                    RaiseNotifyPropertyChanging("Sottocommessa");
                    mSottocommessa = value;
                    RaiseNotifyPropertyChanged("Sottocommessa");
                }
            }
        }
        
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, FieldName = "CodCausaleAnalitica", 
            TableName = "ANAMovCommessaRighe", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public String CausaleAnalitica
        {
            get
            {
                return mCausaleAnalitica;
            }

            set
            {
                if (mCausaleAnalitica != value)
                {
                    RaiseNotifyPropertyChanging("CausaleAnalitica");
                    mCausaleAnalitica = value;
                    RaiseNotifyPropertyChanged("CausaleAnalitica");
                }
            }
        }
        
        /// <summary>
        /// Product line and business unit use the same field names as the cost-centre subclasses,
        /// CodLineaProdotto and CodUnitaBusiness, but on ANAMovCommessaRighe.
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, FieldName = "CodLineaProdotto", 
            TableName = "ANAMovCommessaRighe", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public String LineaProdotto
        {
            get
            {
                return mLineaProdotto;
            }

            set
            {
                if (mLineaProdotto != value)
                {
                    RaiseNotifyPropertyChanging("LineaProdotto");
                    mLineaProdotto = value;
                    RaiseNotifyPropertyChanged("LineaProdotto");
                }
            }
        }
        
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, FieldName = "CodUnitaBusiness", 
            TableName = "ANAMovCommessaRighe", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public String UnitaBusiness
        {
            get
            {
                return mUnitaBusiness;
            }

            set
            {
                if (mUnitaBusiness != value)
                {
                    RaiseNotifyPropertyChanging("UnitaBusiness");
                    mUnitaBusiness = value;
                    RaiseNotifyPropertyChanged("UnitaBusiness");
                }
            }
        }
        
        /// <summary>
        /// Formula flag passed under the name "ChAperti" rather than the property name.
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.FormulasGroup, Name = "ChAperti")]
        public bool DocumentiAperti
        {
            get
            {
                return mDocumentiAperti;
            }

            set
            {
                if (mDocumentiAperti != value)
                {
                    RaiseNotifyPropertyChanging("DocumentiAperti");
                    mDocumentiAperti = value;
                    RaiseNotifyPropertyChanged("DocumentiAperti");
                }
            }
        }
        
        /// <summary>
        /// Passed under the formula name "ChParziali", the same name ConsideraChiusureParziali uses
        /// in the cost-centre entity.
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.FormulasGroup, Name = "ChParziali")]
        public bool DocumentiParzialmenteChiusi
        {
            get
            {
                return mDocumentiParzialmenteChiusi;
            }

            set
            {
                if (mDocumentiParzialmenteChiusi != value)
                {
                    RaiseNotifyPropertyChanging("DocumentiParzialmenteChiusi");
                    mDocumentiParzialmenteChiusi = value;
                    RaiseNotifyPropertyChanged("DocumentiParzialmenteChiusi");
                }
            }
        }

        /// <summary>
        /// Validation only appends MessageItem entries to the given list. Several can be added in
        /// one call, and the method returns nothing.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // This first check fires only when all four dates count as empty according to
            // DBHelper.IsNullDate. It passes no property name, unlike the four checks that follow.
            if (DBHelper.IsNullDate(DallaDataRegistrazione) && DBHelper.IsNullDate(AllaDataRegistrazione) 
                && DBHelper.IsNullDate(DallaDataCompetenza) && DBHelper.IsNullDate(AllaDataCompetenza))
                messageList.Add(new MessageItem("Impostare le Date di Registrazione o le Date di Competenza", -1));

            // Each range is then checked on its own, and a single set bound adds a message naming
            // the missing one. Example: DallaDataRegistrazione set to 1 March,
            // AllaDataRegistrazione empty and both competence dates empty gets past the first
            // check, since not all four are empty. It then adds only the end-date message on
            // AllaDataRegistrazione. A range left fully empty passes as long as the other range
            // has a date.
            if (DBHelper.IsNullDate(DallaDataRegistrazione) && !DBHelper.IsNullDate(AllaDataRegistrazione))
                messageList.Add(new MessageItem("Impostare la Data Registrazione di inizio analisi", -1, nameof(DallaDataRegistrazione)));
                
            if (!DBHelper.IsNullDate(DallaDataRegistrazione) && DBHelper.IsNullDate(AllaDataRegistrazione))
                messageList.Add(new MessageItem("Impostare la Data Registrazione di fine analisi", -1, nameof(AllaDataRegistrazione)));

            if (DBHelper.IsNullDate(DallaDataCompetenza) && !DBHelper.IsNullDate(AllaDataCompetenza))
                messageList.Add(new MessageItem("Impostare la Data Competenza di inizio analisi", -1, nameof(DallaDataCompetenza)));

            // When all four dates are empty, only the first message appears, because each pairwise
            // check needs one bound to be set.
            if (!DBHelper.IsNullDate(DallaDataCompetenza) && DBHelper.IsNullDate(AllaDataCompetenza))
                messageList.Add(new MessageItem("Impostare la Data Competenza di fine analisi", -1, nameof(AllaDataCompetenza)));
        }
    }

}
