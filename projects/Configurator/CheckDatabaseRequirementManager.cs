/*
 * Shows the database checks that failed: once data is loaded, the client parameter replaces the
 * entity's FailedDatabaseCheckList if it is a List<FailedDatabaseCheckItem>.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;

namespace Configurator
{
    public class CheckDatabaseRequirementManager : UIManagerBase
    {
        public CheckDatabaseRequirementEntity Entity
        {
            get
            {
                return (CheckDatabaseRequirementEntity)mEntity;
            }
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The as cast gives null for a null parameter or one of another type, and then the
            // entity's list is left as it was.
            var list = ClientParam as List<FailedDatabaseCheckItem>;
            if (list != null)
                Entity.FailedDatabaseCheckList = list;
        }
    }
}
