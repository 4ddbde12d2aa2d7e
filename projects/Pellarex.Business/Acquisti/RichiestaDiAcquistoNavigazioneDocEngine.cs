/*
 * Narrows the inherited Entity to RichiestaDiAcquistoNavigazioneDocEntity with a hard cast; all
 * reading is inherited from DocumentoAcquistoNavigazioneDocEngine.
 */
namespace Pellarex.Acquisti
{
	/// <summary>
	/// Navigazione Doc.
	/// </summary>
	public class RichiestaDiAcquistoNavigazioneDocEngine:DocumentoAcquistoNavigazioneDocEngine
	{
		protected RichiestaDiAcquistoNavigazioneDocEngine(string itemName ) : base(itemName)
		        {
		        }
		protected new RichiestaDiAcquistoNavigazioneDocEntity Entity
		{
			get
			{
				return (RichiestaDiAcquistoNavigazioneDocEntity)this.mEntity;
			}
		}
	}
}
