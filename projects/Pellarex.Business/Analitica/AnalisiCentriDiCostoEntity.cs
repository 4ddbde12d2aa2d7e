/*
 * Holds the selection parameters shared by the cost-centre analysis reports. Each filter property
 * keeps its value in a private field and uses DataParameter to declare which field of
 * ANAMovCdcTesta or ANAMovCdcRighe it compares against, and with which operator. Ranges are
 * written as a GreatEqual and LessEqual pair on the same field. Boolean options go to the formulas
 * group under a given name rather than into record selection. Every setter follows one sequence:
 * compare, raise PropertyChanging, assign, raise PropertyChanged, so nothing is raised when the
 * value does not change.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Entity;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Abstract, so only subclasses such as the Cdc, business-line and product-line entities are
    /// created. The date and analytic-account range properties override members of
    /// AnalisiAnaliticaEntity, and the rest are introduced here.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class AnalisiCentriDiCostoEntity : AnalisiAnaliticaEntity
    {
        /// <summary>
        /// The range bounds start at DateTime.MinValue, the language default, until a setter
        /// assigns them.
        /// </summary>
        private DateTime mDallaDataRegistrazione;
        private DateTime mAllaDataRegistrazione;
        private DateTime mDallaDataCompetenza;
        private DateTime mAllaDataCompetenza;
        /// <summary>
        /// The string filters start as null, which is the default value that the IgnoreIfDefault
        /// flag on their properties refers to.
        /// </summary>
        private String mDalContoAnalitico;
        private String mAlContoAnalitico;
        private String mCentroDiCosto;
        private String mSottocentroDiCosto;
        private String mCausaleAnalitica;
        private String mDalContoContabile;
        private String mAlContoContabile;
        /// <summary>
        /// The flags start false. The first five feed report formulas, while DettaglioConti and
        /// AbilitaGestioneDateValidita carry no DataParameter at all.
        /// </summary>
        private bool mDefinitivi;
        private bool mProvvisori;
        private bool mPNoteProvvisorie;
        private bool mExtracontabili;
        private bool mConsideraChiusureParziali;
        private bool mDettaglioConti;
        private bool mAbilitaGestioneDateValidita;
        
        /// <summary>
        /// Lower bound of the registration-date range, compared with GreatEqual against DataReg in
        /// ANAMovCdcTesta. It pairs with AllaDataRegistrazione, which uses LessEqual on the same
        /// field, so both ends are inclusive: 1 March to 31 March keeps rows dated on either day.
        /// DynamicDate names the first day of the month as its default.
        /// </summary>
        [DynamicDate(DefaultValue= DynamicDateValues.FirstDayOfMonth)]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, FieldName = "DataReg", TableName = "ANAMovCdcTesta", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        public override DateTime DallaDataRegistrazione
        {
            get
            {
                return mDallaDataRegistrazione;
            }

            set
            {
                // DateTime inequality compares ticks only, so a new value that differs just in
                // Kind counts as equal and raises no notification.
                if (mDallaDataRegistrazione != value)
                {
                    // Changing is raised before the assignment and Changed after it, matching the
                    // order every other setter in this class uses.
                    RaiseNotifyPropertyChanging("DallaDataRegistrazione");
                    mDallaDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DallaDataRegistrazione");
                }
            }
        }
        
        /// <summary>
        /// Upper bound of the registration range, LessEqual on DataReg in ANAMovCdcTesta.
        /// DynamicDate names the last day of the month as its default, so the default pair spans
        /// one calendar month.
        /// </summary>
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth)]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, FieldName = "DataReg", TableName = "ANAMovCdcTesta", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        public override DateTime AllaDataRegistrazione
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
        /// Competence dates filter the rows table ANAMovCdcRighe, while registration dates filter
        /// ANAMovCdcTesta. No DynamicDate default is declared for this pair.
        /// </summary>
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, FieldName = "DataCompetenza ", TableName = "ANAMovCdcRighe", 
            Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        public override DateTime DallaDataCompetenza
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
        /// Upper competence bound, LessEqual against the same field as DallaDataCompetenza. Each
        /// bound has its own IgnoreIfDefault flag, so either one can be left unset on its own.
        /// </summary>
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, FieldName = "DataCompetenza ", TableName = "ANAMovCdcRighe", 
            Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        public override DateTime AllaDataCompetenza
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
        /// Analytic-account range: GreatEqual here and LessEqual on AlContoAnalitico, both on
        /// CodContoAnalitico in the rows table. Because each bound is flagged separately, setting
        /// only this one gives an open-ended range from that account upward.
        /// </summary>
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, FieldName = "CodContoAnalitico", TableName = "ANAMovCdcRighe", 
        Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        public override String DalContoAnalitico
        {
            get
            {
                return mDalContoAnalitico;
            }

            set
            {
                if (mDalContoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging("DalContoAnalitico");
                    mDalContoAnalitico = value;
                    RaiseNotifyPropertyChanged("DalContoAnalitico");
                }
            }
        }

        /// <summary>
        /// Upper analytic-account bound, the counterpart of DalContoAnalitico on the same field.
        /// </summary>
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, FieldName = "CodContoAnalitico", TableName = "ANAMovCdcRighe", 
            Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        public override String AlContoAnalitico
        {
            get
            {
                return mAlContoAnalitico;
            }

            set
            {
                if (mAlContoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging("AlContoAnalitico");
                    mAlContoAnalitico = value;
                    RaiseNotifyPropertyChanged("AlContoAnalitico");
                }
            }
        }
        
        /// <summary>
        /// Exact-match filter on CodCdc in the rows table. Unlike the overridden range properties,
        /// it declares DataMember in this class.
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, FieldName = "CodCdc", TableName = "ANAMovCdcRighe", 
            Operator = Operator.Equal, IgnoreIfDefault = true)]
        public String CentroDiCosto
        {
            get
            {
                return mCentroDiCosto;
            }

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
        /// Sub-centre exact-match filter on CodSottoCdc. It is independent of CentroDiCosto, so
        /// either one can be set without the other.
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, FieldName = "CodSottoCdc", TableName = "ANAMovCdcRighe", 
            Operator = Operator.Equal, IgnoreIfDefault = true)]
        public String SottocentroDiCosto
        {
            get
            {
                return mSottocentroDiCosto;
            }

            set
            {
                if (mSottocentroDiCosto != value)
                {
                    RaiseNotifyPropertyChanging("SottocentroDiCosto");
                    mSottocentroDiCosto = value;
                    RaiseNotifyPropertyChanged("SottocentroDiCosto");
                }
            }
        }
        
        /// <summary>
        /// Analytic reason filter, an exact match on CodCausaleAnalitica in ANAMovCdcRighe.
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, FieldName = "CodCausaleAnalitica", 
            TableName = "ANAMovCdcRighe", Operator = Operator.Equal, IgnoreIfDefault = true)]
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
        /// General-ledger account range on CodConto of ANAMovCdcTesta, the header table, while the
        /// analytic-account range uses the rows table.
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, FieldName = "CodConto", TableName = "ANAMovCdcTesta", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        public String DalContoContabile
        {
            get
            {
                return mDalContoContabile;
            }

            set
            {
                if (mDalContoContabile != value)
                {
                    RaiseNotifyPropertyChanging("DalContoContabile");
                    mDalContoContabile = value;
                    RaiseNotifyPropertyChanged("DalContoContabile");
                }
            }
        }
        
        /// <summary>
        /// Upper general-ledger bound, LessEqual on the same CodConto field.
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, FieldName = "CodConto", TableName = "ANAMovCdcTesta", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        public String AlContoContabile
        {
            get
            {
                return mAlContoContabile;
            }

            set
            {
                if (mAlContoContabile != value)
                {
                    RaiseNotifyPropertyChanging("AlContoContabile");
                    mAlContoContabile = value;
                    RaiseNotifyPropertyChanged("AlContoContabile");
                }
            }
        }
        
        /// <summary>
        /// Read-only and fixed at false. It is declared as an Equal selection on Rettifica without
        /// IgnoreIfDefault, unlike every other selection here. It also has no DataMember, so
        /// DataContractSerializer leaves it out.
        /// </summary>
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, FieldName = "Rettifica", TableName = "ANAMovCdcRighe", Operator = Operator.Equal)]
        public bool Rettifica
        {
            get
            {
                return false;
            }
        }
        
        /// <summary>
        /// Each formula flag is passed under the Name in its attribute rather than through a table
        /// field. Definitivi, Provvisori, PNoteProvvisorie and Extracontabili each use their own
        /// property name.
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.FormulasGroup, Name = "Definitivi")]
        public bool Definitivi
        {
            get
            {
                return mDefinitivi;
            }

            set
            {
                if (mDefinitivi != value)
                {
                    RaiseNotifyPropertyChanging("Definitivi");
                    mDefinitivi = value;
                    RaiseNotifyPropertyChanged("Definitivi");
                }
            }
        }

        
        [DataMember]
        [DataParameter(Group = DataParameter.FormulasGroup, Name= "Provvisori")]
        public bool Provvisori
        {
            get
            {
                return mProvvisori;
            }

            set
            {
                if (mProvvisori != value)
                {
                    RaiseNotifyPropertyChanging("Provvisori");
                    mProvvisori = value;
                    RaiseNotifyPropertyChanged("Provvisori");
                }
            }
        }
        
        [DataMember]
        [DataParameter(Group = DataParameter.FormulasGroup, Name = "PNoteProvvisorie")]
        public bool PNoteProvvisorie
        {
            get
            {
                return mPNoteProvvisorie;
            }

            set
            {
                if (mPNoteProvvisorie != value)
                {
                    RaiseNotifyPropertyChanging("PNoteProvvisorie");
                    mPNoteProvvisorie = value;
                    RaiseNotifyPropertyChanged("PNoteProvvisorie");
                }
            }
        }
        
        [DataMember]
        [DataParameter(Group = DataParameter.FormulasGroup, Name = "Extracontabili")]
        public bool Extracontabili
        {
            get
            {
                return mExtracontabili;
            }

            set
            {
                if (mExtracontabili != value)
                {
                    RaiseNotifyPropertyChanging("Extracontabili");
                    mExtracontabili = value;
                    RaiseNotifyPropertyChanged("Extracontabili");
                }
            }
        }
        
        /// <summary>
        /// The formula name here is "ChParziali", not the property name, so the property and the
        /// report formula are linked only by that string.
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.FormulasGroup, Name = "ChParziali")]
        public bool ConsideraChiusureParziali
        {
            get
            {
                return mConsideraChiusureParziali;
            }

            set
            {
                if (mConsideraChiusureParziali != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraChiusureParziali");
                    mConsideraChiusureParziali = value;
                    RaiseNotifyPropertyChanged("ConsideraChiusureParziali");
                }
            }
        }

        /// <summary>
        /// No DataParameter, so this is neither a selection nor a formula.
        /// AnalisiCdcEntity.FetchReportSource reads it to choose between the "AnalisiCdc" and
        /// "AnalisiCdcAltro" report sources.
        /// </summary>
        [DataMember]
        public bool DettaglioConti
        {
            get
            {
                return mDettaglioConti;
            }

            set
            {
                if (mDettaglioConti != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioConti");
                    mDettaglioConti = value;
                    RaiseNotifyPropertyChanged("DettaglioConti");
                }
            }
        }
        
        /// <summary>
        /// Serialized through DataMember but carries no DataParameter, so it is neither a record
        /// selection nor a formula value.
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneDateValidita
        {
            get
            {
                return mAbilitaGestioneDateValidita;
            }

            set
            {
                if (mAbilitaGestioneDateValidita != value)
                {
                    RaiseNotifyPropertyChanging("AbilitaGestioneDateValidita");
                    mAbilitaGestioneDateValidita = value;
                    RaiseNotifyPropertyChanged("AbilitaGestioneDateValidita");
                }
            }
        }
        
    }


}
