/*
 * Holds fixed list names as string constants, one per registry list, each equal to its own
 * identifier. Because they are const, the values are copied into calling assemblies at compile
 * time, so changing a value only takes effect in those callers after they are rebuilt. The class
 * is static and has no members besides the constants.
 */
namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Names of the lists (cards and views) the registry managers' lookup fields open, as the other
    /// managers' ViewName and the ManagerLocator name them.
    /// </summary>
    public static class ListNames
    {
        /// <summary>
        /// Every value spells its field name exactly, so renaming a field does not change the
        /// string that callers receive.
        /// </summary>
        public const string Famiglie = "Famiglie";
        public const string ClasseArticoli = "ClasseArticoli";
        public const string NaturaArticoli = "NaturaArticoli";
        public const string Marche = "Marche";
        public const string Modelli = "Modelli";
        public const string ContributiConai = "ContributiConai";
        public const string TipologieConai = "TipologieConai";
        public const string Nazioni = "Nazioni";
        public const string NomenclatureIntra = "NomenclatureIntra";
        public const string ParametriLotti = "ParametriLotti";
        public const string ParametriMatricole = "ParametriMatricole";
        public const string CategorieVarianti = "CategorieVarianti";
        public const string CategorieLifo = "CategorieLifo";
        public const string RevisioneDistintaBase = "RevisioneDistintaBase";
        public const string CentriLavoro = "CentriLavoro";
        public const string TipologieConfezioni = "TipologieConfezioni";
        public const string Coordinate = "Coordinate";
        public const string FamigliaAttributi = "FamigliaAttributi";
        public const string AnagraficaVarianti = "AnagraficaVarianti";
        public const string CategorieClienti = "CategorieClienti";
        public const string CategorieFornitori = "CategorieFornitori";
        public const string TipologieBloccoClienti = "TipologieBloccoClienti";
        public const string SezionaliIvaAttivi = "SezionaliIvaAttivi";
        public const string Rating = "Rating";
        public const string VociFinanziarie = "VociFinanziarie";
        /// <summary>
        /// The three CatClassificazioniClienti names share a stem and differ only by the Macro and
        /// Sotto suffixes, with the plain name listed between them.
        /// </summary>
        public const string CatClassificazioniClientiMacro = "CatClassificazioniClientiMacro";
        public const string CatClassificazioniClienti = "CatClassificazioniClienti";
        public const string CatClassificazioniClientiSotto = "CatClassificazioniClientiSotto";
    }
}
