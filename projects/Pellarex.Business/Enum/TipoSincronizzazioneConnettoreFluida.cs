/*
 * Sync scopes for the Fluida connector, numbered 0 to 8 without gaps; Nessuno, value 0, is the
 * default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoSincronizzazioneConnettoreFluida
    {
        Nessuno = 0,
        Completa = 1,
        Reparti = 2,
        Personale = 3,
        AnagraficheClienti = 4,
        Commesse = 5,
        LavorazionaInterna = 6,
        Attivita = 7,
        UpdateProgressivi = 8,
    }
}
