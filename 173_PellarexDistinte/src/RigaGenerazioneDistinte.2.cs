using System.Linq.Expressions;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Entity;

namespace Pellarex.Distinte
{
    /// <summary>
    /// Chooses how generated rows are grouped; UnaRigaPerCliente is the default (0).
    /// </summary>
    public enum TipoCriterioGenerazioneRiga
    {
        UnaRigaPerCliente,
        UnaRigaPerRata,
        UnaRigaPerPartita,
        LiquidazioneEffetto = 3,
    }

    /// <summary>
    /// Types of file the generation can produce; BON is the default (0).
    /// </summary>
    public enum TipoFileGenerazioneAmmistrazione
    {
        BON,
        RIBA,
        BONXML,
        RIDXML,
        SepaB2B = 4,
        ViaBanca = 5,
        Pagamento = 6,
    }
}
