/*
 * Holds one counterpart line, keyed by IdRiga, with an account code, three decimal amounts each
 * paired with a VB variant, two analytic flags, a model name and two analytic totals, and no logic
 * of its own.
 */
namespace Pellarex.Contabilita
{
    /// <summary>
    /// As a mutable struct, a copy read from a list or returned by a method is independent, so
    /// setting a property on that copy leaves the stored value unchanged.
    /// </summary>
    internal struct RigaContropartita
    {
        public int IdRiga { get; set; }
        public string ContoContabile { get; set; }
        public decimal Imponibile { get; set; }
        public decimal ImponibileVB { get; set; }
        public decimal Indetraibile { get; set; }
        public decimal IndetraibileVB { get; set; }
        public decimal IndetraibileCosto { get; set; }
        public decimal IndetraibileCostoVB { get; set; }
        public bool GeneraMovimentoAnaliticoCDC { get; set; }
        public bool GeneraMovimentoAnaliticoCom { get; set; }
        public string ModelloRiparto { get; set; }
        public decimal TotaleAnaliticaRigaCom { get; set; }
        public decimal TotaleAnaliticaRigaCdc { get; set; }

    }
}
