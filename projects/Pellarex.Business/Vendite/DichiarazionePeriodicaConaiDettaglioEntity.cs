/*
 * Variant of the periodic declaration that runs the base defaults first and then switches the
 * print type to Dettaglio.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class DichiarazionePeriodicaConaiDettaglioEntity : DichiarazionePeriodicaConaiEntity
	{
		public DichiarazionePeriodicaConaiDettaglioEntity() : base()
		{
			TipoStampaDichiarazione = TipoStampaConai.Dettaglio;
		}
	}


}
