using Pellarex.Vendite;

namespace Pellarex.Terzisti
{
    /// <summary>
    /// Transport data the user may edit for each delivery note of the subcontractor material
    /// withdrawal, read from the simulation's document heads: the same fields as those of the
    /// order invoicing, whose class it extends.
    /// </summary>
    public class PrelievoMaterialiTerzistaDatiModificabili : FatturazioneOrdiniDatiModificabili
    {
    }
}
