/*
 * Holds the shared inputs for reports that compare civil and fiscal asset values, as an abstract
 * base whose subclasses each fix the print type. It carries a starting fiscal year, a pair of
 * asset codes, category, class and subclass filters declared as Equal parameters on
 * CSPCespitiInAmmortamento, and an acquisition year. Each setter raises changing, writes the
 * field, then raises changed, and does none of this when the value is unchanged. Both year fields
 * start at short.MinValue, not 0, and validation adds no messages.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Cespiti
{
	/// <summary>
	/// Abstract, so it cannot be created directly; each concrete subclass must implement the
	/// TipoStampa getter.
	/// </summary>
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public abstract class ConfrontoValoriCivilisticiFiscaliReportEntity : InvioMailBaseReportEntity
		{
        #region Data Member

        /// <summary>
        /// Both short years start at short.MinValue (-32768), so an untouched instance holds -32768
        /// rather than 0 in EsercizioDa and AnnoAcquisizione.
        /// </summary>
        private short mEsercizioDa = short.MinValue;
        private string mDalCespite = string.Empty;
        private string mAlCespite = string.Empty;
        private string mCategoria = string.Empty;
        private string mClasse = string.Empty;
        private string mSottoClasse = string.Empty;
        private short mAnnoAcquisizione = short.MinValue;

        #endregion

        #region Property

        /// <summary>
        /// Virtual, so a subclass can override the accessors. An override that skips this body also
        /// skips the change notifications.
        /// </summary>
        [DataMember]
        public virtual short EsercizioDa
        {
            get
            {
                return mEsercizioDa;
            }
            set
            {
                if (mEsercizioDa != value)
                {
                    RaiseNotifyPropertyChanging("EsercizioDa");
                    mEsercizioDa = value;
                    RaiseNotifyPropertyChanged("EsercizioDa");
                }
            }
        }

        /// <summary>
        /// DalCespite and AlCespite carry only DataMember, with no length limit or source mapping,
        /// unlike the code pairs in the sibling entities.
        /// </summary>
        [DataMember]
        public string DalCespite
        {
            get
            {
                return mDalCespite;
            }
            set
            {
                if (mDalCespite != value)
                {
                    RaiseNotifyPropertyChanging("DalCespite");
                    mDalCespite = value;
                    RaiseNotifyPropertyChanged("DalCespite");
                }
            }
        }

        [DataMember]
        public string AlCespite
        {
            get
            {
                return mAlCespite;
            }
            set
            {
                if (mAlCespite != value)
                {
                    RaiseNotifyPropertyChanging("AlCespite");
                    mAlCespite = value;
                    RaiseNotifyPropertyChanged("AlCespite");
                }
            }
        }

        /// <summary>
        /// Equal parameter on CodCategoria of CSPCespitiInAmmortamento, where
        /// CespitiInAmmortamentoReportEntity declares the same field with Operator.In.
        /// </summary>
        [DataMember]
        [DataParameter(Group="RecordSelections", FieldName = "CodCategoria", Operator=Operator.Equal, TableName= "CSPCespitiInAmmortamento", IgnoreIfDefault=true)]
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

        [DataMember]
        [DataParameter(Group="RecordSelections", FieldName = "CodClasseCespite", Operator=Operator.Equal, TableName= "CSPCespitiInAmmortamento", IgnoreIfDefault=true)]
        public string Classe
        {
            get
            {
                return mClasse;
            }
            set
            {
                if (mClasse != value)
                {
                    RaiseNotifyPropertyChanging("Classe");
                    mClasse = value;
                    RaiseNotifyPropertyChanged("Classe");
                }
            }
        }

        [DataMember]
        [DataParameter(Group="RecordSelections", FieldName = "CodSottoClasseCespite", Operator=Operator.Equal, TableName= "CSPCespitiInAmmortamento", IgnoreIfDefault=true)]
        public string SottoClasse
        {
            get
            {
                return mSottoClasse;
            }
            set
            {
                if (mSottoClasse != value)
                {
                    RaiseNotifyPropertyChanging("SottoClasse");
                    mSottoClasse = value;
                    RaiseNotifyPropertyChanged("SottoClasse");
                }
            }
        }

        /// <summary>
        /// A short here, where the sibling entities use int for the same name, so values outside
        /// -32768 to 32767 cannot be held.
        /// </summary>
        [DataMember]
        public short AnnoAcquisizione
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

		#endregion

        /// <summary>
        /// Get-only and abstract, with no DataMember attribute, so it is not part of the data
        /// contract and raises no notifications; its value comes entirely from the subclass.
        /// </summary>
        public abstract TipoStampaCespiti TipoStampa
        {
            get;
        }
		
		/// <summary>
		/// Adds no validation messages, so neither year is checked here even at its short.MinValue
		/// default.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
        {
        }
    }
}
