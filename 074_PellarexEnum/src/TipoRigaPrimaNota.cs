using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// The value decides the "Tipo conto" label and the row colour described on each member.
    /// NonDefinita = 0 is also what an unset field holds, so any row whose type is never assigned
    /// shows as undefined.
    /// </summary>
    public enum TipoRigaPrimaNota
    {
        /// <summary>
        /// In caso di scrittura manuale della qurta riga
        /// di prima nota il programma al tab di chiusura
        /// presenta alla dicitura "Tipo conto" un valore 
        /// non definito
        /// </summary>
        NonDefinita = 0,

        /// <summary>
        /// In caso di preselezioni su sub-codice il programma presenta
        /// la dicitura "Tipo conto" in automatico su "Cliente/Fornitore"
        /// e colora la riga di colore blu
        /// </summary>
        CliFor = 1,

        /// <summary>
        /// In caso di preselezioni su causale iva il programma presenta
        /// la dicitura "Tipo conto" in automatico su "Iva"
        /// e colora la riga di colore marrone
        /// </summary>
        Iva = 2,
        
        /// <summary>
        /// In caso di preselezioni su contropartita
        /// il programma presenta la dicitura "Tipo conto"
        /// in automatico su "Contropartita"
        /// e colora la riga con colore di default
        /// </summary>
        Contropartita = 3,

        /// <summary>
        /// In caso di preselezioni su programma di generazione giroconto
        /// il programma presenta la dicitura "Tipo conto"
        /// in automatico su "Giroconto"
        /// e colora la riga di colore verde scuro
        /// </summary>
        Giroconto = 4,

        /// <summary>
        /// Riga della ritenuta del percipiente, generata dalla parcella
        /// </summary>
        Percipiente = 5,

        /// <summary>
        /// Riga dei contributi previdenziali (INPS, INAIL, Enasarco), generata dalla parcella
        /// </summary>
        Previdenziale = 6
    }
}
