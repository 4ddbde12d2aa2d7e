/*
 * Specialises the supplier-order prints for late deliveries. It adds only an Entity accessor typed
 * to its own entity, and all lookups and filters come from StampeOrdiniFornitoriManager.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    public class StampeOrdiniFornitoriRitardoConsegneManager : StampeOrdiniFornitoriManager
    {

        #region Metodi AF

        public StampeOrdiniFornitoriRitardoConsegneManager() : base()
        {
        }

        public StampeOrdiniFornitoreRitardoConsegneEntity Entity { get { return mEntity as StampeOrdiniFornitoreRitardoConsegneEntity; } }

        #endregion

    }
}
