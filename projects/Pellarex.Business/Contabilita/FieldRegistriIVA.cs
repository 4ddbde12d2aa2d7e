namespace Pellarex.Contabilita
{
    /// <summary>
    /// Nomi delle proprietà delle stampe dei registri IVA.
    /// </summary>
    public static class FieldRegistriIVA
    {
        public const string TipoElaborazione = "TipoElaborazione";

        public const string DatiAccontoAnalitico = "DatiAccontoAnalitico";
    }
}
