namespace Pellarex.Enum
{
    /// <summary>
    /// No member means none; default(TipoDataChanged) is NumeraDocumento.
    /// </summary>
    public enum TipoDataChanged
    {
        NumeraDocumento = 0,

        RegistraDocumento = 1,

        StampaDocumento = 2,

        RegistraMagazzino = 3,

        AggiornaValoriMagazzino = 4,

        ImpostaVisibilitaOpzioni = 5,

        ImpostaFlagDaDocumentoGiaSalvato = 6,

        ForzaOrdineInCorso = 7,

        ForzaOrdineChiuso = 8,
    }
}
