namespace Pellarex.Vendite
{
    /// <summary>
    /// Positions of the work tables in the array PickingListEngine.CreaTempTable returns. The
    /// first four always exist; the two morphing tables follow only when they are created.
    /// </summary>
    internal enum TempTableIndex
    {
        TempRigheArticoli = 0,
        TempArticoliCompleta = 1,
        TempAnagraficheCompleta = 2,
        TempATTDocRighe = 3,
        TempSelezioni = 4,
        TempDettagliEvadibili = 5
    }
}
