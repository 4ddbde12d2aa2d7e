/*
 * Base manager for journal-entry document navigation, shared by the definitive and provisional
 * variants, which append their own filters on load.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Contabilita
{
    public class PrimaNotaContabileNavigazioneDocManager : UIManagerBase
    {

        public override void OnInit()
        {
            base.OnInit();
        }

        /// <summary>
        /// Filtri changes are handled here and are not passed on to the base class; every other
        /// slave list goes to the base handler.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            switch (e.DataSlave)
            {
                case "Filtri":
                    if (e.Property == "IsChecked")
                    {
                        string descrizione = ((DocumentNavigatonFilterEntity)e.CurrentItem).Text;
                    }
                    break;
                default:
                    base.OnDataSlaveChanged(e);
                    break;
            }
        }
    }
}
