/*
 * Supplies the view names the manager assigns to browser controls, kept as const strings so that
 * all callers share one spelling. Their values are embedded in calling assemblies at compile time,
 * so a renamed value reaches those callers only after they are rebuilt.
 */
namespace Pellarex.Magazzino
{
    public partial class MovimentiMagazzinoManager
    {
        /// <summary>
        /// Nomi delle viste dei browser impostate sui controlli del movimento (ViewName). Ogni costante vale il proprio nome.
        /// </summary>
        public static class DefaultViews
        {
            public const string AnagraficaArticoliNoKit = "AnagraficaArticoliNoKit";
            public const string AnagraficaClienti = "AnagraficaClienti";
            public const string AnagraficaFornitori = "AnagraficaFornitori";
            public const string Anagrafiche = "Anagrafiche";
            public const string CodBollettariAcquisto = "CodBollettariAcquisto";
            public const string CodBollettariVendita = "CodBollettariVendita";
            public const string Commesse = "Commesse";
            public const string Depositi = "Depositi";
            /// <summary>
            /// The listino names come in client and supplier pairs (anagrafico, aziendale,
            /// griglia), and the client one of the griglia pair has no suffix. Picking the wrong
            /// name of a pair still compiles, since all of them are plain strings.
            /// </summary>
            public const string ListinoAnagraficoCliente = "ListinoAnagraficoCliente";
            public const string ListinoAnagraficoFornitore = "ListinoAnagraficoFornitore";
            public const string ListinoAziendaleCliente = "ListinoAziendaleCliente";
            public const string ListinoAziendaleFornitore = "ListinoAziendaleFornitore";
            public const string ListinoGriglia = "ListinoGriglia";
            public const string ListinoGrigliaFornitore = "ListinoGrigliaFornitore";
            public const string SottoCommesse = "SottoCommesse";
        }
    }
}
