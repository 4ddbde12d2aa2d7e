namespace Pellarex.Contabilita
{
    /// <summary>
    /// Nomi delle proprietà comuni delle stampe dei registri.
    /// </summary>
    public static class FieldCommon
    {
        public const string Anno = "Anno";

        public const string PeriodoTabellato = "PeriodoTabellato";

        public const string IntestaBollato = "IntestaBollato";

        public const string NumberOfPages = "NumberOfPages";
    }
}
