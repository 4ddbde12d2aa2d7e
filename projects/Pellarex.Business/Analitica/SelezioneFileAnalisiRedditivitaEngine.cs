/*
 * Modal engine for choosing a profitability-analysis file: Read builds the entity through the base
 * engine, then copies the export type and operation type from a matching parameter entity, and
 * leaves them unset for any other parameter type.
 */
using Pellarex.EstroAF.Engines;

namespace Pellarex.Analitica
{
	public class SelezioneFileAnalisiRedditivitaEngine : ModalEngineBase
	{
		#region fields
		#endregion

		#region properties

		protected SelezioneFileAnalisiRedditivitaEntity Entity => (SelezioneFileAnalisiRedditivitaEntity)this.mEntity;

		#endregion

		protected SelezioneFileAnalisiRedditivitaEngine(string itemName) : base(itemName) { }

		protected override EstroAF.AbstractModalEntity Read(EstroAF.GenericParamEntity param)
		{
			this.mEntity = base.Read(param);
			if (param is SelezioneFileAnalisiRedditivitaParamEntity paramEntity)
			{
				this.Entity.TipoEsportazione = paramEntity.TipoEsportazione;
				this.Entity.TipoOperazione = paramEntity.TipoOperazione;

			}
			return this.mEntity;
		}
	}
}
