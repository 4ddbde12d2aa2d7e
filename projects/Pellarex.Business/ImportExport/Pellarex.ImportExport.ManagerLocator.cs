/*
 * Holds one settable reference per import manager, from the base ImportXMLManager to each
 * entity-specific subclass, so callers can reach any of them through a single object. The class
 * neither creates nor links them, and each stays null until assigned.
 */
namespace Pellarex.ImportExport
{
	public class ManagerLocator
	{


		public ImportXMLAliquoteIvaManager ImportXMLAliquoteIva { get; set; }

		public ImportXMLAnagraficheManager ImportXMLAnagrafiche { get; set; }
		
		public ImportXMLAnagraficheProdottiManager ImportXMLAnagraficheProdotti { get; set; }

		public ImportXMLCespitiInAmmortamentoManager ImportXMLCespitiInAmmortamento { get; set; }

		public ImportXMLCondizioniPagamentoManager ImportXMLCondizioniPagamento { get; set; }

		public ImportXMLDocumentiManager ImportXMLDocumenti { get; set; }

		/// <summary>
		/// Typed as the base class, so through it only ImportXMLEntity is exposed.
		/// </summary>
		public ImportXMLManager ImportXML { get; set; }

		public ImportXMLMovimentiCespitiManager ImportXMLMovimentiCespiti { get; set; }

		public ImportXMLMovimentiMagazzinoManager ImportXMLMovimentiMagazzino { get; set; }

		public ImportXMLPianoDeiContiManager ImportXMLPianoDeiConti { get; set; }

		public ImportXMLPrimeNoteManager ImportXMLPrimeNote { get; set; }

		public ImportXMLAttivitaManager ImportXMLAttivita { get; set; }

		public ImportXMLOpportunitaManager ImportXMLOpportunita { get; set; }

	}
}
