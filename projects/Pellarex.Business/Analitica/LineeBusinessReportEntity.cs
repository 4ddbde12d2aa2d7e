/*
 * Carries the bounds a report caller sets to limit a business-line listing. Each property's
 * DataParameter turns its value into a RecordSelections condition, and DataMember lets the object
 * be serialized as a data contract. Each setter raises Changing before and Changed after writing
 * its field, so listeners see the old value first.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Business-line list filter. It is an inclusive range on ANAUnitaBusiness.CodUnitaBusiness,
    /// with bounds up to 10 characters.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class LineeBusinessReportEntity : InvioMailBaseReportEntity
    {
		private string mCodUnitaBusinessDa;
		private string mCodUnitaBusinessA;

		/// <summary>
		/// Adds no message to messageList, so no pairing of bounds is flagged at this level, not
		/// even a Da above A.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
        {
            
        }
		
		/// <summary>
		/// Lower bound (&gt;=). A null value leaves it open through IgnoreIfDefault, and equal
		/// bounds select a single business line.
		/// </summary>
		[DataMember]
        [StringLen(10)]
        [DataParameter(Group = "RecordSelections", FieldName = "CodUnitaBusiness", TableName = "ANAUnitaBusiness", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        public string CodUnitaBusinessDa
        {
            get
            {
                return mCodUnitaBusinessDa;
            }
            set
            {
                // String != compares values, so assigning an equal code raises no events.
                if (mCodUnitaBusinessDa != value)
                {
                	RaiseNotifyPropertyChanging("CodUnitaBusinessDa");
                	mCodUnitaBusinessDa = value;
                    RaiseNotifyPropertyChanged("CodUnitaBusinessDa");
                }
            }
        }
		
		/// <summary>
		/// Upper bound (&lt;=) on the same column. A null value leaves it open, and setting only
		/// this bound selects every code up to it.
		/// </summary>
		[DataMember]
        [StringLen(10)]
        [DataParameter(Group = "RecordSelections", FieldName = "CodUnitaBusiness", TableName = "ANAUnitaBusiness", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        public string CodUnitaBusinessA
        {
            get
            {
                return mCodUnitaBusinessA;
            }
            set
            {
                if (mCodUnitaBusinessA != value)
                {
                	RaiseNotifyPropertyChanging("CodUnitaBusinessA");
                	mCodUnitaBusinessA = value;
                    RaiseNotifyPropertyChanged("CodUnitaBusinessA");
                }
            }
        }
		
		/// <summary>
		/// Both fields start null, so a fresh instance applies no range.
		/// </summary>
		public LineeBusinessReportEntity()
        {
			
        }
    }
}
