/*
 * Int codes 0 to 9 with no gaps; Documenti is 0, so an unset field reads as Documenti.
 */
namespace Pellarex.Enum
{
    public enum TipoOrigineStampaDocumenti
    {
        Documenti = 0,

        FatturazioneDifferita = 1,

        StampaDocumenti = 2,

        OperazioniDifferite = 3,

        InvioMail = 4,

        Archiviazione = 5,

        SchedaDiTrasporto = 6,
        Fincatura = 7,
        StampaDiretta = 8,
        QueryDaId_Doc = 9
    }
}
