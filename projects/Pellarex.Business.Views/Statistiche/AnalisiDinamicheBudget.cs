namespace Pellarex.Statistiche
{
    /// <summary>
    /// Data-view window of the item AnalisiDinamicheBudget. It hosts AnalisiDinamicheBudget_Pivot; as AnalisiDinamiche,
    /// it keeps its ClientCommand and delegates, and gives it the budget entity.
    /// </summary>
    public class AnalisiDinamicheBudget : AnalisiDinamiche
    {
        public new AnalisiDinamicheBudgetEntity Entity
        {
            get { return GetEntity<AnalisiDinamicheBudgetEntity>(); }
        }
    }
}
