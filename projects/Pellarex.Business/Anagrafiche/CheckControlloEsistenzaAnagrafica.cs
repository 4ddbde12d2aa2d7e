namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Kinds of search of the registry existence check (VerificaEsistenzaAnagraficaParamEntity.TipoRicerca):
    /// by tax code only, or by VAT number only.
    /// </summary>
    public static class CheckControlloEsistenzaAnagrafica
    {
        public const int ControlloSoloCF = 0;
        public const int ControlloSoloPIva = 1;
    }
}
