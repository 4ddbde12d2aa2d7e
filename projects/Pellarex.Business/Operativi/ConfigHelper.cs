using Pellarex.EstroAF.Factories;

namespace Pellarex.Operativi
{
    /// <summary>
    /// Settings and server access a document manager hands to CausaleManager/CommandHelper, which
    /// have no server command of their own.
    /// </summary>
    public class ConfigHelper
    {
        public ConfigHelper(EDIAbstractFactoryBase albeTor, DocumentoOperativoEntity documento)
        {
            AlbeTor = albeTor;
            Documento = documento;
        }

        public EDIAbstractFactoryBase AlbeTor { get; private set; }

        public DocumentoOperativoEntity Documento { get; private set; }

        // No setting, column or SQL names this: a plain settable flag, off by default.
        public bool AttivaDateContabiliCausali { get; set; }
    }
}
