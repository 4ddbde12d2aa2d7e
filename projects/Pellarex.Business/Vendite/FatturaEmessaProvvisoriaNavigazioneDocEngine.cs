/*
 * Gives the provisional issued-invoice navigation engine typed access to the entity held by its
 * base engine.
 */
namespace Pellarex.Vendite
{
	public class FatturaEmessaProvvisoriaNavigazioneDocEngine : DocumentoVenditaNavigazioneDocEngine
	{
		protected FatturaEmessaProvvisoriaNavigazioneDocEngine(
			string itemName
		) : base(itemName)
		{
		}

		/// <summary>
		/// Get the Entity.
		/// </summary>
		protected new FatturaEmessaProvvisoriaNavigazioneDocEntity Entity
		{
			get
			{
				// A null mEntity passes through as null, while an entity of another type throws
				// InvalidCastException.
				return (FatturaEmessaProvvisoriaNavigazioneDocEntity)this.mEntity;
			}
		}
	}
}
