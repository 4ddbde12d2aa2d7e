/*
 * Configures the received-documents report for received invoices. The numbering lookup reads VAT
 * numbering sections, and its browser filter adds a purchase-register condition to the base
 * filters.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Acquisti
{
	public class ElencoFattureRicevuteReportManager : ElencoDocumentiRicevutiReportManager
	{
		protected override string mViewProprieta
		{
			get
			{
				return "ProprietaFattureRicevute";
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
		public new ElencoFattureRicevuteReportEntity Entity
		{
			get
			{
				return (ElencoFattureRicevuteReportEntity)mEntity;
			}
		}
		public ElencoFattureRicevuteReportManager()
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
		protected override void Numerazione_BrowserFilter(BrowserFilterArg filter)
		{
			base.Numerazione_BrowserFilter(filter);
			// Appended after the base filters, so it narrows the numbering browser to rows of the
			// COGNumerazioniIva table whose TiporegIva equals TipoRegistro.Acquisti.
			filter.Filters.Add(new DataParameter("TiporegIva", "TiporegIva", mTabellaNumerazione, DataType.Int, Operator.Equal, TipoRegistro.Acquisti));
		}
	}

}
