/*
 * Declares TipoCriterioGenerazioneRiga and TipoFileGenerazioneAmmistrazione. Neither sets explicit
 * values, so members are numbered from 0 in declaration order.
 */
using System.Linq.Expressions;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Entity;

namespace Pellarex.Distinte
{
    public enum TipoCriterioGenerazioneRiga
    {
        UnaRigaPerCliente,
        UnaRigaPerRata,
        UnaRigaPerPartita,
        LiquidazioneEffetto
    }

    public enum TipoFileGenerazioneAmmistrazione
    {
        BON,
        RIBA,
        BONXML,
        RIDXML,
        Disposizione,
        Sepa,
        SepaB2B,
        ViaBanca
    }
}
