/*
 * Configures the received-documents report for delivery notes received from customers. It supplies
 * view and table names to the shared base report manager through overrides, and it is the only
 * manager here that also points the registry lookup at a customer view.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;
using Pellarex.Common;
using Pellarex.Enum;
using OperativiEntity = Pellarex.Operativi;

namespace Pellarex.Acquisti
{
	public class ElencoDDTRicevutiDaClienteReportManager : ElencoDocumentiRicevutiReportManager
	{
		protected override string mViewAnagrafica
		{
			get
			{
				return "AnagraficaClienti";
			}
		}
		protected override string mViewProprieta
		{
			get
			{
				return "ProprietaDdtRicevutiDaCliente";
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
 		public new ElencoDDTRicevutiDaClienteReportEntity Entity
		{
			get
			{
				return (ElencoDDTRicevutiDaClienteReportEntity)mEntity;
			}
		}
		public ElencoDDTRicevutiDaClienteReportManager()
		{
		}
		public override void OnInit()
		{
			base.OnInit();
			// Runs after base.OnInit and uses the value of the mViewAnagrafica override, so the
			// registry lookup browses the customer view.
			IdAnagrafica.ViewName = mViewAnagrafica;

			
		}
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
		}
	}

}
