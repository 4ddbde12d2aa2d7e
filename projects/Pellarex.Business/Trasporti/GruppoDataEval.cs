namespace Pellarex.Trasporti
{
    /// <summary>
    /// Slot of each table in the array GetSelezioneTeste fills for the pickup importers (8 slots):
    /// the engines read the header from 0, the rows from 1, the footer from 2, the movement
    /// details from 5 and the fulfilment details from 6.
    /// </summary>
    public enum GruppoDataEval : short
    {
        TestaDaImportare = 0,
        RigheDaImportare = 1,
        CodaDaImportare = 2,
        DettaglioMovimentazioneRigheDaImportare = 5,
        DettaglioEvasioneRigheDaImportare = 6
    }
}
