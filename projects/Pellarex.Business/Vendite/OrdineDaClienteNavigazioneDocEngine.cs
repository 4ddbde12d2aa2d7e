/*
 * Gives the customer-order navigation engine typed access to the entity held by its base engine.
 */
namespace Pellarex.Vendite
{
	public class OrdineDaClienteNavigazioneDocEngine : DocumentoVenditaNavigazioneDocEngine
	{
		protected OrdineDaClienteNavigazioneDocEngine(
			string itemName
		) : base(itemName)
		{
		}

		/// <summary>
		/// Get the Entity.
		/// </summary>
		protected new OrdineDaClienteNavigazioneDocEntity Entity
		{
			get
			{
				// A null mEntity passes through as null, while an entity of another type throws
				// InvalidCastException.
				return (OrdineDaClienteNavigazioneDocEntity)this.mEntity;
			}
		}
	}
}
