/*
 * Int codes 0 to 13, each explicit and consecutive; Nessuno (0) is the default. The next free
 * value is 14, and inserting a member elsewhere shifts none of the others.
 */
namespace Pellarex.Enum
{
    public enum TipoNumerazioneDocumenti
    {
        Nessuno = 0,

        ContabiliDefinitivi = 1,

        ContabiliProvvisori = 2,

        Iva = 3,

        Scontrini = 4,

        Distinte = 5,

        MovimentiMagazzino = 6,

        MovimentiCespiti = 7,

        CentriDiCosto = 8,

        Commesse = 9,

        Preventivi = 10,

        Lotti = 11,

        Matricole = 12,

        Produzione = 13,
    }
}
