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
        Previdenziale = 6,
        Saldo = 7,
        AziendaSepa = 8,
        Banca = 9,
        Effetto = 10,
        DifferenzeCambi = 11,
        Documento = 12,
        PrimaRigaContabile = 13,
        QuartaRigaContabile = 14,
        SecondaRigaContabile = 15,
        TerzaRigaContabile = 16,
        Importo = 17,
        Contabile = 18,
        Conto = 19,
        Classica = 20,
        Standard = 21,
        RigaRegolariz = 22,
        Normale = 23,
        ReverseCharge = 24,
        Avere = 25,
        Dare = 26,
        AccontoCassaCorrispettivi = 27,
        Automatica = 28,
        IvaEntrateOInteressi = 29,
        Sezione = 30,
        RigaGenerica = 31,
        SpesaTerzi = 32,
        RepartoIva = 33,
        Totali = 34,
        rigaContabile = 35,
        RigaClienteFornitoreCarter = 36,
        Testa = 37,
        RigaDocumentoContabile = 38,
        TestaDocumentoContabile = 39,
        RigaManuale = 40,
        RitenutaAcconto = 41,
    }
}
