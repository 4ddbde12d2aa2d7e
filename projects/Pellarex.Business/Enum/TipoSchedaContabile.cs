/*
 * Layouts for an account card, from Sintetica at 0 to SchedaContabile at 11, numbered without
 * gaps; Sintetica is the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoSchedaContabile
    {
        Sintetica = 0,
        Completa = 1,
        SoloValori = 2,
        SoloSaldi = 3,
        MeseSolare = 4,
        Normale = 5,
        Piano = 6,
        RegistrazioneA = 7,
        AnagraficaConto = 8,
        BilancioVerifica = 9,
        RegistroCassa = 10,
        SchedaContabile = 11,
    }
}
