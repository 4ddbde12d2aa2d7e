namespace Pellarex.Servizi
{
    /// <summary>
    /// Column names of STDSchemiImportazioneFileTeste, the file import schema headers, as the
    /// report filters name them (nameof).
    /// </summary>
    public static class DBSTDSchemiImportazioneFileTeste
    {
        public const string TipoSeparatore = "TipoSeparatore";
    }
}
