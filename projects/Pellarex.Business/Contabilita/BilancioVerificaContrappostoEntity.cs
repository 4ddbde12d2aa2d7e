/*
 * Concrete balance entity that fixes TipoBilancio to BilancioVerificaContrapposto and switches the
 * selected report source when Comparato changes.
 */
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
	public class BilancioVerificaContrappostoEntity: BilancioVerificaCommonEntity
	{
		[DataMember]
		public override TipoBilancio TipoBilancio
		{
			get { return TipoBilancio.BilancioVerificaContrapposto; }
		}

		public BilancioVerificaContrappostoEntity()
		{
			SoloSaldiConti = false;
		}

		/// <summary>
		/// Acts only on a Comparato change: true selects the BilancioContrappostoComparato source,
		/// false the BilancioContrapposto one; other property names leave the selection alone.
		/// </summary>
		protected override void FetchReportSource(string propertyName)
		{
			if (propertyName == "Comparato")
			{
				if (Comparato)
					ReportSources.SelectedItem = ReportSources["BilancioContrappostoComparato"];
				else
					ReportSources.SelectedItem = ReportSources["BilancioContrapposto"];
			}
		}
	}
}
