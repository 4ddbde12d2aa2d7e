#region File Overview
/* **** CLASSE *****************************************************************
	NOME:			ManagerLocator.cs
	NAMESPACE:		Pellarex.Fido

	DESCRIZIONE:	Locator dei manager principali e dei controlli di navigazione

	NOTE:			Sostituisce eventuali util di servizi di localizzazione dei manager primari
					e dei controlli di navigazione dati presenti in precedenza

	VERSIONE:		0.1
*******************************************************************************/
#endregion

using Pellarex.EstroAF;

namespace Pellarex.Fido
{
	/// <summary>
	/// Holds one manager for each credit screen, so navigation code can reach them through a single
	/// object. Each property stays null until it is assigned.
	/// </summary>
	public class ManagerLocator
	{
		public AggiornaScopertoFidoManager	AggiornaScopertoFido						{	get; set; }
		public FidoClientiManager			FidoClienti									{	get; set; }
		public FidoDettaglioDocumentiManager FidoDettaglioDocumenti						{	get; set; }
		public ImpostaFidoManager			ImpostaFido									{	get; set; }
		public StampaFidoClientiManager		StampaFidoClienti							{	get; set; }
	}
}
