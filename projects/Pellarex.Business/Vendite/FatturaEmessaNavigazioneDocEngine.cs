/*
 * Gives the issued-invoice navigation engine typed access to the entity held by its base engine.
 */
namespace Pellarex.Vendite
{
	public class FatturaEmessaNavigazioneDocEngine : DocumentoVenditaNavigazioneDocEngine
	{
		protected FatturaEmessaNavigazioneDocEngine(
			string itemName
		) : base(itemName)
		{
		}

		/// <summary>
		/// Get the Entity.
		/// </summary>
		protected new FatturaEmessaNavigazioneDocEntity Entity
		{
			get
			{
				// A null mEntity passes through as null, while an entity of another type throws
				// InvalidCastException.
				return (FatturaEmessaNavigazioneDocEntity)this.mEntity;
			}
		}
	}
}
