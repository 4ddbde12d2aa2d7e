/*
 * Narrows the inherited Entity to OrdineAFornitoreNavigazioneDocEntity with a hard cast; all
 * navigation reading is inherited from DocumentoAcquistoNavigazioneDocEngine.
 */
namespace Pellarex.Acquisti
{
	/// <summary>
	/// Navigazione Doc.
	/// </summary>
	public class OrdineAFornitoreNavigazioneDocEngine:DocumentoAcquistoNavigazioneDocEngine
	{
		/// <summary>
		/// Costruttore base
		/// </summary>
		protected OrdineAFornitoreNavigazioneDocEngine(string itemName ) : base(itemName)
		        {
		        }
		protected new OrdineAFornitoreNavigazioneDocEntity Entity
		{
			get
			{
				return (OrdineAFornitoreNavigazioneDocEntity)this.mEntity;
			}
		}
	}
}
