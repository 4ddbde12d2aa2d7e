/*
 * Holds the depreciation type for the depreciation schedule report. When FetchReportSource is
 * called with the name of that property, it first runs the inherited selection and then points
 * ReportSources.SelectedItem at the layout for the chosen quota type.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;
using System.Diagnostics.CodeAnalysis;

namespace Pellarex.Cespiti
{
	[DataContract( Namespace = "http://www.pellarex.it/entity" )]
	public class AmmortamentoCespitiReportEntity : SchedaAmmortamentoDismissioneReportEntity
	{

		#region Fields
		TipoQuoteCespiti mTipologiaAmmortamento;

		#endregion

		#region Constructors

		public AmmortamentoCespitiReportEntity() { }

		#endregion

		#region Properties

		/// <summary>
		/// (OBBLIGATORIA) Tipo di ammortamenti
		/// </summary>
		[DataMember]
		[Required(Title = "Tipologia Ammortamento")]
		public TipoQuoteCespiti TipologiaAmmortamento
		{
			get { return mTipologiaAmmortamento; }
			set
			{
				// Equal values skip the block, so assigning the same type again raises no change
				// events.
				if (mTipologiaAmmortamento != value)
				{
					RaiseNotifyPropertyChanging("TipologiaAmmortamento");
					mTipologiaAmmortamento = value;
					RaiseNotifyPropertyChanged("TipologiaAmmortamento");
				}
			}
		}

		#endregion
		protected override void OnIsValid(MessageList messageList){}

		protected override void FetchReportSource(string propertyName)
		{
			// The base selection runs first, so a matching case below replaces whatever item it
			// picked.
			base.FetchReportSource(propertyName);
			if (propertyName == "TipologiaAmmortamento")
			{
				// A quota type with no case here keeps the selection the base call left in place.
				switch (TipologiaAmmortamento)
				{
					case TipoQuoteCespiti.Fiscali:
						ReportSources.SelectedItem = ReportSources["SkAmmCespitiFisc"];
						break;
					case TipoQuoteCespiti.Civilistiche:
						ReportSources.SelectedItem = ReportSources["SkAmmCespitiBil"];
						break;
					case TipoQuoteCespiti.Finanziarie:
						ReportSources.SelectedItem = ReportSources["SKAmmCespitiFin"];
						break;
				}
			}
		}
	}
}
