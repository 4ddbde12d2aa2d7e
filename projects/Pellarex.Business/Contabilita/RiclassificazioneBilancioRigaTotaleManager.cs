/*
 * Lets the user pick total rows of a reclassified balance sheet. Ok returns the rows the server
 * lists under RigheBilancioSelezionate. The BilancioCompleto action flips the full-balance flag
 * and then sends a Refresh with the updated entity.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Collections.Generic;

namespace Pellarex.Contabilita
{
    public class RiclassificazioneBilancioRigaTotaleManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;

        public RiclassificazioneBilancioRigaTotaleEntity Entity
        {
            get { return (RiclassificazioneBilancioRigaTotaleEntity)mEntity; }
        }

        public RiclassificazioneBilancioRigaTotaleManager()
            : base()
        { }

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<ModalCommand>();
        }

        protected override void OnAction(string action)
        {
            switch(action)
            {
                case "Ok":
                    List<RigaRiclassificazioneBilancioTotali> righeBilancio = mServerCommand.ExecuteAction("Ok", Entity).Data.Get<List<RigaRiclassificazioneBilancioTotali>>("RigheBilancioSelezionate");
                    Entity.Result = righeBilancio;
                    break;
                case "BilancioCompleto":
                    // Flipped before the refresh so the entity sent to the server already carries
                    // the new value.
                    Entity.BilancioCompleto = !Entity.BilancioCompleto;
                    LeggiBilancioCompleto();
                    break;
            }
        }

        private void LeggiBilancioCompleto()
        {
            // Only the server call matters here; the returned result is not read.
            ResultEntity result = mServerCommand.ExecuteAction("Refresh", Entity);
        }

    }
}
