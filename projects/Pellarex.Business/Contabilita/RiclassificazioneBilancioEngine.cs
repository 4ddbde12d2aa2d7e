using Pellarex.EstroAF.Engines;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Engine della scheda "RiclassificazioneBilancio": legge, controlla e salva lo schema di
    /// bilancio riclassificato con la logica della scheda di base.
    /// </summary>
    public class RiclassificazioneBilancioEngine : CardEngineBase
    {
        protected RiclassificazioneBilancioEngine(string itemName) : base(itemName)
        {
        }
    }
}
