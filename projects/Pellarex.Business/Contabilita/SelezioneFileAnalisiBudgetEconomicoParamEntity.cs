/*
 * Serializable parameter entity carrying the export extension type and the operation type chosen
 * for a file selection.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class SelezioneFileAnalisiBudgetEconomicoParamEntity : GenericParamEntity
	{
        public SelezioneFileAnalisiBudgetEconomicoParamEntity()
		{
		}

		/// <summary>
		/// Sets both values at once. The parameterless constructor leaves them at their enum
		/// defaults, as serialization does when it creates the object.
		/// </summary>
		public SelezioneFileAnalisiBudgetEconomicoParamEntity(TipoEstensioneEsportazioneAnalisiDinamiche tipoEsportazione, TipoOperazioneEsportazioneAnalisiDinamiche tipoOperazione)
		{
			TipoEsportazione = tipoEsportazione;
			TipoOperazione = tipoOperazione;
		}

		[DataMember]
		public TipoEstensioneEsportazioneAnalisiDinamiche TipoEsportazione { get; set; }

		[DataMember]
		public TipoOperazioneEsportazioneAnalisiDinamiche TipoOperazione { get; set; }
	}
}
