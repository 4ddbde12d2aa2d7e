/*
 * Customer variant of the article and counterparty report parameters. It fixes TipoControparte to
 * Cliente and, when the sort order changes, selects the per-article or per-customer report layout.
 */
using System.Xml.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ArticoliClientiEntity : ArticoliClientiFornitoriEntity
	{
		[DataMember]
		public override TipoControparte TipoControparte { 
			get {
				return TipoControparte.Cliente;
			}
		}
		protected override void OnIsValid(MessageList messageList)
		{
		}
		protected override void FetchReportSource(string propertyName)
		{
			// This branch ends with a return, so the base selection never runs for
			// TipoOrdinamento. Every value other than ArticoloCliente picks the per-customer
			// report.
			if (propertyName == "TipoOrdinamento")
			{
				if (this.TipoOrdinamento == TipoOrdinamentoStampaArticoliCliFor.ArticoloCliente)
				{
					this.ReportSources.SelectedItem = this.ReportSources["RptArticoliClientiPerArt"];
				}
				else
				{
					this.ReportSources.SelectedItem = this.ReportSources["RptArticoliClientiPerCli"];
				}
				return;
			}
			base.FetchReportSource(propertyName);
		}
		public ArticoliClientiEntity() : base()
		{
		}
	}
}
