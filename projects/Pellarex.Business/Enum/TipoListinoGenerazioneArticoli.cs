/*
 * Int codes 0 to 3; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoListinoGenerazioneArticoli
    {
        Nessuno = 0,

        ListiniCliente = 1,

        ListiniFornitore = 2,

        TuttiListini = 3
    }
}
