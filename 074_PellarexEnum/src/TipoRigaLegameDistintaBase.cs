using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// The numbers differ from TipoRigaDocumento, e.g. MateriaPrima 3 here, 9 there.
    /// </summary>
    public enum TipoRigaLegameDistintaBase
    {
        Nessuno = 0,
        DistintaGhost = 1,
        Semilavorato = 2,
        MateriaPrima = 3,
        Servizio = 4,
        Costo = 5,
        Nota = 6,
    }
}
