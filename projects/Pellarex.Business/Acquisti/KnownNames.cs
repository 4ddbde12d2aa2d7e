namespace Pellarex.Acquisti
{
    /// <summary>
    /// Names of the parameters the purchasing report entities pass to their reports: the record
    /// selection names, the location parameters and the report formulas. Each name is the one
    /// the report expects, the same as the matching sales entities write as literals.
    /// </summary>
    public static class KnownNames
    {
        public const string DataRegistrazioneDa = "DataRegistrazioneDa";
        public const string DataRegistrazioneA = "DataRegistrazioneA";
        public const string IdAnagrafica = "IdAnagrafica";
        public const string ClasseOrdine = "ClasseOrdine";
        public const string StatoOrdine = "StatoOrdine";

        public const string StatoMagazzino = "StatoMagazzino";
        public const string StatoRegistrazione = "StatoRegistrazione";
        public const string StatoEmissione = "StatoEmissione";

        public const string StatoRigaOrdine = "StatoRigaOrdine";
        public const string VisualizzaDettagliRiga = "VisualizzaDettagliRiga";
        public const string NoOrdCliCollegati = "NoOrdCliCollegati";
    }
}
