/*
 * Carries report filter values on top of the category filters inherited from
 * CategorieArticoliRptEntity. Sottocommessa, Commessa and CausaleAnalitica declare
 * record-selection mappings onto PRDDocTeste fields, while the order-number and item ranges carry
 * only StringLen attributes. Each setter raises the changing and changed notifications around the
 * assignment only when the new value differs, and every property is a data member, so the whole
 * set of criteria can be serialized as one contract.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Produzione
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class AnalisiScostamentoCostiReportEntity : Pellarex.Common.CategorieArticoliRptEntity
    {
        string mSottocommessa;
        string mCommessa;
        string mCausaleAnalitica;
        string mNrOrdineDa;
        string mNrOrdineA;
        string mArticoloDa;
        string mArticoloA;

        /// <summary>
        /// Leaves messageList unchanged, so this override checks no rule on these criteria,
        /// including the relative order of the Da and A bounds.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        #region Proprietà

        /// <summary>
        /// Its attribute declares a prefix (StartsWith) comparison on PRDDocTeste.CodSottoCommessa
        /// in the RecordSelections group, with IgnoreIfDefault set. Commessa below is declared the
        /// same way on CodCommessa.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", TableName = "PRDDocTeste", FieldName = "CodSottoCommessa", Operator = Operator.StartsWith, IgnoreIfDefault = true)]
        public string Sottocommessa
        {
            get
            {
                return mSottocommessa;
            }
            set
            {
                // Because string != compares contents, reassigning an equal code raises nothing.
                // Only a different value, including null after a code, produces the
                // PropertyChanging, assignment, PropertyChanged sequence.
                if (mSottocommessa != value)
                {
                    RaiseNotifyPropertyChanging("Sottocommessa");
                    mSottocommessa = value;
                    RaiseNotifyPropertyChanged("Sottocommessa");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "RecordSelections", TableName = "PRDDocTeste", FieldName = "CodCommessa", Operator = Operator.StartsWith, IgnoreIfDefault = true)]
        public string Commessa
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
        /// Unlike the two StartsWith mappings above, this one declares Operator.Equal on
        /// PRDDocTeste.CodCausaleAnaCom, so its declared test is a whole-value match.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "CodCausaleAnaCom", TableName = "PRDDocTeste", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string CausaleAnalitica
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
        /// NrOrdineDa and NrOrdineA form a pair with StringLen(20) and no DataParameter, so this
        /// class declares no table field or operator for them.
        /// </summary>
        [DataMember]
        [StringLen(20)]
        public String NrOrdineDa
        {
            get
            {
                return mNrOrdineDa;
            }
            set
            {
                if (mNrOrdineDa != value)
                {
                    RaiseNotifyPropertyChanging("NrOrdineDa");
                    mNrOrdineDa = value;
                    RaiseNotifyPropertyChanged("NrOrdineDa");
                }
            }
        }

        [DataMember]
        [StringLen(20)]
        public String NrOrdineA
        {
            get
            {
                return mNrOrdineA;
            }
            set
            {
                if (mNrOrdineA != value)
                {
                    RaiseNotifyPropertyChanging("NrOrdineA");
                    mNrOrdineA = value;
                    RaiseNotifyPropertyChanged("NrOrdineA");
                }
            }
        }

        /// <summary>
        /// The item pair carries StringLen(50), wider than the order-number pair, and likewise
        /// declares no DataParameter mapping.
        /// </summary>
        [DataMember]
        [StringLen(50)]
        public String ArticoloDa
        {
            get
            {
                return mArticoloDa;
            }
            set
            {
                if (mArticoloDa != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloDa");
                    mArticoloDa = value;
                    RaiseNotifyPropertyChanged("ArticoloDa");
                }
            }
        }

        [DataMember]
        [StringLen(50)]
        public String ArticoloA
        {
            get
            {
                return mArticoloA;
            }
            set
            {
                if (mArticoloA != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloA");
                    mArticoloA = value;
                    RaiseNotifyPropertyChanged("ArticoloA");
                }
            }
        }
        #endregion
    }
}
