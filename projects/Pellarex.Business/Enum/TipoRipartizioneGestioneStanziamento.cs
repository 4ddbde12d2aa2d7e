/*
 * Names the ways an allocation can be split over time; Nessuno is 0, the default value.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoRipartizioneGestioneStanziamento
    {
        Nessuno = 0,
        Mensile = 1,
        Annuale = 2,
        Libero = 3,
        SoggettoAConsiderazioneOrdine = 4,
        EccezioneOrdine = 5,
        OrdineAConsuntivo = 6,
    }
}
