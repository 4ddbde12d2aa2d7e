/*
 * Gives the sales-offer navigation engine typed access to the entity held by its base engine.
 */
namespace Pellarex.Vendite
{
	public class OffertaDiVenditaNavigazioneDocEngine : DocumentoVenditaNavigazioneDocEngine
	{
		protected OffertaDiVenditaNavigazioneDocEngine(
			string itemName
		) : base(itemName)
		{
		}

		/// <summary>
		/// Get the Entity.
		/// </summary>
		protected new OffertaDiVenditaNavigazioneDocEntity Entity
		{
			get
			{
				// A null mEntity passes through as null, while an entity of another type throws
				// InvalidCastException.
				return (OffertaDiVenditaNavigazioneDocEntity)this.mEntity;
			}
		}
	}
}
