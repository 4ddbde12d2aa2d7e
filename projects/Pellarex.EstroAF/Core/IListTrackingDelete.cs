/*
 * Reads all or deleted items, sets deleted items, and toggles tracking.
 */
using System.Collections;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Core
{
    public interface IListTrackingDelete
    {
        IList GetAll();

        IList GetDeleted();

        void SetDeleted(IList list);

        bool Enabled { get; set; }
    }
}
