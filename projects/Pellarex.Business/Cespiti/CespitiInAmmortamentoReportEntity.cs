/*
 * Holds the selection inputs for a report over assets under depreciation: a pair of asset codes,
 * three filters on category, class and subclass, and an acquisition year. The three filters are
 * declared as In parameters on table CSPCespitiInAmmortamento, where the other entities in this
 * folder use Equal or no parameter at all. Each setter stores the value and raises changing and
 * changed notifications only when the value differs from the current one. Validation adds no
 * messages.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Cespiti
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class CespitiInAmmortamentoReportEntity : InvioMailBaseReportEntity
    {
        #region Data Member

        /// <summary>
        /// Code fields start empty, so an untouched pair holds two empty strings, not null.
        /// </summary>
        private string mDalCodiceCespite = string.Empty;
        private string mAlCodiceCespite = string.Empty;
        private string mCategoria = string.Empty;
        private string mClasseCespite = string.Empty;
        private string mSottoClasseCespite = string.Empty;
        
        /// <summary>
        /// The year starts at 0. Unlike the three string filters, it carries no DataParameter
        /// attribute, so it is not part of the RecordSelections group declared in this class.
        /// </summary>
        private int mAnnoAcquisizione = 0;
        #endregion


        #region Property

        /// <summary>
        /// Both ends of the code pair name CodiceCespite as their source and allow at most 50
        /// characters.
        /// </summary>
        [DataMember]
        [StringLen(50)]
        [MapInputProperty(SourcePropertyName = "CodiceCespite")]
        public string DalCodiceCespite
        {
            get
            {
                return mDalCodiceCespite;
            }
            set
            {
                if (mDalCodiceCespite != value)
                {
                    RaiseNotifyPropertyChanging("DalCodiceCespite");
                    mDalCodiceCespite = value;
                    RaiseNotifyPropertyChanged("DalCodiceCespite");
                }
            }
        }

        [DataMember]
        [StringLen(50)]
        [MapInputProperty(SourcePropertyName = "CodiceCespite")]
        public string AlCodiceCespite
        {
            get
            {
                return mAlCodiceCespite;
            }
            set
            {
                if (mAlCodiceCespite != value)
                {
                    RaiseNotifyPropertyChanging("AlCodiceCespite");
                    mAlCodiceCespite = value;
                    RaiseNotifyPropertyChanged("AlCodiceCespite");
                }
            }
        }

        /// <summary>
        /// Operator.In on CodCategoria of CSPCespitiInAmmortamento, with IgnoreIfDefault set for
        /// the empty default; the sibling entities declare the same field with Operator.Equal.
        /// </summary>
        [DataMember]
       [DataParameter(Group="RecordSelections", TableName = "CSPCespitiInAmmortamento", FieldName = "CodCategoria", Operator = Operator.In, IgnoreIfDefault=true)]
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
        /// Same In parameter shape as Categoria, on field CodClasseCespite.
        /// </summary>
        [DataMember]
        [DataParameter(Group="RecordSelections", TableName = "CSPCespitiInAmmortamento", FieldName = "CodClasseCespite", Operator = Operator.In, IgnoreIfDefault=true)]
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
        /// Same In parameter shape, on field CodSottoClasseCespite.
        /// </summary>
        [DataMember]
        [DataParameter(Group="RecordSelections", TableName = "CSPCespitiInAmmortamento", FieldName = "CodSottoClasseCespite", Operator = Operator.In, IgnoreIfDefault=true)]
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
        /// An int compared with !=, so setting the current year again raises no notifications.
        /// </summary>
        [DataMember]
        public int AnnoAcquisizione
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
		/// No validation rules are added for this entity.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
        {
        }
	}
}
