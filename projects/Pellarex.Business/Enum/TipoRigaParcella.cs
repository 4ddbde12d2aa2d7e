/*
 * Lists parcel row kinds as consecutive integers from 0 to 30 with no gaps, so each stored value
 * in that range maps to one member.
 */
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
        CassaPrev = 9,
        CassaProf = 10,
        Competenza = 11,
        Servizio = 12,
        Sconto = 13,
        Normale = 14,
        NonImponibileASpese = 15,
        Ritenuta = 16,
        SpeseAGGIVEperAnticipoComp = 17,
        RitenutaAcconto = 18,
        Contributo = 19,
        RettificaContributo = 20,
        RettificaRitenuta = 21,
        Rit = 22,
        RdA = 23,
        AltriCompensi = 24,
        /// <summary>
        /// Default is an ordinary member worth 25; default(TipoRigaParcella) yields Nessuno 0, not
        /// this member.
        /// </summary>
        Default = 25,
        RigaRitenuta = 26,
        RigaContributoIntegrativo = 27,
        RigaContributoInPS = 28,
        Ristorazione = 29,
        Diritto = 30,
    }
}
