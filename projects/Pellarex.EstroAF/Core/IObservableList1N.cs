/*
 * Pairs a Master list with a Slave list and a settable current position in the master.
 */
using System.Collections;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
    public interface IObservableList1N
    {
        IList Master { get; }

        IList Slave { get; }

        int MasterCurrentPosition { get; set; }
    }
}
