/*
 * Int codes 0 to 8 with no "none" member, so a value that was never set reads as Autorizzazione.
 */
namespace Pellarex.Enum
{
    public enum TipoOperazioneAutorizzazione
    {
        Autorizzazione = 0,
        Autorizzapercontodi = 1,
        Deautorizzazione = 2,
        ENTRAMBE = 3,
        SOLOBANCA = 4,
        AutorizzazioneSenzaDistinta = 5,
        Visualizza = 6,
        AutorizzaConSB = 7,
        AutorizzaSenzaSB = 8
    }
}
