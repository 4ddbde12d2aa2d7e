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

	public enum TipologiaAnalisi { Attivo, Passivo,
 TuttiCrediti = 2,
 SoloEffetti = 3 }

    public enum ConsideraEffetti
	{
		Mai, SoloSeDaEmettere, SiaDaEmettereCheEmessi, DaEmettereEmessiIncassatiArischio,
		Tutti = 4,
		Entrambi = 5,
		ScadenzaPresentazione = 6,
		BuoniEInsoluti = 7,
		Salvi = 8,
		Insoluti = 9,
		TutteQuelleSelezionate = 10,
		TutteQuelleDiversaDaEffettoSbf = 11,
		SoloEffettiPresentatiScontati = 12,
		SoloEffettiRiemessi = 13,
		SoloEffetti = 14,
		NonPagatiEffetti = 15,
		EffettiInPortafoglioEVenduti = 16,
		TuttiEffetti = 17,
		SoloEffettiVenduti = 18,
		EscludiFuoriCicloAttivo = 19,
		SoloNonBonificati = 20,
		InsolutiEriba = 21 
	}

	public enum TipoScadenze
	{
		SoloAperte=0, AncheChiuse=1
	}

	public enum TipoAnalisiSituazione
	{
		/// <summary>
		/// Rate=0 is the enum default, so an unassigned value reads as Rate.
		/// </summary>
		Rate=0, Partite=1
	}
}
