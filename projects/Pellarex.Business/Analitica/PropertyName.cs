/*
 * Supplies string constants that code raising or checking property notifications can pass instead
 * of typing each name, so each spelling lives in one place. Every value is the same text as its
 * identifier, so a renamed property needs its constant and its value changed together, or code
 * comparing names stops matching.
 */
namespace Pellarex.Analitica
{
    /// <summary>
    /// Names of the members of the profitability analyses (AnalisiRedditivitaCdcEntity and
    /// AnalisiRedditivitaPreventivoEntity) as their change notifications and checks give them: each
    /// value is the name of the property it stands for.
    /// </summary>
    public static class PropertyName
    {
        /// <summary>
        /// Values are plain literals, not nameof, so the compiler never checks them against any
        /// property; a typo in a value still compiles and matches nothing.
        /// </summary>
        public const string ChartBindingList = "ChartBindingList";
        public const string ChartProvideDataByColumns = "ChartProvideDataByColumns";
        public const string CodBudget = "CodBudget";
        public const string CodCdc = "CodCdc";
        public const string CodSottoCentro = "CodSottoCentro";
        public const string CodSottocommessa = "CodSottocommessa";
        public const string Commessa = "Commessa";
        public const string ConsideraDocumentiDefinitivi = "ConsideraDocumentiDefinitivi";
        public const string ConsideraDocumentiIncerti = "ConsideraDocumentiIncerti";
        public const string ConsideraDocumentiProvvisori = "ConsideraDocumentiProvvisori";
        /// <summary>
        /// DataA and DataAPrev, like DataDa and DataDaPrev, are distinct strings, so code matching
        /// one name does not match the other.
        /// </summary>
        public const string DataA = "DataA";
        public const string DataAPrev = "DataAPrev";
        public const string DataDa = "DataDa";
        public const string DataDaPrev = "DataDaPrev";
        public const string DatiPivotString = "DatiPivotString";
        public const string GraficoDeltaCostoTipoMovimentazione = "GraficoDeltaCostoTipoMovimentazione";
        public const string GraficoDeltaMargineTipoMovimentazione = "GraficoDeltaMargineTipoMovimentazione";
        public const string GraficoDeltaRicavoTipoMovimentazione = "GraficoDeltaRicavoTipoMovimentazione";
        public const string IdAnagrafica = "IdAnagrafica";
        public const string IdPreventivo = "IdPreventivo";
        public const string LayoutPivot = "LayoutPivot";
        public const string MeseA = "MeseA";
        public const string MeseDa = "MeseDa";
    }
}
