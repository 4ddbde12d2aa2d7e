namespace Pellarex.Statistiche
{
    /// <summary>
    /// Data-view window of the item AnalisiDinamicheVendite. It hosts AnalisiDinamicheVendite_Pivot and
    /// AnalisiDinamicheVendite_Chart; as AnalisiDinamiche, whose entity it shows, it keeps their ClientCommand and
    /// delegates.
    /// </summary>
    public class AnalisiDinamicheVendite : AnalisiDinamiche
    {
    }
}
