using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// Keeps the report numbering: 2 and 4 are skipped, so CostoAcquisto stays 3.
    /// </summary>
    public enum TipoValorizzazioneServiziReport
    {
        Nessuno = 0,

        /// <summary>
        /// Servizio valorizzato a costo standard
        /// </summary>
        CostoStandard = 1,

        /// <summary>
        /// Servizio valorizzato a costo acquisto
        /// </summary>
        CostoAcquisto = 3,

        ImpostazioniDistintaBase = 14,
        DistintaDiBasediGarlalin = 15,
    }
}
