using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuno = 0 is the default; row kinds are numbered 1 to 5.
    /// </summary>
    public enum TipoRigaParcella
    {
        Nessuno = 0,
        Compenso = 1,
        SpeseAnticipate = 2,
        NonImponibile = 3,
        CassaAlbo = 4,
        Rivalsa = 5,
        Percipiente = 6,
        Previdenziale = 7,
        Indetraibile = 8,
        Competenza = 9,
        Servizio = 10,
        Sconto = 11,
        Normale = 12,
        Ritenuta = 13,
        NonImponibileASpese = 14,
        CompensiImponibili = 15,
        CompensiNonImponibili = 16,
        SpeseAGGIVEperAnticipoComp = 17,
        RitenutaAcconto = 18,
        SpeseNonImpgAnticipate = 19,
        Contributo = 20,
        RettificaContributo = 21,
        RettificaRitenuta = 22,
        Rit = 23,
        RdA = 24,
        AltriCompensi = 25,
        SpeseAnticipateSoggetta = 26,
        SoggettoAIva = 27,
        NonSoggettoAIva = 28,
        RivalsaSoggettaEnasarco = 29,
        CassaSoggettaAEnasarco = 30,
        Default = 31,
        RigaRitenuta = 32,
        RigaContributoInPS = 33,
        RigaContributoIntegrativo = 34
    }
}
