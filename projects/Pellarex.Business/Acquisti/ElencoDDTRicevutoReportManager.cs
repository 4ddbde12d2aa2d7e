/*
 * Configures the received-documents report for received delivery notes. It keeps the base registry
 * view and overrides only the property view and the numbering table and view, which are the same
 * delivery-note books used by the customer variant.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;
using Pellarex.Common;
using Pellarex.Enum;


namespace Pellarex.Acquisti
{
	public class ElencoDDTRicevutoReportManager : ElencoDocumentiRicevutiReportManager
	{
		protected override string mViewProprieta
		{
			get
			{
				return "ProprietaDdtRicevuti";
			}
		}
		protected override string mTabellaNumerazione
		{
			get
			{
				return "STDBollettari";
			}
		}
		protected override string mViewNumerazione
		{
			get
			{
				return "CodBollettariAcquisto";
			}
		}

		public new ElencoDDTRicevutoReportEntity Entity
		{
			get
			{
				return (ElencoDDTRicevutoReportEntity)mEntity;
			}
		}
		public ElencoDDTRicevutoReportManager()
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
