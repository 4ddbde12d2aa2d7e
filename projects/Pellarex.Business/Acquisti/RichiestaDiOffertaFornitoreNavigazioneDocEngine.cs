/*
 * Narrows the inherited Entity to RichiestaDiOffertaFornitoreNavigazioneDocEntity with a hard
 * cast; all navigation reading is inherited from DocumentoAcquistoNavigazioneDocEngine.
 */
namespace Pellarex.Acquisti
{
	/// <summary>
	/// Navigazione Doc.
	/// </summary>
	public class RichiestaDiOffertaFornitoreNavigazioneDocEngine:DocumentoAcquistoNavigazioneDocEngine
	{
		protected RichiestaDiOffertaFornitoreNavigazioneDocEngine(string itemName ) : base(itemName)
		        {
		        }
		protected new RichiestaDiOffertaFornitoreNavigazioneDocEntity Entity
		{
			get
			{
				return (RichiestaDiOffertaFornitoreNavigazioneDocEntity)this.mEntity;
			}
		}
	}
}
