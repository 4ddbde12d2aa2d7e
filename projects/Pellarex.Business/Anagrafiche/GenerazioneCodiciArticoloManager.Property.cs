namespace Pellarex.Anagrafiche
{
    public partial class GenerazioneCodiciArticoloManager
    {
        /// <summary>
        /// Names of the properties of the item code generation wizard's entity that OnDataChanged tells apart, as the
        /// entity raises them in its change notifications (DataChangedEventArgs.Property).
        /// </summary>
        private static class Property
        {
            public const string ArticoloDa = "ArticoloDa";
            public const string ArticoloA = "ArticoloA";
            public const string Descrizione = "Descrizione";
            public const string CategoriaVariante1 = "CategoriaVariante1";
            public const string CategoriaVariante2 = "CategoriaVariante2";
            public const string CategoriaVariante3 = "CategoriaVariante3";
            public const string CategoriaVariante4 = "CategoriaVariante4";
            public const string CategoriaVariante5 = "CategoriaVariante5";
            public const string CategoriaMerceologica = "CategoriaMerceologica";
            public const string CategoriaStatistica = "CategoriaStatistica";
            public const string Famiglia = "Famiglia";
            public const string Classe = "Classe";
            public const string Natura = "Natura";
            public const string Marca = "Marca";
            public const string Modello = "Modello";
            public const string Reparto = "Reparto";
            public const string CategoriaProvvigioni = "CategoriaProvvigioni";
            public const string CategoriaValorizzazione = "CategoriaValorizzazione";
            public const string TipoListino = "TipoListino";
            public const string EreditaPromozioni = "EreditaPromozioni";
            public const string BaseVariante = "BaseVariante";
            public const string GestitoVarianti = "GestitoVarianti";
        }

        /// <summary>
        /// Names of the wizard's steps, as the entity lists them (GenerazioneCodiciArticoloEntity, CurrentState).
        /// </summary>
        private static class Page
        {
            public const string Filtri = "Filtri";
        }
    }
}
