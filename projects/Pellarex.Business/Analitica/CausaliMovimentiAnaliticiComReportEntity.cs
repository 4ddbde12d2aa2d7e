/*
 * Selection parameters for the analytic movement cause report: two code bounds in the
 * RecordSelections group, one compared with GreatEqual and one with LessEqual, that together form
 * an inclusive range. Validation adds nothing.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class CausaliMovimentiAnaliticiComReportEntity : InvioMailBaseReportEntity
    {
		private string mCodCausaleDa;
		private string mCodCausaleA;

		/// <summary>
		/// The override is empty, so any pair of bounds is accepted, including two empty bounds or
		/// a reversed range.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
        {
            
        }
		/// <summary>
		/// Lower bound, limited by StringLen to 20 characters; null is its default value under
		/// IgnoreIfDefault.
		/// </summary>
		[DataMember]
        [StringLen(20)]
        [DataParameter(Group = "RecordSelections", FieldName = "CodSottoCommessa", TableName = "ANASottoCommesse", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        public string CodCausaleDa
        {
            get
            {
                return mCodCausaleDa;
            }
            set
            {
                if (mCodCausaleDa != value)
                {
                	RaiseNotifyPropertyChanging("CodCausaleDa");
                	mCodCausaleDa = value;
                    RaiseNotifyPropertyChanged("CodCausaleDa");
                }
            }
        }
		
		/// <summary>
		/// Upper bound, compared with LessEqual so the value itself is included.
		/// </summary>
		[DataMember]
        [StringLen(20)]
        [DataParameter(Group = "RecordSelections", FieldName = "CodSottoCommessa", TableName = "ANASottoCommesse", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        public string CodCausaleA
        {
            get
            {
                return mCodCausaleA;
            }
            set
            {
                if (mCodCausaleA != value)
                {
                	RaiseNotifyPropertyChanging("CodCausaleA");
                	mCodCausaleA = value;
                    RaiseNotifyPropertyChanged("CodCausaleA");
                }
            }
        }
		public CausaliMovimentiAnaliticiComReportEntity()
        {
			
        }
    }
}
