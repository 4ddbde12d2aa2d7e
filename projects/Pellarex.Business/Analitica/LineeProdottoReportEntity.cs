/*
 * Report parameters for the product line list: an inclusive CodLineaProdotto range on
 * ANALineeProdotto, built from two bounds in the RecordSelections group, with no validation.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class LineeProdottoReportEntity : InvioMailBaseReportEntity
    {
		private string mCodLineaProdottoDa;
		private string mCodLineaProdottoA;

		/// <summary>
		/// No checks are made, so an empty or reversed range is accepted.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
        {
            
        }
		
		/// <summary>
		/// Lower bound, compared with GreatEqual and limited to 10 characters; null is its default
		/// value.
		/// </summary>
		[DataMember]
        [StringLen(10)]
        [DataParameter(Group = "RecordSelections", FieldName = "CodLineaProdotto", TableName = "ANALineeProdotto", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        public string CodLineaProdottoDa
        {
            get
            {
                return mCodLineaProdottoDa;
            }
            set
            {
                if (mCodLineaProdottoDa != value)
                {
                	RaiseNotifyPropertyChanging("CodLineaProdottoDa");
                	mCodLineaProdottoDa = value;
                    RaiseNotifyPropertyChanged("CodLineaProdottoDa");
                }
            }
        }
		
		/// <summary>
		/// Upper bound, compared with LessEqual and limited to 10 characters; notifications fire
		/// only when the value changes.
		/// </summary>
		[DataMember]
        [StringLen(10)]
        [DataParameter(Group = "RecordSelections", FieldName = "CodLineaProdotto", TableName = "ANALineeProdotto", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        public string CodLineaProdottoA
        {
            get
            {
                return mCodLineaProdottoA;
            }
            set
            {
                if (mCodLineaProdottoA != value)
                {
                	RaiseNotifyPropertyChanging("CodLineaProdottoA");
                	mCodLineaProdottoA = value;
                    RaiseNotifyPropertyChanged("CodLineaProdottoA");
                }
            }
        }
		
		public LineeProdottoReportEntity()
        {
			
        }
    }
}
