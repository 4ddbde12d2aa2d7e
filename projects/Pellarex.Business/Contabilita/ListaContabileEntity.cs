/*
 * Holds the selection criteria for an accounting list report and keeps every change observable
 * through changing/changed notifications. Attributes on each property tell the surrounding
 * framework how to use it: as a range bound on a table column, as a value in the "Formulas" group,
 * or as a value linked to a source property. Pairs of "Da"/"A" properties form inclusive ranges,
 * with ">=" on the start and "<=" on the end. OnIsValid checks that at least one date range is
 * given and that no range is half-filled. ImpostaDefault reads ConsideraProvvisorie, so that flag
 * must be set before it is called.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// The class adds no behaviour beyond its properties, the validation override and
    /// ImpostaDefault. Serialization and mailing come from InvioMailBaseReportEntity.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class ListaContabileEntity: InvioMailBaseReportEntity
    {
        private ObservableList<RigaCausaleContabile> mCausaliContabiliElenco;
        private string mCausaleContabile;
        /// <summary>
        /// Two inclusive ranges, on registration date and on competence date, each bound to a
        /// column of COGPrimeNoteTeste.
        /// </summary>
        private DateTime mDataRegistrazioneDa, mDataRegistrazioneA;
        private DateTime mDataCompetenzaDa, mDataCompetenzaA;
        /// <summary>
        /// Compared for equality with COGCausaliContabili.IdTipoMovimento, so the value 0 means no
        /// filter on movement type.
        /// </summary>
        private short mTipiMovimenti;
        /// <summary>
        /// The bounds are kept as text, not numbers, and each is limited to 20 characters by
        /// StringLen.
        /// </summary>
        private string mNumeroPrimaNotaDa, mNumeroPrimaNotaA;
        private int mNumeroProtocolloDa, mNumeroProtocolloA;
        private TipoPrimaNota mTipoPrimeNote;
        /// <summary>
        /// These two flags go to the "Formulas" parameter group, not to the record selection.
        /// </summary>
        private bool mCastellettoIva, mSquadrate;
        private bool mRettifica;
        /// <summary>
        /// These flags and mContabile are switched on together by ImpostaDefault.
        /// </summary>
        private bool mIvaVendite, mIvaAcquisti, mIvaCorrispettivi;
        private bool mContabile;
        /// <summary>
        /// Each section code goes to the "Formulas" group under its own property name, since no
        /// Name is given.
        /// </summary>
        private string mSezionaleIvaVendite, mSezionaleIvaAcquisti, mSezionaleIvaCorrispettivi, mSezionaleContabile;
        private short mEsercizio;
        private DateTime mUltimaModificaDa, mUltimaModificaA;

        public ListaContabileEntity() : base()
        {

        }

        /// <summary>
        /// Assigning the same list instance again raises no notification. Because the setter
        /// compares references, changes made inside the list do not pass through it.
        /// </summary>
        [DataMember]
        public ObservableList<RigaCausaleContabile> CausaliContabiliElenco
        {
            get
            {
                return mCausaliContabiliElenco;
            }
            set
            {
                // Every setter in this class follows the same pattern. If the value is unchanged,
                // it returns without notifying anything. A string that is equal by value counts as
                // unchanged.
                if (mCausaliContabiliElenco != value)
                {
                    // Changing is raised while the old value is still stored, and Changed only
                    // after the field holds the new one. A listener therefore sees the value
                    // before and after the change.
                    RaiseNotifyPropertyChanging("CausaliContabiliElenco");
                    mCausaliContabiliElenco = value;
                    RaiseNotifyPropertyChanged("CausaliContabiliElenco");
                }
            }
        }

        /// <summary>
        /// This property has only a source mapping and no DataParameter, so it does not take part
        /// in the RecordSelections filter as declared.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "CausaleContabile")]
        public string CausaleContabile
        {
            get
            {
                return mCausaleContabile;
            }
            set
            {
                if (mCausaleContabile != value)
                {
                    RaiseNotifyPropertyChanging("CausaleContabile");
                    mCausaleContabile = value;
                    RaiseNotifyPropertyChanged("CausaleContabile");
                }
            }
        }

        /// <summary>
        /// This is the lower bound of the registration-date range, declared as DataRegistrazione
        /// &gt;= value on COGPrimeNoteTeste. With IgnoreIfDefault, an unset value adds no
        /// condition. Its dynamic default is the first day of the month.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "DataRegistrazione", TableName = "COGPrimeNoteTeste", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "DataRegistrazione")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        public DateTime DataRegistrazioneDa
        {
            get
            {
                return mDataRegistrazioneDa;
            }
            set
            {
                if (mDataRegistrazioneDa != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneDa");
                    mDataRegistrazioneDa = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneDa");
                }
            }
        }

        /// <summary>
        /// This is the upper bound, paired with DataRegistrazioneDa. For example, first and last
        /// day of the month select that whole month inclusive, because the operators are &gt;= and
        /// &lt;=.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "DataRegistrazione", TableName = "COGPrimeNoteTeste", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "DataRegistrazione")]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth)]
        public DateTime DataRegistrazioneA
        {
            get
            {
                return mDataRegistrazioneA;
            }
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
        /// Both competence bounds default dynamically to MinDate, so by default they apply no
        /// filter. Registration dates are therefore the only range on by default.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "DataCompetenza", TableName = "COGPrimeNoteTeste", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "DataCompetenzaContabile")]
        [DynamicDate(DefaultValue = DynamicDateValues.MinDate)]
        public DateTime DataCompetenzaDa
        {
            get
            {
                return mDataCompetenzaDa;
            }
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

        /// <summary>
        /// This is the upper competence bound, DataCompetenza &lt;= value. Like the lower bound, it
        /// is linked to the source property DataCompetenzaContabile.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "DataCompetenza", TableName = "COGPrimeNoteTeste", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "DataCompetenzaContabile")]
        [DynamicDate(DefaultValue = DynamicDateValues.MinDate)]
        public DateTime DataCompetenzaA
        {
            get
            {
                return mDataCompetenzaA;
            }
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
        /// With IgnoreIfDefault and equality against IdTipoMovimento, the value 0 leaves all
        /// movement types in.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "IdTipoMovimento", TableName = "COGCausaliContabili", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public short TipiMovimenti
        {
            get
            {
                return mTipiMovimenti;
            }
            set
            {
                if (mTipiMovimenti != value)
                {
                    RaiseNotifyPropertyChanging("TipiMovimenti");
                    mTipiMovimenti = value;
                    RaiseNotifyPropertyChanged("TipiMovimenti");
                }
            }
        }

        /// <summary>
        /// This is the start of the document-number range. It has no DataParameter, unlike the date
        /// ranges.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "NumeroDocumento")]
        [StringLen(20)]
        public string NumeroPrimaNotaDa
        {
            get
            {
                return mNumeroPrimaNotaDa;
            }
            set
            {
                if (mNumeroPrimaNotaDa != value)
                {
                    RaiseNotifyPropertyChanging("NumeroPrimaNotaDa");
                    mNumeroPrimaNotaDa = value;
                    RaiseNotifyPropertyChanged("NumeroPrimaNotaDa");
                }
            }
        }

        [DataMember]
        [MapInputProperty(SourcePropertyName = "NumeroDocumento")]
        [StringLen(20)]
        public string NumeroPrimaNotaA
        {
            get
            {
                return mNumeroPrimaNotaA;
            }
            set
            {
                if (mNumeroPrimaNotaA != value)
                {
                    RaiseNotifyPropertyChanging("NumeroPrimaNotaA");
                    mNumeroPrimaNotaA = value;
                    RaiseNotifyPropertyChanged("NumeroPrimaNotaA");
                }
            }
        }

        /// <summary>
        /// These integer bounds are linked to the source property Protocollo. Like the document
        /// numbers, they carry no DataParameter.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Protocollo")]
        public int NumeroProtocolloDa
        {
            get
            {
                return mNumeroProtocolloDa;
            }
            set
            {
                if (mNumeroProtocolloDa != value)
                {
                    RaiseNotifyPropertyChanging("NumeroProtocolloDa");
                    mNumeroProtocolloDa = value;
                    RaiseNotifyPropertyChanged("NumeroProtocolloDa");
                }
            }
        }

        [DataMember]
        [MapInputProperty(SourcePropertyName = "Protocollo")]
        public int NumeroProtocolloA
        {
            get
            {
                return mNumeroProtocolloA;
            }
            set
            {
                if (mNumeroProtocolloA != value)
                {
                    RaiseNotifyPropertyChanging("NumeroProtocolloA");
                    mNumeroProtocolloA = value;
                    RaiseNotifyPropertyChanged("NumeroProtocolloA");
                }
            }
        }

        /// <summary>
        /// ImpostaDefault sets this to Tutte when ConsideraProvvisorie is true, and otherwise to
        /// Definitiva.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "TipoPrimaNotaProvvDefinitiva")]
        public TipoPrimaNota TipoPrimeNote
        {
            get
            {
                return mTipoPrimeNote;
            }
            set
            {
                if (mTipoPrimeNote != value)
                {
                    RaiseNotifyPropertyChanging("TipoPrimeNote");
                    mTipoPrimeNote = value;
                    RaiseNotifyPropertyChanged("TipoPrimeNote");
                }
            }
        }

        /// <summary>
        /// This is published to the "Formulas" group under the name SezioneIva, which differs from
        /// the property name. Renaming the property alone leaves that parameter name as it is.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "SezioneIva")]
        public bool CastellettoIva
        {
            get
            {
                return mCastellettoIva;
            }
            set
            {
                if (mCastellettoIva != value)
                {
                    RaiseNotifyPropertyChanging("CastellettoIva");
                    mCastellettoIva = value;
                    RaiseNotifyPropertyChanged("CastellettoIva");
                }
            }
        }

        /// <summary>
        /// This is published to the "Formulas" group under the name CkbSquadrate.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "CkbSquadrate")]
        public bool Squadrate
        {
            get
            {
                return mSquadrate;
            }
            set
            {
                if (mSquadrate != value)
                {
                    RaiseNotifyPropertyChanging("Squadrate");
                    mSquadrate = value;
                    RaiseNotifyPropertyChanged("Squadrate");
                }
            }
        }

        [DataMember]
        [MapInputProperty(SourcePropertyName = "Rettifica")]
        public bool Rettifica
        {
            get
            {
                return mRettifica;
            }
            set
            {
                if (mRettifica != value)
                {
                    RaiseNotifyPropertyChanging("Rettifica");
                    mRettifica = value;
                    RaiseNotifyPropertyChanged("Rettifica");
                }
            }
        }

        /// <summary>
        /// This flag and the next three have only DataMember and no binding attributes.
        /// ImpostaDefault sets all four to true.
        /// </summary>
        [DataMember]
        public bool IvaVendite
        {
            get
            {
                return mIvaVendite;
            }
            set
            {
                if (mIvaVendite != value)
                {
                    RaiseNotifyPropertyChanging("IvaVendite");
                    mIvaVendite = value;
                    RaiseNotifyPropertyChanged("IvaVendite");
                }
            }
        }

        [DataMember]
        public bool IvaAcquisti
        {
            get
            {
                return mIvaAcquisti;
            }
            set
            {
                if (mIvaAcquisti != value)
                {
                    RaiseNotifyPropertyChanging("IvaAcquisti");
                    mIvaAcquisti = value;
                    RaiseNotifyPropertyChanged("IvaAcquisti");
                }
            }
        }

        [DataMember]
        public bool IvaCorrispettivi
        {
            get
            {
                return mIvaCorrispettivi;
            }
            set
            {
                if (mIvaCorrispettivi != value)
                {
                    RaiseNotifyPropertyChanging("IvaCorrispettivi");
                    mIvaCorrispettivi = value;
                    RaiseNotifyPropertyChanged("IvaCorrispettivi");
                }
            }
        }

        [DataMember]
        public bool Contabile
        {
            get
            {
                return mContabile;
            }
            set
            {
                if (mContabile != value)
                {
                    RaiseNotifyPropertyChanging("Contabile");
                    mContabile = value;
                    RaiseNotifyPropertyChanged("Contabile");
                }
            }
        }

        /// <summary>
        /// This property, like the other three section codes, goes to the "Formulas" group. None of
        /// them have any selection operator.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas")]
        public string SezionaleIvaVendite
        {
            get
            {
                return mSezionaleIvaVendite;
            }
            set
            {
                if (mSezionaleIvaVendite != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleIvaVendite");
                    mSezionaleIvaVendite = value;
                    RaiseNotifyPropertyChanged("SezionaleIvaVendite");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Formulas")]
        public string SezionaleIvaAcquisti
        {
            get
            {
                return mSezionaleIvaAcquisti;
            }
            set
            {
                if (mSezionaleIvaAcquisti != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleIvaAcquisti");
                    mSezionaleIvaAcquisti = value;
                    RaiseNotifyPropertyChanged("SezionaleIvaAcquisti");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Formulas")]
        public string SezionaleIvaCorrispettivi
        {
            get
            {
                return mSezionaleIvaCorrispettivi;
            }
            set
            {
                if (mSezionaleIvaCorrispettivi != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleIvaCorrispettivi");
                    mSezionaleIvaCorrispettivi = value;
                    RaiseNotifyPropertyChanged("SezionaleIvaCorrispettivi");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Formulas")]
        public string SezionaleContabile
        {
            get
            {
                return mSezionaleContabile;
            }
            set
            {
                if (mSezionaleContabile != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleContabile");
                    mSezionaleContabile = value;
                    RaiseNotifyPropertyChanged("SezionaleContabile");
                }
            }
        }

        /// <summary>
        /// The fiscal year is serialized, but no attribute binds it to a filter or formula.
        /// </summary>
        [DataMember]
        public short Esercizio
        {
            get
            {
                return mEsercizio;
            }
            set
            {
                if (mEsercizio != value)
                {
                    RaiseNotifyPropertyChanging("Esercizio");
                    mEsercizio = value;
                    RaiseNotifyPropertyChanged("Esercizio");
                }
            }
        }

        /// <summary>
        /// This range on COGPrimeNoteTeste.UltimaModifica has no DynamicDate, so it stays at the
        /// DateTime default until set. With IgnoreIfDefault, that means no filter.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "UltimaModifica", TableName = "COGPrimeNoteTeste", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        public DateTime UltimaModificaDa
        {
            get
            {
                return mUltimaModificaDa;
            }
            set
            {
                if (mUltimaModificaDa != value)
                {
                    RaiseNotifyPropertyChanging("UltimaModificaDa");
                    mUltimaModificaDa = value;
                    RaiseNotifyPropertyChanged("UltimaModificaDa");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "UltimaModifica", TableName = "COGPrimeNoteTeste", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        public DateTime UltimaModificaA
        {
            get
            {
                return mUltimaModificaA;
            }
            set
            {
                if (mUltimaModificaA != value)
                {
                    RaiseNotifyPropertyChanging("UltimaModificaA");
                    mUltimaModificaA = value;
                    RaiseNotifyPropertyChanged("UltimaModificaA");
                }
            }
        }

        /// <summary>
        /// As an auto-property it raises no change notifications. Its only use shown here is inside
        /// ImpostaDefault.
        /// </summary>
        [DataMember]
        public bool ConsideraProvvisorie
        {
            get; set;
        }

        /// <summary>
        /// Adds to messageList without throwing. Each message uses code -1 and, where a single
        /// field is at fault, names that property.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // The base checks run first, so their messages come before the date messages.
            base.OnIsValid(messageList);

            // An error is reported only when all four dates are unset, as judged by
            // DBHelper.IsNullDate. Filling either range in full is enough.
            if (DBHelper.IsNullDate(DataRegistrazioneDa) && DBHelper.IsNullDate(DataRegistrazioneA) && DBHelper.IsNullDate(DataCompetenzaDa) && DBHelper.IsNullDate(DataCompetenzaA))
            {
                messageList.Add(new MessageItem("Impostare le Date di Registrazione o le Date di Competenza", -1));
            }

            // These four checks are independent of the one above. For example, if
            // DataRegistrazioneA is set, DataRegistrazioneDa is unset and both competence dates
            // are unset, only this message is added. The general message does not fire, because
            // one date is set.
            if (DBHelper.IsNullDate(DataRegistrazioneDa) && !DBHelper.IsNullDate(DataRegistrazioneA))
            {
                messageList.Add(new MessageItem("Impostare la Data Registrazione di inizio analisi", -1, "DataRegistrazioneDa"));
            }

            if (!DBHelper.IsNullDate(DataRegistrazioneDa) && DBHelper.IsNullDate(DataRegistrazioneA))
            {
                messageList.Add(new MessageItem("Impostare la Data Registrazione di fine analisi", -1, "DataRegistrazioneA"));
            }

            if (DBHelper.IsNullDate(DataCompetenzaDa) && !DBHelper.IsNullDate(DataCompetenzaA))
            {
                messageList.Add(new MessageItem("Impostare la Data Competenza di inizio analisi", -1, "DataCompetenzaDa"));
            }

            if (!DBHelper.IsNullDate(DataCompetenzaDa) && DBHelper.IsNullDate(DataCompetenzaA))
            {
                messageList.Add(new MessageItem("Impostare la Data Competenza di fine analisi", -1, "DataCompetenzaA"));
            }
        }
        /// <summary>
        /// Resets the scope flags to a standard selection. It does not touch dates, numbers,
        /// section codes, Squadrate or Rettifica.
        /// </summary>
        public void ImpostaDefault()
        {
            IvaAcquisti = true;
            IvaVendite = true;
            IvaCorrispettivi = true;
            Contabile = true;
            // The VAT breakdown is switched off by default, even though all four registers are
            // enabled.
            CastellettoIva = false;            
            // ConsideraProvvisorie decides whether provisional entries are included. If it is set
            // after this call, TipoPrimeNote keeps the earlier choice.
            if (ConsideraProvvisorie)
                TipoPrimeNote = TipoPrimaNota.Tutte;
            else 
                TipoPrimeNote = TipoPrimaNota.Definitiva;
        }
    }
}
