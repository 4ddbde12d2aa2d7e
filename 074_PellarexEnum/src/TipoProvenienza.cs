namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuno is 0; Magazzino = 6 closes a contiguous range of origins.
    /// </summary>
    public enum TipoProvenienza
    {
        Nessuno = 0,

        ProduzioneInterna = 1,

        Fornitore = 2,

        ClienteCommittente = 3,

        FornitoTerzista = 4,

        ProdottoDaTerzista = 5,

        Magazzino = 6,
    }
}
