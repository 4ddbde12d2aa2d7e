namespace Pellarex.Servizi
{
    /// <summary>
    /// Column names of MAGAnagraficaArticoli, the article registry, as the report filters name them
    /// (nameof).
    /// </summary>
    public static class AnagraficaArticoli
    {
        public const string CodArt = "CodArt";
    }
}
