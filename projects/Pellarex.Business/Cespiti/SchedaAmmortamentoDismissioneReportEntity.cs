/*
 * Holds the parameters of a report request as a serializable data-contract entity that raises
 * change notifications. A code range (DalCodice/AlCodice) and an acquisition year are plain data
 * members. The category, class and subclass values are tagged as equality filters on
 * CSPCespitiInAmmortamento. Esercizio and the two totals flags are tagged as named formula values.
 * Each setter raises notifications only when the value actually changes, and the validation hook
 * adds nothing.
 */
using System;

using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Only members marked DataMember are serialized under this contract namespace.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SchedaAmmortamentoDismissioneReportEntity : InvioMailBaseReportEntity
    {
        /// <summary>
        /// Backing fields start at null for the strings, zero for the Int16 values and false for
        /// the flags, so an untouched filter stays at its default.
        /// </summary>
        string mDalCodice;
        string mAlCodice;
        string mCategoria;
        string mClasseCespite;
        string mSottoClasseCespite;
        Int16 mEsercizio;
        bool mStampaTotaliGenerali;
        bool mStampaTotaliCategoria;
        Int16 mAnnoAcquisizione;



        /// <summary>
        /// Adds no messages to messageList, so this entity runs no checks of its own in this hook.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }

        /// <summary>
        /// DalCodice and AlCodice both name the same source property, CodiceCespite, and both are
        /// capped at 44 characters. Unlike the filters below, neither carries a DataParameter.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "CodiceCespite")]
        [StringLen(44)]
        public string DalCodice
        {
            get
            {
                return mDalCodice;
            }
            set
            {
                // The string inequality compares values, so assigning an equal string raises no
                // events.
                if (mDalCodice != value)
                {
                    // Changing fires before the write and Changed after it, so listeners read the
                    // old value first and the new one second.
                    RaiseNotifyPropertyChanging("DalCodice");
                    mDalCodice = value;
                    RaiseNotifyPropertyChanged("DalCodice");
                }
            }
        }
        [DataMember]
        [MapInputProperty(SourcePropertyName = "CodiceCespite")]
        [StringLen(44)]
        public string AlCodice
        {
            get
            {
                return mAlCodice;
            }
            set
            {
                if (mAlCodice != value)
                {
                    RaiseNotifyPropertyChanging("AlCodice");
                    mAlCodice = value;
                    RaiseNotifyPropertyChanged("AlCodice");
                }
            }
        }
        /// <summary>
        /// Becomes an equality condition on CodCategoria in the RecordSelections group.
        /// IgnoreIfDefault asks that the condition be dropped while the value is default, so a null
        /// category applies no filter.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections"
                        , FieldName = "CodCategoria"
                        , TableName = "CSPCespitiInAmmortamento"
                        , Operator = Operator.Equal
                        , IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "Categoria")]
        public string Categoria
        {
            get
            {
                return mCategoria;
            }
            set
            {
                if (mCategoria != value)
                {
                    RaiseNotifyPropertyChanging("Categoria");
                    mCategoria = value;
                    RaiseNotifyPropertyChanged("Categoria");
                }
            }
        }
        /// <summary>
        /// The same filter pattern as Categoria, applied to CodClasseCespite and mapped from the
        /// source property Classe.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections"
                        , FieldName = "CodClasseCespite"
                        , TableName = "CSPCespitiInAmmortamento"
                        , Operator = Operator.Equal
                        , IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "Classe")]
        public string ClasseCespite
        {
            get
            {
                return mClasseCespite;
            }
            set
            {
                if (mClasseCespite != value)
                {
                    RaiseNotifyPropertyChanging("ClasseCespite");
                    mClasseCespite = value;
                    RaiseNotifyPropertyChanged("ClasseCespite");
                }
            }
        }
        /// <summary>
        /// The same pattern again, applied to CodSottoClasseCespite and mapped from SottoClasse.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections"
                        , FieldName = "CodSottoClasseCespite"
                        , TableName = "CSPCespitiInAmmortamento"
                        , Operator = Operator.Equal
                        , IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "SottoClasse")]
        public string SottoClasseCespite
        {
            get
            {
                return mSottoClasseCespite;
            }
            set
            {
                if (mSottoClasseCespite != value)
                {
                    RaiseNotifyPropertyChanging("SottoClasseCespite");
                    mSottoClasseCespite = value;
                    RaiseNotifyPropertyChanged("SottoClasseCespite");
                }
            }
        }
        
        /// <summary>
        /// Passed as the formula value CodEsercizio. It is marked Required with the title
        /// Esercizio, and its Int16 default is 0 until a value is set.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "CodEsercizio")]
        [Required(Title = "Esercizio")]
        public Int16 Esercizio
        {
            get
            {
                return mEsercizio;
            }
            set
            {
                // For Int16 the comparison is numeric, so setting 2023 twice raises the events
                // only once.
                if (mEsercizio != value)
                {
                    RaiseNotifyPropertyChanging("Esercizio");
                    mEsercizio = value;
                    RaiseNotifyPropertyChanged("Esercizio");
                }
            }
        }
        /// <summary>
        /// Passed as the formula StTotGenerali. It has no IgnoreIfDefault, so false is sent like
        /// any other value.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "StTotGenerali")]
        public bool StampaTotaliGenerali
        {
            get
            {
                return mStampaTotaliGenerali;
            }
            set
            {
                if (mStampaTotaliGenerali != value)
                {
                    RaiseNotifyPropertyChanging("StampaTotaliGenerali");
                    mStampaTotaliGenerali = value;
                    RaiseNotifyPropertyChanged("StampaTotaliGenerali");
                }
            }
        }
        /// <summary>
        /// Passed as the formula StTotCategoria, in the same way as StampaTotaliGenerali.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "StTotCategoria")]
        public bool StampaTotaliCategoria
        {
            get
            {
                return mStampaTotaliCategoria;
            }
            set
            {
                if (mStampaTotaliCategoria != value)
                {
                    RaiseNotifyPropertyChanging("StampaTotaliCategoria");
                    mStampaTotaliCategoria = value;
                    RaiseNotifyPropertyChanged("StampaTotaliCategoria");
                }
            }
        }
        /// <summary>
        /// Only a DataMember: it carries neither a DataParameter nor a MapInputProperty, so it
        /// reaches no filter or formula through attributes.
        /// </summary>
        [DataMember]
        public Int16 AnnoAcquisizione
        {
            get
            {
                return mAnnoAcquisizione;
            }
            set
            {
                if (mAnnoAcquisizione != value)
                {
                    RaiseNotifyPropertyChanging("AnnoAcquisizione");
                    mAnnoAcquisizione = value;
                    RaiseNotifyPropertyChanged("AnnoAcquisizione");
                }
            }
        }
    }
}
