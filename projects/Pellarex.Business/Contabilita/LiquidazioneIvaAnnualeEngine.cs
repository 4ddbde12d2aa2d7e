/*
 * Ties the base VAT-liquidation engine to LiquidazioneIvaAnnualeEntity through a typed cast.
 */
namespace Pellarex.Contabilita
{
	public class LiquidazioneIvaAnnualeEngine : LiquidazioneIvaEngine
	{
		protected LiquidazioneIvaAnnualeEngine(string item) : base(item)
		{
		}
		protected LiquidazioneIvaAnnualeEntity Entity => (LiquidazioneIvaAnnualeEntity) this.mBusinessEntity;
	}
}
