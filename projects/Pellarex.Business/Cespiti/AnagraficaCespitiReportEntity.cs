/*
 * Holds the selection inputs for a fixed-asset master-data report: a pair of asset codes, a
 * category, a class and a subclass. The class derives from InvioMailBaseReportEntity. Every
 * property follows one pattern: the setter compares the new value with its backing field and, only
 * when they differ, raises the changing notification, stores the value, then raises the changed
 * notification, in that order. The attributes on each property declare its data-contract
 * membership, its length limit, the source property it maps from and, for the last three, a
 * record-selection parameter.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Cespiti
{
	/// <summary>
	/// As a data contract in the EntityHelper namespace, only members tagged DataMember take part
	/// in serialization.
	/// </summary>
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class AnagraficaCespitiReportEntity : InvioMailBaseReportEntity
    {
        #region Data Member

        /// <summary>
        /// Every backing field starts as string.Empty rather than null, so a new instance reads as
        /// empty text for each filter.
        /// </summary>
        private string mDalCodice = string.Empty;
        private string mAlCodice = string.Empty;
        private string mCategoria = string.Empty;
        private string mClasseCespite = string.Empty;
        private string mSottoClasseCespite = string.Empty;
        #endregion


        #region Property

        /// <summary>
        /// DalCodice and AlCodice both name CodiceCespite as their source property and share the
        /// 50-character limit.
        /// </summary>
        [DataMember]
        [StringLen(50)]
        [MapInputProperty(SourcePropertyName = "CodiceCespite")]
        public string DalCodice
        {
            get
            {
                return mDalCodice;
            }
            set
            {
                // String != compares by value, so assigning the same text raises no notifications;
                // assigning null over the empty default does count as a change and stores null.
                if (mDalCodice != value)
                {
                    RaiseNotifyPropertyChanging("DalCodice");
                    mDalCodice = value;
                    RaiseNotifyPropertyChanged("DalCodice");
                }
            }
        }

        [DataMember]
        [StringLen(50)]
        [MapInputProperty(SourcePropertyName = "CodiceCespite")]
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
        /// Declared as an Equal parameter on CodCategoria of table MAGAnagraficaArticoli in the
        /// RecordSelections group, with IgnoreIfDefault set for the empty default.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "CodCategoria", TableName = "MAGAnagraficaArticoli", Operator = Operator.Equal, IgnoreIfDefault = true)]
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

        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "CodClasseCespite", TableName = "MAGAnagraficaArticoli", Operator = Operator.Equal, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "ClasseCespite")]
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
        /// Same parameter shape as Categoria and ClasseCespite, differing only in the field name
        /// CodSottoClasseCespite.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "CodSottoClasseCespite", TableName = "MAGAnagraficaArticoli", Operator = Operator.Equal, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "SottoClasseCespite")]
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

        #endregion

        /// <summary>
        /// Adds nothing to messageList, so this entity brings no validation rules of its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
    }
}
