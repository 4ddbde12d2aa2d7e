/*
 * Names how Intrastat charges are split across rows; Nessuna, value 0, is the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoRipartizioneSpeseIntrastat
    {
        Nessuna = 0,
        NumeroRighe = 1,
        MassaNetta = 2,
        ImportoRighe = 3,
        PesoNetto = 4,
        OmaggioConAddebito = 5,
        RipartisciImporto = 6
    }
}
