/*
 * Adds a flag to the shared depreciation/disposal report entity that limits the print to disposed
 * assets, exposed as the StSoloDismessi formula parameter. This class overrides no report-source
 * selection.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;
using System.Diagnostics.CodeAnalysis;

namespace Pellarex.Cespiti
{
	[DataContract( Namespace = "http://www.pellarex.it/entity" )]
	public class DismissioneCespitiReportEntity : SchedaAmmortamentoDismissioneReportEntity
	{
		#region Fields
		bool mStampaSoloCespitiDismessi;

		#endregion

		#region Constructors

		public DismissioneCespitiReportEntity() { }

		#endregion

		#region Properties

		/// <summary>
		/// Se selezionato stampa solo i cespiti dismessi
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Formulas", Name = "StSoloDismessi")]
		public bool StampaSoloCespitiDismessi
		{
			get { return mStampaSoloCespitiDismessi; }
			set
			{
				if (mStampaSoloCespitiDismessi != value)
				{
					RaiseNotifyPropertyChanging("StampaSoloCespitiDismessi");
					mStampaSoloCespitiDismessi = value;
					RaiseNotifyPropertyChanged("StampaSoloCespitiDismessi");
				}
			}
		}
		#endregion

		/// <summary>
		/// The empty override does not call the base OnIsValid, so no validation messages are added
		/// for this entity.
		/// </summary>
		protected override void OnIsValid(MessageList messageList){}
	}
}
