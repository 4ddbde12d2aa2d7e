using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// Charges are numbered 1 to 11, with Nessuno 0 as the default; add new ones after AltriCosti
    /// so stored numbers stay put.
    /// </summary>
    public enum TipoServizioTrasporto
    {
        Nessuno = 0,
        MaggiorazioneNolo = 1,
        AnnullamentoContrassegno = 2,
        Prenotazione = 3,
        SovraccaricoCarburante = 4,
        Riconsegna = 5,
        SpondaIdraulica = 6,

        /// <summary>
        /// Spese applicate alle operazioni di deposito e facchinaggio realaizzate 
        /// per conto del cliente
        /// </summary>
        GiacenzaESpeseDossier = 7,
        ConsegnaEspressaETassativa = 8,
        Facchinaggio = 9,
        GDO = 10,
        AltriCosti = 11,
    }
}
