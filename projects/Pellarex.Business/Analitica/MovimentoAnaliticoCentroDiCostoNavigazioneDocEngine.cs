/*
 * Narrows the analytic-movement navigation engine to the cost-centre variant by exposing the
 * shared mEntity cast to the cost-centre navigation entity, and adds no behaviour of its own.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Analitica
{
	public class MovimentoAnaliticoCentroDiCostoNavigazioneDocEngine : MovimentoAnaliticoNavigazioneDocEngine
	{
		#region properties

		protected MovimentoAnaliticoCentroDiCostoNavigazioneDocEntity Entity => (MovimentoAnaliticoCentroDiCostoNavigazioneDocEntity)this.mEntity;

		#endregion

		#region constructors

		protected MovimentoAnaliticoCentroDiCostoNavigazioneDocEngine(string itemName) : base(itemName) { }

		#endregion
	}
}
