/*
 * Bundles connector settings as plain settable properties: a base address, company id, API key, a
 * URI and two enum selections. Nothing here validates them.
 */
using Pellarex.Enum;

namespace Pellarex.Servizi
{
	public class ParametriConnettoreFluida
	{
		public string IndirizzoURLFluida { get; set; }
		public string CompanyIdFluida { get; set; }
		public string ApiKeyFluida { get; set; }
		public string UriDaConfiguratore { get; set; }
		public TipoAttivitaFluida TipoAttivitaFluida { get; set; }
		public TipoSincronizzazioneConnettoreFluida TipoSincronizzazione { get; set; }
	}
}
