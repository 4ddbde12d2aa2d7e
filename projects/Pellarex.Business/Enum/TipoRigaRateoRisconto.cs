using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// Each value stands for a group of row kinds; the kinds in the summaries are not members.
    /// </summary>
    public enum TipoRigaRateoRisconto
    {
        /// <summary>
        /// Le tipologie di righe di rateo e risconti sono le seguenti:
        ///=> 1. Risconti Attivi
        ///=> 2. Ratei Passivi
        ///=> 3. Risconti Passivi
        ///=> 4. Ratei Attivi
        ///=> 5. Costi Pluriennali
        /// </summary>
        RateiRisconti = 0,

        /// <summary>
        /// Le tipologie di righe di anticipi e posticipi
        /// sono le seguenti:
        /// => 1. Rimanenze Iniziali
        /// => 2. Rimanenze Finali
        /// </summary>
        AnticipiPosticipi = 1,
        Esterno = 2,
        Interno = 3
    }
}
