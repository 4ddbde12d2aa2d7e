namespace Pellarex.Importatore
{
    /// <summary>
    /// Slot of each table of the destination document in the array the importer fills before the
    /// transaction that writes it (ImportatoreEngine.Tables, 12 slots). No code gives a number, so
    /// the members follow the order first met.
    /// </summary>
    public enum ImportatoreTransazioniTableType
    {
        RigheDestination = 0,
        AgentiDestination = 1,
        DettaglioMovimentazioneDestination = 2,
        DettaglioEvasioneDestination = 3,
        OrdLavRigheDestination = 4,
        OrdLavDettaglioMovimentazioneDestination = 5,
        OrdLavDettaglioEvasioneDestination = 6,
        TestaDestination = 7,
        CodaDestination = 8,
        CodaOffertaDestination = 9,
        CodaAggPassivoAttivoDestination = 10,
        ServiziTrasportoTesteDestination = 11
    }
}
