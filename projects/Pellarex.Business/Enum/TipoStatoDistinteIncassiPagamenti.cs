using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// States run 0 to 5, and Tutte = 6 is placed after them as the filter choice.
    /// </summary>
    public enum TipoStatoDistinteIncassiPagamenti
    {
        Nuova = 0,
        ContabilizzataDefinitiva = 1,
        ContabilizzataProvvisoria = 2,
        ContabilizzataEliminata = 3,

        //Programmi Webwork contenuti in Avantaggio
        ContabilizzataParziale = 4,
        ContabilizzataTotaleMista = 5,
        /// <summary>
        /// Stato Tutte : se viene selezionato questo filtro 
        /// vengono visualizzati tutti i dati
        /// </summary>
        Tutte = 6,
        Insoluta = 7,
        Incassata = 8,
        NumerataEContabilizzata = 9,
        StampataEAccreditata = 10,
        Gestito = 11,
        InAttesaDistinta = 12,
        IncassatoCBI = 13,
        IncassatoManuale = 14,
        PagatoManuale = 15,
        Emessa = 16,
    }
}
