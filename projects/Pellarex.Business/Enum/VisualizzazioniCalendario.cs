using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// The numbers do not follow span: FullWeek is 6, after Timeline and Gantt.
    /// </summary>
    public enum VisualizzazioniCalendario
    {
        //Giorno
        Day = 0,

        //Settimanale(senza sabato e domenica)
        Week = 1,

        //Mensile
        Month = 2,

        //Settimanale senza sabato e domenica
        WorkWeek = 3,

        Timeline = 4,
        Gantt = 5,

        //Settimanale
        FullWeek = 6
    }
}
