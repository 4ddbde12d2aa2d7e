/*
 * Holds the two sub-job code bounds a report caller fills in. Each property's DataParameter maps
 * its value to a condition in the RecordSelections group, and DataMember lets the object be
 * serialized as a data contract. Setters notify listeners around each write.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Sub-job list filter. It is an inclusive range on ANASottoCommesse.CodSottoCommessa, with
    /// bounds up to 20 characters.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class SottoCommesseReportEntity : InvioMailBaseReportEntity
    {
		private string mCodSottoCommessaDa;
		private string mCodSottoCommessaA;

		/// <summary>
		/// Empty override: no messages are added, so the two bounds are never checked against each
		/// other here.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
        {
            
        }
		
		/// <summary>
		/// Lower bound (&gt;=). A null value leaves it open through IgnoreIfDefault, and a Da above
		/// A selects nothing.
		/// </summary>
		[DataMember]
        [StringLen(20)]
        [DataParameter(Group = "RecordSelections", FieldName = "CodSottoCommessa", TableName = "ANASottoCommesse", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        public string CodSottoCommessaDa
        {
            get
            {
                return mCodSottoCommessaDa;
            }
            set
            {
                // Guarding on inequality keeps a repeated assignment of the same code from firing
                // Changing and Changed.
                if (mCodSottoCommessaDa != value)
                {
                	RaiseNotifyPropertyChanging("CodSottoCommessaDa");
                	mCodSottoCommessaDa = value;
                    RaiseNotifyPropertyChanged("CodSottoCommessaDa");
                }
            }
        }
		
		/// <summary>
		/// Upper bound (&lt;=) on the same CodSottoCommessa column. Equal Da and A select a single
		/// sub-job, and a null A leaves the top open.
		/// </summary>
		[DataMember]
        [StringLen(20)]
        [DataParameter(Group = "RecordSelections", FieldName = "CodSottoCommessa", TableName = "ANASottoCommesse", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        public string CodSottoCommessaA
        {
            get
            {
                return mCodSottoCommessaA;
            }
            set
            {
                if (mCodSottoCommessaA != value)
                {
                	RaiseNotifyPropertyChanging("CodSottoCommessaA");
                	mCodSottoCommessaA = value;
                    RaiseNotifyPropertyChanged("CodSottoCommessaA");
                }
            }
        }
		
		/// <summary>
		/// Fields start null, so both sides of the range stay open until set.
		/// </summary>
		public SottoCommesseReportEntity()
        {
			
        }
    }
}
