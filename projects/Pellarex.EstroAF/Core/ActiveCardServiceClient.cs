/*
 * Gives one named card item asynchronous read, save, delete, action-check and memo operations
 * against the card service. Every call builds a fresh ActiveCardServiceProxy from the shared
 * cancellation token and an exception callback, so no proxy state carries over between calls.
 * Except for the recent-items read, the caller's callback is wrapped so that it runs only if this
 * client has not been disposed and the token is not cancelled when the reply arrives; otherwise
 * the result is dropped without any signal. Save and delete both send the entity through the same
 * update call after changing it locally.
 */
using System;
using System.Threading;
using Pellarex.EstroAF.Proxy;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
  public class ActiveCardServiceClient : AbstractServiceClient
  {
    /// <summary>
    /// The item name, token, default exception callback and disposed flag all live in the base
    /// class, and this class adds no state of its own.
    /// </summary>
    public ActiveCardServiceClient(string itemName, CancellationToken token, Action<Exception> exceptionHandler = null) : base(itemName, token, exceptionHandler)
    {
    }

    public void ReadConfigAsync(Action<ActiveCardConfig> callback)
    {
      ActiveCardServiceProxy sProxy = new ActiveCardServiceProxy(CancellationToken, mExceptionCallback);

      // The wrapper checks disposal first and then cancellation. If either holds when the proxy
      // answers, callback is never invoked and the caller is not told. The same guard is repeated
      // in the methods below.
      Action<ActiveCardConfig> pCallback = (conf) =>
      {
        if (!mIsDisposed)
        {
          if (!CancellationToken.IsCancellationRequested)
          {
            callback?.Invoke(conf);
          }
        }
      };
      sProxy.GetConfigAsync(mItemName, pCallback);
    }

    public void ReadAsync(object pkValue, bool onlyBrowsing, Action<AbstractActiveCardEntity> callback, Action<Exception> exceptionCallback = null)
    {
      // A non-null exceptionCallback replaces the client's default handler for this read only, and
      // null falls back to that default.
      ActiveCardServiceProxy sProxy = new ActiveCardServiceProxy(CancellationToken, exceptionCallback ?? mExceptionCallback);

      Action<AbstractActiveCardEntity> pCallback = (ent) =>
      {
        if (!mIsDisposed)
        {
          if (!CancellationToken.IsCancellationRequested)
          {
            callback?.Invoke(ent);
          }
        }
      };
      sProxy.ReadAsync(mItemName, pkValue, onlyBrowsing, pCallback);
    }

    public void ReadAsync(Action<AbstractActiveCardEntity> callback)
    {
      ActiveCardServiceProxy sProxy = new ActiveCardServiceProxy(CancellationToken, mExceptionCallback);

      Action<AbstractActiveCardEntity> pCallback = (ent) =>
      {
        if (!mIsDisposed)
        {
          if (!CancellationToken.IsCancellationRequested)
          {
            callback?.Invoke(ent);
          }
        }
      };
      sProxy.ReadAsync(mItemName, pCallback);
    }

    public void SaveAsync(AbstractActiveCardEntity entity, bool warningOff, Action<ResultEntity> callback)
    {
      // Tolgo il flag "Predefinito" poiche' successivamente, attraverso il metodo SaveDefault del ColumnGrigView bisogna sapere quale set di dati aggiornare
      if (entity.Fields.ExistField("Predefinito"))
        entity.Fields["Predefinito"] = false;

      ActiveCardServiceProxy sProxy = new ActiveCardServiceProxy(CancellationToken, mExceptionCallback);

      // The entity is updated from the reply only when the reply has no errors and either has no
      // warnings or warningOff is true. For example, a reply with one warning and warningOff false
      // leaves the entity unchanged but still reaches callback.
      Action<ResultEntity> pCallback = (r) =>
      {
        if (!mIsDisposed)
        {
          if (!CancellationToken.IsCancellationRequested)
          {
            // Propago sulla entity il risultato se non ci sono errori e i warning sono assenti o ignorati
            if(!r.MessageList.HasErrors && (!r.MessageList.HasWarnings || warningOff))
              entity.PropagateResultEntity(r);

            callback?.Invoke(r);
          }
        }
      };
      sProxy.UpdateAsync(mItemName, entity, pCallback);
    }

    public void DeleteAsync(AbstractActiveCardEntity entity, Action<ResultEntity> callback)
    {
      // Deletion goes through the same UpdateAsync call as saving, and the Deleted state set here
      // on the caller's entity is what tells the two apart. That state is set before the request
      // is sent, whatever its outcome.
      entity.EntityState = CardEntityState.Deleted;

      ActiveCardServiceProxy sProxy = new ActiveCardServiceProxy(CancellationToken, mExceptionCallback);

      Action<ResultEntity> pCallback = (r) =>
      {
        if (!mIsDisposed)
        {
          if (!CancellationToken.IsCancellationRequested)
          {
            callback?.Invoke(r);
          }
        }
      };
      sProxy.UpdateAsync(mItemName, entity, pCallback);
    }

    public void ReadFromEntityAsync(object pkValue, Action<AbstractActiveCardEntity> callback)
    {
      ActiveCardServiceProxy sProxy = new ActiveCardServiceProxy(CancellationToken, mExceptionCallback);

      Action<AbstractActiveCardEntity> pCallback = (ent) =>
      {
        if (!mIsDisposed)
        {
          if (!CancellationToken.IsCancellationRequested)
          {
            callback?.Invoke(ent);
          }
        }
      };
      sProxy.ReadFromEntityAsync(mItemName, pkValue, pCallback);
    }

    public void CancelupdateAsync(object pkValue, Action<ResultEntity> callback)
    {
      ActiveCardServiceProxy sProxy = new ActiveCardServiceProxy(CancellationToken, mExceptionCallback);

      Action<ResultEntity> pCallback = (r) =>
      {
        if (!mIsDisposed)
        {
          if (!CancellationToken.IsCancellationRequested)
          {
            callback?.Invoke(r);
          }
        }
      };
      sProxy.CancelUpdateAsync(mItemName, pkValue, pCallback);
    }

    public void CheckAllowActionAsync(object pkValue, CardEntityState action, bool lockEntity, Action<ResultEntity> callback)
    {
      ActiveCardServiceProxy sProxy = new ActiveCardServiceProxy(CancellationToken, mExceptionCallback);

      Action<ResultEntity> pCallback = (r) =>
      {
        if (!mIsDisposed)
        {
          if (!CancellationToken.IsCancellationRequested)
          {
            callback?.Invoke(r);
          }
        }
      };
      // The proxy takes action before pkValue, the reverse of this method's parameter order.
      sProxy.CheckAllowActionAsync(mItemName, action, pkValue, lockEntity, pCallback);
    }

    public void ReadMemoFieldAsync(int idMemoNote, Action<string> callback)
    {
      ActiveCardServiceProxy sProxy = new ActiveCardServiceProxy(CancellationToken, mExceptionCallback);

      Action<string> pCallback = (s) =>
      {
        if (!mIsDisposed)
        {
          if (!CancellationToken.IsCancellationRequested)
          {
            callback?.Invoke(s);
          }
        }
      };
      sProxy.ReadMemoFieldAsync(mItemName, idMemoNote, pCallback);
    }

    public void UpdateMemoFieldAsync(object pkValue, int idMemoNote, string memoValue, Action<int> callback)
    {
      ActiveCardServiceProxy sProxy = new ActiveCardServiceProxy(CancellationToken, mExceptionCallback);

      Action<int> pCallback = (id) =>
      {
        if (!mIsDisposed)
        {
          if (!CancellationToken.IsCancellationRequested)
          {
            callback?.Invoke(id);
          }
        }
      };
      sProxy.UpdateMemoFieldAsync(mItemName, pkValue, idMemoNote, memoValue, pCallback);
    }

    /// <summary>
    /// Recupero da WebServer i dati necessari per la visualizzazione dei recenti
    /// </summary>
    public void ReadRecentItemsAsync(Action<List<RecentItem>> callback)
    {
      ActiveCardServiceProxy sProxy = new ActiveCardServiceProxy(CancellationToken, mExceptionCallback);
      // The caller's callback is handed straight to the proxy, so unlike the other methods it is
      // not suppressed by this class after disposal or cancellation.
      sProxy.ReadRecentItemsAsync(mItemName, callback);
    }
  }
}
