/*
 * Configures the received-documents report for received credit notes. It uses the same VAT
 * numbering table and passive-section view as the received-invoice list, but adds no register-type
 * filter to the numbering browser.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;
using Pellarex.Common;
using Pellarex.Enum;


namespace Pellarex.Acquisti
{
	public class ElencoNoteDiCreditoRicevuteReportManager : ElencoDocumentiRicevutiReportManager
	{
		protected override string mViewProprieta
		{
			get
			{
				return "ProprietaNoteDiCreditoRicevute";
			}
		}
		protected override string mTabellaNumerazione
		{
			get
			{
				return "COGNumerazioniIva";
			}
		}
		protected override string mViewNumerazione
		{
			get
			{
				return "SezionaliIvaPassivi";
			}
		}
		public new ElencoNoteDiCreditoRicevuteReportEntity Entity
		{
			get
			{
				return (ElencoNoteDiCreditoRicevuteReportEntity)mEntity;
			}
		}
		public ElencoNoteDiCreditoRicevuteReportManager()
		{
		}
		public override void OnInit()
		{
			base.OnInit();
		}
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
		}
	}

}
