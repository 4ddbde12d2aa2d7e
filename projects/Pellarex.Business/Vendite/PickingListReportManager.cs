/*
 * Backs the picking-list report screen: it adds no control descriptors of its own, only creates
 * the report command on init, and exposes Entity as typed access to the parameters.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex;

namespace Pellarex.Vendite
{
    public class PickingListReportManager : UIManagerBase
    {

        protected ReportCommand mServerCommand;

 

        #region Properties

        #region ControlDescriptor
        

        #endregion ControlDescriptor


        #endregion Properties



        public PickingListReportEntity Entity
        {
            get
            {
                return mEntity as PickingListReportEntity;
            }
        }

        #region Methods
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();

        }
        #endregion Methods
    }
}
