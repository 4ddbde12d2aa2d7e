/*
 * Variant of the periodic declaration whose constructor sets the print type to Esenzione. That is
 * the one type for which validation accepts a blank material code.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class DichiarazionePeriodicaConaiEsenzioneEntity : DichiarazionePeriodicaConaiEntity
	{
		public DichiarazionePeriodicaConaiEsenzioneEntity() : base()
		{
			TipoStampaDichiarazione = TipoStampaConai.Esenzione;
		}
	}


}
