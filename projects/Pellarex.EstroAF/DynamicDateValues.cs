namespace Pellarex.EstroAF
{
    /// <summary>
    /// Costanti per i valori dinamici di colonne di tipo Data
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public enum DynamicDateValues
    {
        /// <summary>
        /// None is 0, the default for an unset value, and gives no dynamic date. The fiscal-year
        /// members follow the current financial year, while FirstDayOfYear and LastDayOfYear follow
        /// the calendar year.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        None = 0,
        /// <summary>
        /// Primo giorno del mese corrente in base alla data di sistema
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        FirstDayOfMonth = 1,
        /// <summary>
        /// Ultimo giorno del mese corrente in base alla data di sistema
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        LastDayOfMonth = 2,
        /// <summary>
        /// Primo giorno dell'esercizio corrente
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        FirstDayOfFiscalYear = 3,
        /// <summary>
        /// Ultimo giorno dell'esercizio corrente
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        LastDayOfFiscalYear = 4,
        /// <summary>
        /// Primo giorno dell'anno civile corrente
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        FirstDayOfYear = 5,
        /// <summary>
        /// Ultimo giorno dell'anno civile corrente
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        LastDayOfYear = 6,
        /// <summary>
        /// Data di applicazione (MachineState: App.Date)
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        AppDate = 7,
        /// <summary>
        /// Data di applicazione più una settimana
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        NextWeek = 9,
        /// <summary>
        /// Data di applicazione più un mese
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        NextMonth = 10,
        /// <summary>
        /// Data minima che il database accetta (inizio di un intervallo aperto)
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        MinDate = 11,
        /// <summary>
        /// Data massima che il database accetta (fine di un intervallo aperto)
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        MaxDate = 12,
        /// <summary>
        /// Primo giorno del mese successivo alla data di applicazione
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        StartDateOfNextMonth = 13,
        /// <summary>
        /// Giorno precedente la data di applicazione
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        Yesterday = 14,
        /// <summary>
        /// Giorno successivo alla data di applicazione
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        Tomorrow = 15,
        /// <summary>
        /// Primo giorno del mese precedente a quello della data di applicazione
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        FirstDayOfLastMonth = 16,
        /// <summary>
        /// Data di applicazione più un anno
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        TodayAddYear1 = 17,
        /// <summary>
        /// Ultimo giorno del periodo (mese) precedente a quello della data di applicazione
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        LastDayOfPreviousPeriod = 18
    }
}
