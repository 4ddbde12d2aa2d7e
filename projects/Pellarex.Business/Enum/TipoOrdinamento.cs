/*
 * Int codes 0 to 5; DataCompetenza is 0, so an unset value means DataCompetenza.
 */
namespace Pellarex.Enum
{
    public enum TipoOrdinamento
    {
        DataCompetenza = 0,
        
        DataRegistrazione = 1,
        Data = 2,
        DataRegistrazioneProtocollo = 3,
        ConContiNumerici = 4,
        DataProtocolloNumerazione = 5
    }
}
