/*
 * Report parameter entity selecting a range of activity codes in table
 * COGParametriIvaAttivitaTeste. It inherits AbstractReportEntity rather than the mail base class,
 * and its DataContract gives no EntityHelper namespace. Its validation override adds no messages.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
	[DataContract]
	public class AttivitaSeparateReportEntity : AbstractReportEntity
	{

		#region Costruttors
		public AttivitaSeparateReportEntity()
			: base()
		{

		}
		#endregion

		protected override void OnIsValid(MessageList messageList)
		{
		}

		#region DataMember

		private string mCodAttivitaDa;

		/// <summary>
		/// Lower bound of the range (GreatEqual). With CodAttivitaA it selects, for example, "A" to
		/// "C" as CodAttivita &gt;= "A" and CodAttivita &lt;= "C". IgnoreIfDefault is set on both
		/// bounds.
		/// </summary>
		[DataMember]
		[MapInputProperty(SourcePropertyName = "CodAttivita")]
		[DataParameter(Group = "RecordSelections", FieldName = "CodAttivita", TableName = "COGParametriIvaAttivitaTeste", Operator = EstroAF.Operator.GreatEqual, IgnoreIfDefault = true)]
		public string CodAttivitaDa
		{
			get { return mCodAttivitaDa; }
			set
			{
				if (mCodAttivitaDa != value)
				{
					RaiseNotifyPropertyChanging("CodAttivitaDa");
					mCodAttivitaDa = value;
					RaiseNotifyPropertyChanged("CodAttivitaDa");
				}
			}
		}

		private string mCodAttivitaA;

		/// <summary>
		/// Upper bound (LessEqual) on the same CodAttivita field as CodAttivitaDa.
		/// </summary>
		[DataMember]
		[MapInputProperty(SourcePropertyName = "CodAttivita")]
		[DataParameter(Group = "RecordSelections", FieldName = "CodAttivita", TableName = "COGParametriIvaAttivitaTeste", Operator = EstroAF.Operator.LessEqual, IgnoreIfDefault = true)]
		public string CodAttivitaA
		{
			get { return mCodAttivitaA; }
			set
			{
				if (mCodAttivitaA != value)
				{
					RaiseNotifyPropertyChanging("CodAttivitaA");
					mCodAttivitaA = value;
					RaiseNotifyPropertyChanged("CodAttivitaA");
				}
			}
		}
		
		#endregion
	}
}
