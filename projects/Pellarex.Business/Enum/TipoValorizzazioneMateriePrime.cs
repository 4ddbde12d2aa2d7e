using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// CostoMedio is 2 here but 3 in TipoValoreAcquisto, so map between the two by name, not by
    /// cast.
    /// </summary>
    public enum TipoValorizzazioneMateriePrime
    {
        Nessuno = 0,//=> NON UTILIZZATO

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
        UltimoCosto = 4
    }
}
