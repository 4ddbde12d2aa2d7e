/*
 * Report parameters for the cost-centre list: one optional cost-centre code used as an equality
 * selection, with no validation.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class CentriDiCostoReportEntity : InvioMailBaseReportEntity
    {
		private string mCodCentriDiCosto;

		protected override void OnIsValid(MessageList messageList)
        {
            
        }
		
		/// <summary>
		/// MapInputProperty links this property to a source property named CodiceCdc. The selection
		/// compares it with Equal on CodCdc, and StringLen limits it to 20 characters.
		/// </summary>
		[DataMember, MapInputProperty(SourcePropertyName = "CodiceCdc"), StringLen(20)]
        [DataParameter(Group = "RecordSelections", FieldName = "CodCdc", TableName = "ANACentriCosto", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string CodCentriDiCosto
        {
            get
            {
                return mCodCentriDiCosto;
            }
            set
            {
                if (mCodCentriDiCosto != value)
                {
                	RaiseNotifyPropertyChanging("CodCentriDiCosto");
                	mCodCentriDiCosto = value;
                    RaiseNotifyPropertyChanged("CodCentriDiCosto");
                }
            }
        }
		
		public CentriDiCostoReportEntity()
        {
			
        }
    }
}
