using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuno = 0 is the default; answer kinds are numbered 1 to 5.
    /// </summary>
    public enum TipoRisposta
    {
        Nessuno = 0,
        Misura = 1,
        Punti = 2,
        Attributo = 3,
        Check = 4,
        Info = 5,
        Difetto = 6,
        Lista = 7,
        MultiploTesto = 8,
        Numerica = 9,
        SiNo = 10,
        Scelta = 11,
        ChkSemplice = 12,
        Testo = 13,
        Sottoinsieme = 14,
        Documentazione = 15,
        Risposta = 16,
        TestoLibNumeriPunti = 17,
        Solo_OK = 18,
        RispostaSceltaMultipla = 19,
        Testo_Libero = 20,
        RispostaSi_No_NA = 21
    }
}
