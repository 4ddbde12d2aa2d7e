/*
 * Narrows the inherited Entity to DdtRicevutoNavigazioneDocEntity with a hard cast, so any other
 * mEntity type throws; all navigation reading is inherited from
 * DocumentoAcquistoNavigazioneDocEngine.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
	/// <summary>
	/// Navigazione Doc.
	/// </summary>
	public class DdtRicevutoNavigazioneDocEngine:DocumentoAcquistoNavigazioneDocEngine
	{
		/// <summary>
		/// Costruttore base
		/// </summary>
		protected DdtRicevutoNavigazioneDocEngine(string itemName ) : base(itemName)
		        {
		        }
		protected new DdtRicevutoNavigazioneDocEntity Entity
		{
			get
			{
				return (DdtRicevutoNavigazioneDocEntity)this.mEntity;
			}
		}
	}
}
