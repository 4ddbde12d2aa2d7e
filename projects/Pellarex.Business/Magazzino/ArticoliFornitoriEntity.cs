/*
 * Supplier variant of the article and counterparty report parameters. It fixes TipoControparte to
 * Fornitore and, when TipoOrdinamento changes, chooses the per-article or per-supplier report.
 */
using System.Xml.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ArticoliFornitoriEntity : ArticoliClientiFornitoriEntity
	{
		public override TipoControparte TipoControparte { 
			get {
				return TipoControparte.Fornitore;
			}
		}
		protected override void OnIsValid(MessageList messageList)
		{
		}
		protected override void FetchReportSource(string propertyName)
		{
			// The base selection runs first for every property. For TipoOrdinamento, the
			// assignment below then replaces whatever the base chose.
			base.FetchReportSource(propertyName);
			if (propertyName == "TipoOrdinamento")
			{
				if (this.TipoOrdinamento == TipoOrdinamentoStampaArticoliCliFor.ArticoloCliente)
				{
					this.ReportSources.SelectedItem = this.ReportSources["RptArticoliFornitoriPerArt"];
				}
				else
				{
					this.ReportSources.SelectedItem = this.ReportSources["RptArticoliFornitoriPerFor"];
				}
			}
			else
			{
				base.FetchReportSource(propertyName);
			}
		}
		public ArticoliFornitoriEntity() : base()
		{
		}
	}
}
