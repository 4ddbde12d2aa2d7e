namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// What the registry existence check looks for duplicates in (VerificaEsistenzaAnagraficaParamEntity.ControllaDuplicato).
    /// </summary>
    public static class CheckAnagraficaKey
    {
        public const short Anagrafica = 0;
    }
}
