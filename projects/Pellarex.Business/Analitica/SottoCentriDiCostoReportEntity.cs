/*
 * Report parameters for the cost sub-centre list: an inclusive CodSottoCdc range on
 * ANASottoCentriCosto, given as a GreatEqual lower bound and a LessEqual upper bound in the
 * RecordSelections group. OnIsValid adds nothing.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class SottoCentriDiCostoReportEntity : InvioMailBaseReportEntity
    {
		private string mCodSottoCentriDiCostoDa;
		private string mCodSottoCentriDiCostoA;

		/// <summary>
		/// Empty, so the two bounds are never compared and a reversed range passes validation.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
        {
            
        }
		
		/// <summary>
		/// Lower bound, limited to 20 characters; null is its default value under IgnoreIfDefault.
		/// </summary>
		[DataMember]
        [StringLen(20)]
        [DataParameter(Group = "RecordSelections", FieldName = "CodSottoCdc", TableName = "ANASottoCentriCosto", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        public string CodSottoCentriDiCostoDa
        {
            get
            {
                return mCodSottoCentriDiCostoDa;
            }
            set
            {
                if (mCodSottoCentriDiCostoDa != value)
                {
                	RaiseNotifyPropertyChanging("CodSottoCentriDiCostoDa");
                	mCodSottoCentriDiCostoDa = value;
                    RaiseNotifyPropertyChanged("CodSottoCentriDiCostoDa");
                }
            }
        }
		
		/// <summary>
		/// Upper bound, compared with LessEqual so the value itself is included; it is independent
		/// of the lower bound.
		/// </summary>
		[DataMember]
        [StringLen(20)]
        [DataParameter(Group = "RecordSelections", FieldName = "CodSottoCdc", TableName = "ANASottoCentriCosto", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        public string CodSottoCentriDiCostoA
        {
            get
            {
                return mCodSottoCentriDiCostoA;
            }
            set
            {
                // Assigning the current value again raises no notification, so listeners see only
                // real changes.
                if (mCodSottoCentriDiCostoA != value)
                {
                	RaiseNotifyPropertyChanging("CodSottoCentriDiCostoA");
                	mCodSottoCentriDiCostoA = value;
                    RaiseNotifyPropertyChanged("CodSottoCentriDiCostoA");
                }
            }
        }
		
		public SottoCentriDiCostoReportEntity()
        {
			
        }
    }
}
