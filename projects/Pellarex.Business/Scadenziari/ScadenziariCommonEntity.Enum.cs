/*
 * Enumerations that select options of the Scadenziari prints and analyses. Each member is a plain
 * integer, and implicit members are numbered from 0.
 */
namespace Pellarex.Scadenziari
{
	public enum TipoStampaScadenziari
	{
		ScadenziarioPassivo, 
		ScadenziarioAttivo,
		SituazioneClienti,
		SituazioneFornitori,
		AnalisiScadenziarioAttivo,
		AnalisiScadenziarioPassivo,
		EstrattoContoClienti
	}

	/// <summary>
	/// Attivo and Passivo take 0 and 1 implicitly, so the explicit 2 and 3 continue without a gap.
	/// </summary>
	public enum TipologiaAnalisi { Attivo, Passivo,
 TuttiCrediti = 2,
 SoloEffetti = 3 }

    /// <summary>
    /// The four implicit members take 0 to 3, and Tutti starts the explicit run at 4. A member
    /// inserted before Tutti would share a value with it.
    /// </summary>
    public enum ConsideraEffetti
	{
		Mai, SoloSeDaEmettere, SiaDaEmettereCheEmessi, DaEmettereEmessiIncassatiArischio,
		Tutti = 4,
		ScadenzaPresentazione = 5,
		BuoniEInsoluti = 6,
		Salvi = 7,
		Insoluti = 8,
		TutteQuelleDiversaDaEffettoSbf = 9,
		SoloEffettiPresentatiScontati = 10,
		SoloEffettiRiemessi = 11,
		SoloEffetti = 12,
		NonPagatiEffetti = 13,
		EffettiInPortafoglioEVenduti = 14,
		SoloEffettiVenduti = 15,
		EscludiFuoriCicloAttivo = 16,
		SoloNonBonificati = 17,
		InsolutiEriba = 18 
	}

	public enum TipoScadenze
	{
		SoloAperte=0, AncheChiuse=1, Lavorazione=2
	}

	public enum TipoAnalisiSituazione
	{
		/// <summary>
		/// Rate=0 is the enum default, so an unassigned value reads as Rate.
		/// </summary>
		Rate=0, Partite=1,
		GlobaleSoggetto = 2,
		Scaduto = 3,
		Cliente = 4,
		DueTipi = 5,
	}
}
