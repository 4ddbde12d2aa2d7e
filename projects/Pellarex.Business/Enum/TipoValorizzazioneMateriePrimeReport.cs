using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// Values 0 to 4 equal TipoValorizzazioneMateriePrime; 5 to 13 are left undefined here.
    /// </summary>
    public enum TipoValorizzazioneMateriePrimeReport
    {
        Nessuno = 0,

        /// <summary>
        /// Materia prima valorizzata a costo standard
        /// </summary>
        CostoStandard = 1,

        /// <summary>
        /// Materia prima valorizzata a costo medio
        /// </summary>
        CostoMedio = 2,

        /// <summary>
        /// Materia prima valorizzata a costo acquisto
        /// </summary>
        CostoAcquisto = 3,

        /// <summary>
        /// Materia prima valorizzata all'ultimo costo
        /// </summary>
        UltimoCosto = 4,

        /// <summary>
        /// 14 is the same number used for ImpostazioniDistintaBase in the other report lists.
        /// </summary>
        ImpostazioniDistintaBase = 14,
        FissoLegameBase = 15,
        DistintaDiBasediGarlalin = 16,
    }
}
