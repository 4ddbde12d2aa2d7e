/*
 * Links a master PagedData to a slave PagedData in a one-to-many relation, keeping a SlaveCache of
 * PagerResult entries where entry i holds the slave page for master row i. Setting
 * MasterCurrentPosition picks the cache entry, pushes it into the slave through
 * SetSlavePagerResult, reads the master's relation value and raises notification names such as
 * SyncSlaveDataStart for listeners. SetMasterPagerResult and Refresh take arrays whose first
 * element is the master result and the rest the slave cache, and both detach all row and
 * collection handlers before replacing data and attach them again afterwards. Collection and row
 * handlers keep IsSelected and integer relation keys aligned between master and slave, and
 * GetSlave can add a pending new slave row that is committed on its first property change or
 * cancelled later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.Serialization;
using Pellarex.EstroAF.Core;
using System.Collections.Specialized;
using System.Data;

namespace Pellarex.EstroAF
{ 
  [DataContract]
  public abstract class AbstractPagedData1N : IPagedData1N, INotifyPropertyChanged, IDisposable
  {
    [DataMember]
    private bool mIsMasterPositionFixed;
    private bool mSelectingItems;
    /// <summary>
    /// -1 means no master row has been chosen yet; deserialization resets it to 0.
    /// </summary>
    protected int mMasterCurrentPosition = -1;

    #region Properties
    public string Name
    {
      get
      {
        return this.iThis.Name;
      }
    }

    public AbstractPagedData Master
    {
      get
      {
        return (AbstractPagedData)this.iThis.Master;
      }
    }

    public AbstractPagedData Slave
    {
      get
      {
        return (AbstractPagedData)this.iThis.Slave;
      }
    }

    public PropertyRelation Relation
    {
      get
      {
        return this.iThis.Relation;
      }
      set { this.iThis.Relation = value; }
    }

    /// <summary>
    /// Casts to the interface so the explicitly implemented members, whose values live in the
    /// serialized auto-properties below, can be read and written from inside the class; the public
    /// Name, Master, Slave and Relation forward through it.
    /// </summary>
    protected IPagedData1N iThis
    {
      get
      {
        return this;
      }
    }
    #endregion

    #region IPagedData1N data in cache

    [DataMember]
    string IPagedData1N.Name
    {
      get;
      set;
    }

    [DataMember]
    PropertyRelation IPagedData1N.Relation
    {
      get;
      set;
    }

    [DataMember]
    IPagedData IPagedData1N.Master
    {
      get;
      set;
    }

    [DataMember]
    IPagedData IPagedData1N.Slave
    {
      get;
      set;
    }

    [DataMember]
    List<PagerResult> IPagedData1N.SlaveCache
    {
      get;
      set;
    }

    int IPagedData1N.MasterCurrentPosition
    {
      get
      {
        return mMasterCurrentPosition;
      }
      set
      {
        try
        {
          // A negative position or an empty cache leaves everything unchanged and raises no
          // notification.
          if (value >= 0 && iThis.SlaveCache.Count() > 0)
          {
            // questo codice serve per quando si aggiunge un nuovo record
            if (value >= mMasterCurrentPosition && value >= iThis.SlaveCache.Count)
            {
              // Exactly one placeholder entry is appended, so this covers a position equal to the
              // cache count: with 3 entries and value 3, entry 2 gives the row type and entry 3 is
              // added. Its Data is an empty observable list only when entry value-1 holds an
              // IListSource; otherwise it stays null.
              var ts = TypeHelper.GetRowType(iThis.SlaveCache[value - 1].Data);
              IList sourceInstance = null;
              if (iThis.SlaveCache[value - 1].Data is IListSource)
              {
                sourceInstance = MethodHelper.CreateObservableListSource(ts);
              }
              iThis.SlaveCache.Add(new PagerResult()
              {
                Page = 1,
                Pages = 1,
                Records = 1,
                Data = sourceInstance,
              });
            }
            RaiseNotifyPropertyChanged("SyncSlaveDataStart");
            var data = iThis.SlaveCache[value];
            // The position is stored before SetSlavePagerResult runs because that method writes
            // into SlaveCache[mMasterCurrentPosition]; the other order would update the previous
            // row's entry.
            mMasterCurrentPosition = value;
            iThis.SetSlavePagerResult(data);
            ReadCurrentMasterRowValue(value);
            // questo codice serve per mantenere attivo il change tracking anche dopo un Invoke
            EnableTrackingChangedOnSlave();
            RaiseNotifyPropertyChanged("MasterCurrentPosition");
          }
        }
        catch (Exception)
        {
          throw;
        }
      }
    }

    /// <summary>
    /// Copies EnableTrackingChanges from the master collection to the slave; when the master Data
    /// has that interface, the slave Data is cast directly and so must have it too.
    /// </summary>
    private void EnableTrackingChangedOnSlave()
    {
      var collection = this.iThis.Master.Data as ICollectionDataContactSerializazion;
      if (collection != null)
      {
        if (iThis.Slave != null && iThis.Slave.Data != null)
          ((ICollectionDataContactSerializazion)iThis.Slave.Data).EnableTrackingChanges = collection.EnableTrackingChanges;
      }
    }

    private void ReadCurrentMasterRowValue(int value)
    {
      // Out-of-range positions or rows that are not IFieldAccessor leave CurrentMasterRowValue at
      // its previous value.
      if (iThis.Master.Data.Count > 0 && value >= 0 && value < iThis.Master.Data.Count)
      {
        var row = iThis.Master.Data[value] as IFieldAccessor;
        if (row != null)
        {
          iThis.CurrentMasterRowValue = row.Properties[iThis.Relation.PropertyMaster];
        }
      }
    }

    void IPagedData1N.UpdateSlaveCache(object masterEntity, ResultEntity result)
    {
      // If the master entity is no longer in the master list, the cache is not touched, but
      // SyncSlaveDataEnd is still raised.
      int index = iThis.Master.GetList().IndexOf(masterEntity);
      //se siamo qui la lista potrebbe essere cambiata, in tal caso non dobbiamo andare avanti.
      if (index >= 0)
      {
        var pager1N = result.Data.Get<IPagedData1N>(iThis.Name);

        IFieldAccessor rowMaster = null;
        if(masterEntity is IFieldAccessor)
        {
          rowMaster = (IFieldAccessor)masterEntity;
        }

        System.Data.DataRow dataRowMaster = null;
        if (masterEntity is System.Data.DataRow)
        {
          dataRowMaster = (System.Data.DataRow)masterEntity;
        }

        // Picks the first returned slave page that has a row whose slave key equals the master's
        // key, both compared as strings, so an int 42 and a string "42" match. Pages with Data are
        // searched as IFieldAccessor rows, pages without Data as DataTable rows.
        var data = pager1N.SlaveCache.FirstOrDefault(a =>
        {
          if (a.Data != null)
          {
            return a.Data.OfType<IFieldAccessor>().FirstOrDefault(b =>
            {
              return
                Convert.ToString(b.Properties[iThis.Relation.PropertySlave]) ==
                Convert.ToString(rowMaster.Properties[iThis.Relation.PropertyMaster]);
            }) != null;
          }
          else
          {
            return a.DataTable != null && a.DataTable.Rows.OfType<System.Data.DataRow>().FirstOrDefault((a1) =>
            {
              return Convert.ToString(a1[iThis.Relation.PropertySlave]) ==
                Convert.ToString(dataRowMaster[iThis.Relation.PropertyMaster]);
            }) != null;
          }
        });

        // When no page matches, the method returns without raising SyncSlaveDataEnd.
        if (data == null)
          return;

        // Data and DataTable are replaced only when the found page has them, while the four paging
        // counters are always copied into the local entry at the master's index.
        if (data.Data != null)
          iThis.SlaveCache[index].Data = data.Data;
        if (data.DataTable != null)
          iThis.SlaveCache[index].DataTable = data.DataTable;
        iThis.SlaveCache[index].Page = data.Page;
        iThis.SlaveCache[index].Pages = data.Pages;
        iThis.SlaveCache[index].Records = data.Records;
        iThis.SlaveCache[index].SelectedRecords = data.SelectedRecords;

      }

      RaiseNotifyPropertyChanged("SyncSlaveDataEnd");
    }

    void IPagedData1N.ReloadSlave()
    {
      RaiseNotifyPropertyChanged("ReloadSlaveData");
    }

    bool IPagedData1N.IsMasterPositionFixed
    {
      get
      {
        return mIsMasterPositionFixed;
      }
      set
      {
        if (mIsMasterPositionFixed != value)
        {
          mIsMasterPositionFixed = value;
          RaiseNotifyPropertyChanged("IsMasterPositionFixed");
        }
      }
    }

    [DataMember, NoTemplate]
    object IPagedData1N.CurrentMasterRowValue
    {
      get;
      set;
    }

    [DataMember]
    bool IPagedData1N.KeepControlState
    {
      get;
      set;
    }

    /// <summary>
    /// Viene chiamato dal framework durante la deserializzazione del pager in corrispondenza di un Invocazione
    /// </summary>
    /// <param name="masterAndSlaveCache">Il primo elemente rappresenta il master mentre tutti gll atri lo slave</param>
    void IPagedData1N.Refresh(PagerResult[] masterAndSlaveCache)
    {
      if (masterAndSlaveCache == null)
        return;
      if (masterAndSlaveCache.Length == 0)
        return;

      // Handlers are detached first so that swapping master and slave data does not fire the row
      // and collection handlers midway.
      UnsubscribePropertyChanged();

      var master = masterAndSlaveCache[0];
      iThis.Master.SetPagerResult(master);

      // nota in this recon perdiamo un dati lo stato della select del Master
      this.iThis.SlaveCache = new List<PagerResult>();
      for (int i = 1; i < masterAndSlaveCache.Count(); i++)
      {
        this.iThis.SlaveCache.Add(masterAndSlaveCache[i]);
      }

      // Uses the current position, which deserialization has set to 0, so the array needs at least
      // position + 2 elements: one master result plus a slave entry at that index.
      var currentSlaveData = this.iThis.SlaveCache[this.mMasterCurrentPosition];
      this.iThis.Slave.SetPagerResult(currentSlaveData);
      ReadCurrentMasterRowValue(mMasterCurrentPosition);
      // questo codice serve per mantenere attivo il change tracking anche dopo un Invoke
      EnableTrackingChangedOnSlave();

      RaiseNotifyPropertyChanged("Master");
      SubscribePropertyChanged();
    }

    /// <summary>
    /// Viene chiama per aggiornare il risultato del PagedData Slave
    /// </summary>
    /// <param name="result"></param>
    void IPagedData1N.SetSlavePagerResult(PagerResult result)
    {
      // step records how far the update got; on failure it is attached to the exception together
      // with the position and cache count, and the exception is rethrown. Errors while attaching
      // this information are swallowed so the original exception still surfaces.
      int step = 0;
      try
      {
        if (iThis.Slave.Data != null)
        {
          // The old slave rows are detached before the data changes, so rows that are no longer
          // shown stop sending notifications.
          UnscribeCollectionChanged(iThis.Slave.Data);
          foreach (var prs in iThis.Slave.Data.OfType<INotifyPropertyChanged>().ToList())
          {
            prs.PropertyChanged -= new PropertyChangedEventHandler(SlaveRow_PropertyChanged);
          }
        }
        step = 1;

        // -1 in any counter means keep the cached value; Data, in contrast, is always overwritten,
        // even with null.
        if (result.Pages != -1) iThis.SlaveCache[mMasterCurrentPosition].Pages = result.Pages;
        step = 2;
        if (result.Records != -1) iThis.SlaveCache[mMasterCurrentPosition].Records = result.Records;
        step = 3;
        if (result.Page != -1) iThis.SlaveCache[mMasterCurrentPosition].Page = result.Page;
        step = 4;
        if (result.SelectedRecords != -1) iThis.SlaveCache[mMasterCurrentPosition].SelectedRecords = result.SelectedRecords;
        step = 5;

        iThis.SlaveCache[mMasterCurrentPosition].Data = result.Data;
        step = 6;

        iThis.Slave.SetPagerResult(result);
        step = 7;
        RaiseNotifyPropertyChanged("Slave");
        step = 8;

        // The new slave collection and its rows get the handlers, pairing with the detach at the
        // start.
        if (iThis.Slave.Data != null)
        {
          SubscribeCollectionChanged(iThis.Slave.Data);
          step = 7;
          foreach (var prs in iThis.Slave.Data.OfType<INotifyPropertyChanged>().ToList())
          {
            prs.PropertyChanged += new PropertyChangedEventHandler(SlaveRow_PropertyChanged);
          }
        }
      }
      catch (Exception ex)
      {
        try
        {
          ex.AddDebugData($"step: {step}");
          ex.AddInfo("mMasterCurrentPosition", mMasterCurrentPosition);
          ex.AddInfo("iThis.SlaveCache.Count", iThis.SlaveCache.Count);

        }
        catch (Exception)
        {
        }
        throw;
      }
    }

    /// <summary>
    /// Viene chiamato dal framework per aggiornare i dati del Master -> <b>IMPORTANTE</b> nel caso in cui ci fossero paginazioni <br/>
    /// ad esempio sul master non si devono avere anche elementi dello slave dato che non è coerente ha senso
    /// </summary>
    /// <param name="results">il primo elemento è sempre il ris</param>
    void IPagedData1N.SetMasterPagerResult(PagerResult[] results)
    {
      if (results == null)
        return;
      if (results.Length == 0)
        return;

      UnsubscribePropertyChanged();

      // The cache is always rebuilt: with more than one result, results[1] becomes the visible
      // slave, which is the page for master row 0, and results[1..] fill the cache. With only the
      // master result, the cache stays empty and a non-empty slave is replaced by an empty
      // one-page list of its item type.
      iThis.Master.SetPagerResult(results[0]);
      //se ci sono più di due elementi, vuol dire che c'è la cache e lo slave viene re-inizializzato per essere consistente con il primo elemento del Master
      //se no si tiene così poichè i dati dello slave potrebbero venire gestiti da un risultato esterno
      iThis.SlaveCache = new List<PagerResult>();
      if (results.Count() > 1)
      {
        iThis.Slave.SetPagerResult(results[1]);
        for (int i = 1; i < results.Count(); i++)//escluso il padre
        {
          iThis.SlaveCache.Add(results[i]);
        }
      }
      else
      {
        // in questo caso resettiamo lo slave.
        if (iThis.Slave != null && !iThis.Slave.IsEmpty)
        {
          iThis.Slave.SetPagerResult(new PagerResult()
          {
            Page = 1,
            Pages = 1,
            Records = 0,
            Data = MethodHelper.CreateObservableListSource(iThis.Slave.ListItemType)
          });
        }
      }
      RaiseNotifyPropertyChanged("Master");
      RaiseNotifyPropertyChanged("Slave");

      SubscribePropertyChanged();
    }

    /// <summary>
    /// Expects both Master.Data and Slave.Data to be set. Handlers are added as new delegates of
    /// the same methods, so each call must be matched by one UnsubscribePropertyChanged or every
    /// event will be handled twice.
    /// </summary>
    private void SubscribePropertyChanged()
    {
      //vado a iscriversi all'evento di modifica del Master
      SubscribeCollectionChanged(iThis.Master.Data);
      SubscribeCollectionChanged(iThis.Slave.Data);

      //notifica di aggiunta e rimozione del record dalla collection
      if (iThis.Master.Data.Count > 0)
      {
        foreach (var mdr in iThis.Master.Data.OfType<INotifyPropertyChanged>().ToList())
        {
          mdr.PropertyChanged += new PropertyChangedEventHandler(MasterRow_PropertyChanged);
        }
      }

      //notifica di aggiunta e rimozione del record dalla collection
      foreach (var sdr in iThis.Slave.Data.OfType<INotifyPropertyChanged>().ToList())
      {
        sdr.PropertyChanged += new PropertyChangedEventHandler(SlaveRow_PropertyChanged);
      }
    }

    /// <summary>
    /// Removal works by delegate equality on the same method and target, so the fresh delegate
    /// instances here detach the ones added in SubscribePropertyChanged.
    /// </summary>
    private void UnsubscribePropertyChanged()
    {
      //antepone la cancellazione degli eventi di notifica sul del Master che in alcuni casi potrebbe scatenare alcuni problemi
      UnscribeCollectionChanged(iThis.Master.Data);
      //smetto di ascoltare gli eventi fintantochè non ho risolto il tutto.
      if (iThis.Master.Data.Count > 0)
      {
        foreach (var mdr in iThis.Master.Data.OfType<INotifyPropertyChanged>().ToList())
        {
          mdr.PropertyChanged -= new PropertyChangedEventHandler(MasterRow_PropertyChanged);
        }
      }

      if (iThis.Slave.Data != null)
      {
        UnscribeCollectionChanged(iThis.Slave.Data);
        foreach (var sdr in iThis.Slave.Data.OfType<INotifyPropertyChanged>().ToList())
        {
          sdr.PropertyChanged -= new PropertyChangedEventHandler(SlaveRow_PropertyChanged);
        }
      }
    }

    /// <summary>
    /// Lists that do not implement INotifyCollectionChanged are ignored here and in
    /// SubscribeCollectionChanged.
    /// </summary>
    private void UnscribeCollectionChanged(IList data)
    {
      var observableData = data as INotifyCollectionChanged;
      if (observableData != null)
      {
        observableData.CollectionChanged -=
          new NotifyCollectionChangedEventHandler(Data_CollectionChanged);
      }
    }

    private void SubscribeCollectionChanged(IList data)
    {
      var observableData = data as INotifyCollectionChanged;
      if (observableData != null)
      {
        observableData.CollectionChanged +=
          new NotifyCollectionChangedEventHandler(Data_CollectionChanged);
      }
    }

    private void SlaveRow_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // A slave IsSelected change is copied to the master row whose key matches the slave's key as
      // a string, using the slave's TotalIsSelectedState; the master handler is detached during
      // that write so the change does not raise IsSelectedMaster. No matching master row throws.
      if (e.PropertyName == "IsSelected")
      {
        IFieldAccessor rowSlave = sender as IFieldAccessor;
        var slaveValue = rowSlave.Fields[iThis.Relation.PropertySlave];
        IFieldAccessor rowMaster = iThis.Master.Data.OfType<IFieldAccessor>().FirstOrDefault(a => Convert.ToString(a.Fields[iThis.Relation.PropertyMaster]) == Convert.ToString(slaveValue));
        if (rowMaster != null)
        {
          var isSelected = rowMaster.Field<TempTableColumnIsSelected>("IsSelected");
          var rowMasterNotifyProperyChanged = rowMaster as INotifyPropertyChanged;
          if (rowMasterNotifyProperyChanged != null) rowMasterNotifyProperyChanged.PropertyChanged -= new PropertyChangedEventHandler(MasterRow_PropertyChanged);
          rowMaster.Fields["IsSelected"] = iThis.Slave.TotalIsSelectedState;
          if (rowMasterNotifyProperyChanged != null) rowMasterNotifyProperyChanged.PropertyChanged += new PropertyChangedEventHandler(MasterRow_PropertyChanged);
        }
        else
        {
          throw new Exception(new TextItem("Riga master non trovata per valore slave {0}", -1, new string[] { slaveValue.ToString() }).Text);
        }
      }
      // For Int relations, any property change on a slave row copies the current master row's key
      // into it again, so slave rows stay linked to the master row at mMasterCurrentPosition.
      if (iThis.Relation.DataType == DataType.Int)
      {
        IFieldAccessor rowSlave = sender as IFieldAccessor;
        IFieldAccessor rowMaster = (IFieldAccessor)iThis.Master.Data[mMasterCurrentPosition];
        rowSlave.Properties[iThis.Relation.PropertySlave] = rowMaster.Properties[iThis.Relation.PropertyMaster];
      }
    }

    private void MasterRow_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "IsSelected")
      {
        var row = sender as IFieldAccessor;
        TempTableColumnIsSelected rowMasterState = row.Field<TempTableColumnIsSelected>("IsSelected");
        // PartiallySelected does not raise IsSelectedMaster; only the fully selected and
        // unselected states do.
        if (rowMasterState != TempTableColumnIsSelected.PartiallySelected)
          RaiseNotifyPropertyChanged("IsSelectedMaster");
      }
    }

    /// <summary>
    /// Only the first item of NewItems or OldItems is handled, so each event is expected to carry
    /// one row. A master add gets a key and then the row handler.
    /// </summary>
    private void Data_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      //semaforo per intercettare e intervenire solo sui due distinti ID, evitando di scatenare la nuova script nel caso di modifica di un record slave
      if (sender.Equals(iThis.Master.Data))
      {
        INotifyPropertyChanged item;
        switch (e.Action)
        {
        case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
          item = e.NewItems[0] as INotifyPropertyChanged;
          // The key is assigned synchronously, on the thread that changed the list, so each new
          // row sees the keys of the rows added before it.
          UpdateMasterRelationProperty(item);
          item.PropertyChanged += new PropertyChangedEventHandler(MasterRow_PropertyChanged);
          break;
        case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
          item = e.OldItems[0] as INotifyPropertyChanged;
          item.PropertyChanged -= new PropertyChangedEventHandler(MasterRow_PropertyChanged);
          //vado a trovare la riga citata dall'elemento del master cancellato ovvero master.Relation.PropertyMaster
          if (e.OldStartingIndex >= iThis.SlaveCache.Count)
            break;
          PagerResult data = iThis.SlaveCache[e.OldStartingIndex];
          if (data.Data != null)
            data.Data.Clear();
          data.Page = 1;
          data.Pages = 0;
          data.Records = 0;
          iThis.SlaveCache.RemoveAt(e.OldStartingIndex);
          iThis.Slave.SetPagerResult(data);
          break;
        }
      }
      // Slave adds and removes only attach or detach the slave row handler; the cache is not
      // changed.
      if (sender.Equals(iThis.Slave.Data))
      {
        switch (e.Action)
        {
        case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
          var item = e.NewItems[0] as INotifyPropertyChanged;
          item.PropertyChanged += new PropertyChangedEventHandler(SlaveRow_PropertyChanged);
          break;
        case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
          item = e.OldItems[0] as INotifyPropertyChanged;
          item.PropertyChanged -= new PropertyChangedEventHandler(SlaveRow_PropertyChanged);
          break;
        }
      }
    }

    /// <summary>
    /// For Int relations the new key is the largest key in the master data plus one, counting the
    /// new row's current value as well: existing keys 1 and 4 and a new row's 0 give 5. Other data
    /// types are left unchanged.
    /// </summary>
    private void UpdateMasterRelationProperty(object itemMaster)
    {
      IFieldAccessor rowMaster = itemMaster as IFieldAccessor;
      if (iThis.Relation.DataType == DataType.Int)
      {
        var max = iThis.Master.Data.OfType<IFieldAccessor>().Max(a => Convert.ToInt32(a.Fields[iThis.Relation.PropertyMaster])) + 1;
        rowMaster.Properties[iThis.Relation.PropertyMaster] = max;
      }
    }

    #endregion

    #region Deserializzazione
    /// <summary>
    /// Marked NonSerialized so subscribers are not written out; RaiseNotifyPropertyChanged also
    /// raises names that are not properties, such as SyncSlaveDataStart, ReloadSlaveData and
    /// IsSelectedMaster.
    /// </summary>
    [field: NonSerialized]
    private event PropertyChangedEventHandler mPropertyChanged;
    event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
    {
      add
      {
        mPropertyChanged += value;
      }
      remove
      {
        mPropertyChanged -= value;
      }
    }
    protected void RaiseNotifyPropertyChanged(string propertyName)
    {
      if (this.mPropertyChanged != null)
      {
        mPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    /// <summary>
    /// After deserialization cache entry 0 is current, which Refresh then shows, and the handlers
    /// are attached again because event subscriptions are not carried through serialization.
    /// </summary>
    [OnDeserialized]
    private void OnDeserialed(StreamingContext context)
    {
      mMasterCurrentPosition = 0;
      // il codice qui è fondamentale per poter effettivamente mantenere l'ascoko
      // sulle proprietà sia del Master sia Slave
      SubscribePropertyChanged();
    }
    #endregion

    #region Distruzione
    /// <summary>
    /// A pending slave row is cancelled, handlers are detached and all references are dropped, so
    /// the object cannot be used for paging afterwards.
    /// </summary>
    void IDisposable.Dispose()
    {
      DisposeSlavePendingRow();

      UnsubscribePropertyChanged();
      this.iThis.Master = null;
      this.iThis.Slave = null;
      this.iThis.SlaveCache = null;
    }
    #endregion
    
    public IReadOnlyList<T> GetSlave<T>(AbstractBindableEntity masterEntity) 
      where T : AbstractUpdatableEntity, new()
    {
      // Returns null when the master entity is not in the master list. A DataTable in the cache
      // entry is used instead of Data when both are set.
      int index = iThis.Master.GetList().IndexOf(masterEntity);
      if (index >= 0)
      {
        // Any earlier pending row is cancelled first, so there is at most one pending row at a
        // time.
        DisposeSlavePendingRow();

        System.ComponentModel.IListSource listSource = iThis.SlaveCache[index].Data as IListSource;
        if (iThis.SlaveCache[index].DataTable != null)
          listSource = iThis.SlaveCache[index].DataTable;
        var bl = listSource.GetList() as IBindingList;
        // An empty list that supports ICancelAddNew gets a new T as a pending row at index 0. Its
        // first property change commits it through EndNew(0); otherwise the next GetSlave or
        // Dispose cancels it with CancelNew(0).
        if(bl.Count == 0 && typeof(ICancelAddNew).IsAssignableFrom(bl.GetType()))
        {
          var newItem = new T();
          bl.Add(newItem);
          mSlavePendingRow = new SlavePendingRow()
          {
            Row = (INotifyPropertyChanged)newItem,
            List = (ICancelAddNew)bl,
          };
          newItem.PropertyChanged += new PropertyChangedEventHandler(PendingInstance_PropertyChanged);
        }
        return TypeHelper.CreateReadOnlyCollection<T>(listSource.GetList());
      }
      return null;
    }

    private SlavePendingRow mSlavePendingRow{ get; set; }

    private void DisposeSlavePendingRow()
    {
      if (mSlavePendingRow != null)
      {
        mSlavePendingRow.Row.PropertyChanged -= new PropertyChangedEventHandler(PendingInstance_PropertyChanged);

        mSlavePendingRow.List.CancelNew(0);
      }
    }

    /// <summary>
    /// The handler detaches itself, so only the first property change commits the pending row and
    /// clears mSlavePendingRow.
    /// </summary>
    private void PendingInstance_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      var item = (INotifyPropertyChanged)sender;
      item.PropertyChanged -= new PropertyChangedEventHandler(PendingInstance_PropertyChanged);
      this.mSlavePendingRow.List.EndNew(0);
      mSlavePendingRow = null;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool SelectingItems
    {
      get
      {
        return mSelectingItems;
      }
      set
      {
        if (mSelectingItems != value)
        {
          mSelectingItems = value;
          this.RaiseNotifyPropertyChanged("SelectingItems");
        }
      }
    }
  }

  /// <summary>
  /// Pairs the pending new row with the list that can commit or cancel it.
  /// </summary>
  internal class SlavePendingRow
  {
    public INotifyPropertyChanged Row { get; set; }
    public System.ComponentModel.ICancelAddNew List { get; set; }
  }

	[DataContract]
	[KnownType(typeof(PagedData))]
  public class PagedData1N : AbstractPagedData1N
	{
    /// <summary>
    /// The name is stored in the serialized interface property, which the public Name reads.
    /// </summary>
    public PagedData1N(string name)
    {
      iThis.Name = name;
    }
    
    /// <summary>
    /// Hides the base Master and Slave with PagedData-typed versions that also allow setting the
    /// interface properties directly.
    /// </summary>
    public new PagedData Master
		{
			get 
			{
        return (PagedData)this.iThis.Master;
			}
			set { this.iThis.Master = value; }
		}
    
    public new PagedData Slave
		{
			get 
			{
        return (PagedData)this.iThis.Slave;
			}
			set { this.iThis.Slave = value; }
		}
	}
}
