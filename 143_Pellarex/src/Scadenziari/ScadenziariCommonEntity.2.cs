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

	public enum TipologiaAnalisi { Attivo, Passivo, SoloEffetti, TuttiCrediti }

    public enum ConsideraEffetti
	{
		Mai, SoloSeDaEmettere, SiaDaEmettereCheEmessi, DaEmettereEmessiIncassatiArischio,
		Tutti, SoloEffetti, NonPagatiEffetti, BuoniEInsoluti, Salvi, Insoluti, TutteQuelleSelezionate, TutteQuelleDiversaDaEffettoSbf,
		SoloEffettiPresentatiScontati, SoloEffettiRiemessi, SoloNonBonificati, InsolutiEriba, Entrambi, ScadenzaPresentazione,
		TuttiEffetti, EffettiInPortafoglioEVenduti, SoloEffettiVenduti, EscludiFuoriCicloAttivo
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
		Rate=0, Partite=1, GlobaleSoggetto=2, Scaduto=3, Cliente=4, DueTipi=5
	}
}
