/*
 * Receives the delegates a view calls to add or cancel a new item.
 */
using System;

namespace Pellarex.EstroAF.Core
{
    public interface ICollectionViewAction
    {
        void SetActionDelegate(Action addNew, Action cancelNew);
    }
}
