/*
 * Lists kinds of data change as int constants numbered 0 to 17 with no gaps, so any int cast in
 * that range gives a named member.
 */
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
        Entity = 9,
        ProprietaDocumentiDiVendita = 10,
        Operazione = 11,
        UseRules = 12,
        UserInterface = 13,
        /// <summary>
        /// The member named Default is 14, so default(TipoDataChanged) does not yield it.
        /// </summary>
        Default = 14,
        BaseProperty = 15,
        SELECTED = 16,
        OnIniData = 17
    }
}
