using Pellarex.Common;

namespace Pellarex.Operativi
{
    /// <summary>
    /// A warehouse causal as a document command carries it (DocumentoOperativoEntity.Applica_Causale).
    /// </summary>
    public class CausaleReference
    {
        public CausaleReference(CausaliMagazzino causale)
        {
            Causale = causale;
        }

        public CausaliMagazzino Causale { get; private set; }

        // No column or SQL of the causal names this: a plain settable flag, off by default.
        public bool GestConsegnaCliente { get; set; }
    }
}
