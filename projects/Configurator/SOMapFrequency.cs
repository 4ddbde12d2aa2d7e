namespace Configurator
{
    /// <summary>
    /// Enumera le possibilità di rinfresco dello Score e Outcome Layer
    /// </summary>
    public enum SOMapFrequency
    {
        /// <summary>
        /// Non calcolare mai.
        /// </summary>
        Never = 0,
        /// <summary>
        /// Ricalcola gli score outcome ogni DieciMinuti
        /// </summary>
        TenMinutes  = 10,
        /// <summary>
        /// Ricalcola gli score outcome ogni MezzOra
        /// </summary>
        HalfHour    = 30,
        /// <summary>
        /// Ricalcola gli score outcome ogni Ora
        /// </summary>
        OneHour     = 60,
        /// <summary>
        /// Ricalcola gli score outcome ogni DueOre
        /// </summary>
        TwoHour     = 120,
        /// <summary>
        /// Ricalcola gli score outcome ogni QuattroOre
        /// </summary>
        FourHour    = 240,

    }
}
