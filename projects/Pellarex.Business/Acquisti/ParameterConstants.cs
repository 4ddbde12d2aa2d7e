namespace Pellarex.Acquisti
{
    /// <summary>
    /// Names of the wizard parameters of the offer request transformation. The engine passes
    /// them to the transformation procedure, whose parameters are named after the entity's
    /// properties. MasterTableName is empty: the filters read from the master table
    /// (Descrizione, ClasseOrdine, ClasseOfferta, StatoOrdine, StatoOfferta) then each take the
    /// name of their own property, as parameters with an empty name do.
    /// </summary>
    public static class ParameterConstants
    {
        public const string NameConsideraOfferteValide = "ConsideraOfferteValide";
        public const string NameDataPresuntaConsegnaDa = "DataPresuntaConsegnaDa";
        public const string NameDataPresuntaConsegnaA = "DataPresuntaConsegnaA";
        public const string MasterTableName = "";
        public const string NameRegistraMagazzino = "RegistraMagazzino";
    }
}
