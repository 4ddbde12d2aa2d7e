/*
 * Links a master IPagedData to a slave IPagedData through a PropertyRelation and is disposable.
 * Master results arrive as an array and slave results one at a time, with slave PagerResults kept
 * in SlaveCache; GetSlave returns typed slave entities for a master entity, and Refresh takes
 * master and slave results together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Pellarex.EstroAF.Core
{
    public interface IPagedData1N : INotifyPropertyChanged, IDisposable
    {
        string Name { get; set; }

        PropertyRelation Relation { get; set; }

        IPagedData Master { get; set; }

        IPagedData Slave { get; set; }

        List<PagerResult> SlaveCache { get; set; }

        int MasterCurrentPosition { get; set; }

        void SetMasterPagerResult(PagerResult[] results);

        void SetSlavePagerResult(PagerResult result);
                
        IReadOnlyList<T> GetSlave<T>(AbstractBindableEntity masterEntity)
            where T : AbstractUpdatableEntity, new();

        void UpdateSlaveCache(object masterEntity, ResultEntity result);

        void ReloadSlave();

        bool IsMasterPositionFixed { get; set; }

        object CurrentMasterRowValue { get; set; }

        bool KeepControlState { get; set; }

        void Refresh(PagerResult[] masterAndSlaveCache);
    }
}
