/*
 * Configures the received-documents report for supplier orders. It points numbering at the order
 * classes table and the passive order-class view, and leaves the rest to the base manager.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Acquisti
{
	public class ElencoOrdiniFornitoreReportManager : ElencoDocumentiRicevutiReportManager
	{
		protected override string mViewProprieta
		{
			get
			{
				return "ProprietaOrdiniAFornitore";
			}
		}
		protected override string mTabellaNumerazione
		{
			get
			{
				return "STDClassiOrdini";
			}
		}
		protected override string mViewNumerazione
		{
			get
			{
				return "CodClasseOrdiniPassivi";
			}
		}
		public new ElencoOrdiniFornitoreReportEntity Entity
		{
			get
			{
				return (ElencoOrdiniFornitoreReportEntity)mEntity;
			}
		}
		public ElencoOrdiniFornitoreReportManager()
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
