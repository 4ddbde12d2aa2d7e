/*
 * Values 1 to 7 match TipoSincronizzazioneConnettoreFluida by name and number, but here 0 is Tutti
 * and 8 is Altro.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoSincronizzazioneConnettoreFluidaReport
    {
        Tutti = 0,
        Completa = 1,
        Reparti = 2,
        Personale = 3,
        AnagraficheClienti = 4,
        Commesse = 5,
        LavorazionaInterna = 6,
        Attivita = 7,
        Altro = 8,
        Blocco = 9,
    }
}
