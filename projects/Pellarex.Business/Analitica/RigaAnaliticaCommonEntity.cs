/*
 * Holds string constants naming analytic row members, kept in alphabetical order, where each value
 * equals its constant's name without the Property suffix.
 */
namespace Pellarex.Analitica
{
    /// <summary>
    /// Names of the members of the analytic movement rows (RigaMovimentoAnalitico and
    /// RigaMovimentoAnaliticoPreventivo) as the estimate screens compare them with the edited property.
    /// </summary>
    public static class RigaAnaliticaCommonEntity
    {
        /// <summary>
        /// Each value must match its member name exactly and is case-sensitive, so renaming a row
        /// member without updating its string makes comparisons against this constant stop
        /// matching.
        /// </summary>
        public const string AnagraficaLavorazioniProperty = "AnagraficaLavorazioni";
        public const string ArticoloProperty = "Articolo";
        public const string CodUnitaMisuraProperty = "CodUnitaMisura";
        public const string CostoUnitarioProperty = "CostoUnitario";
        public const string CostoVBProperty = "CostoVB";
        public const string IdSALProperty = "IdSAL";
        public const string LavorazioneEsternaProperty = "LavorazioneEsterna";
        public const string LavorazioneInternaProperty = "LavorazioneInterna";
        public const string MacchinaProperty = "Macchina";
        public const string OperaioProperty = "Operaio";
        public const string OreProperty = "Ore";
        public const string QuantitaProperty = "Quantita";
        public const string RegimeOrarioProperty = "RegimeOrario";
        /// <summary>
        /// Holds the same string as RigaPreventivoManodopera.RicavoVBProperty, so either constant
        /// matches the same edited property name.
        /// </summary>
        public const string RicavoVBProperty = "RicavoVB";
        public const string RigaAutomaticaProperty = "RigaAutomatica";
        public const string RuoloProperty = "Ruolo";
    }
}
