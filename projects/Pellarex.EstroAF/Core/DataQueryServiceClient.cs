/*
 * Gives one named data query asynchronous access to its configuration, rows, detail table, file
 * export and custom actions through DataQueryServiceProxy, and attaches a grid service client for
 * the same query. Each call creates a new proxy and wraps the caller's callback so that it runs
 * only while this client is not disposed and the token is not cancelled. Methods that accept an
 * exceptionCallback use it for that call only, and fall back to the client's default when it is
 * null.
 */
using System;
using System.Threading;

using Pellarex.EstroAF.Proxy;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{  
  /// <summary>
  /// The constructor registers the grid client under the item name prefixed with "QR@", so "Orders"
  /// becomes "QR@Orders". The grid client shares this client's token and exception handler.
  /// </summary>
  public class DataQueryServiceClient : AbstractServiceClient
  {
    /// <summary>
    /// ctor
    /// </summary>
    public DataQueryServiceClient(string itemName, CancellationToken token, Action<Exception> exceptionHandler = null) : base(itemName, token, exceptionHandler)
    {
      // Inizializza il gridclient
      this.SetGridServiceClient(new GridServiceClient("QR@" + itemName, token, exceptionHandler));
    }

    public void GetExportedFileAsync(string excellFilePath, string columnDefinitions, int maxRowNumber, DataParameters filters, string configDescription, Dictionary<string, List<EnumEntry>> enumDefinitions, string exportTemplateName, Action<BinaryResultEntity, string> callback)
    {
      DataQueryServiceProxy sProxy = new DataQueryServiceProxy(CancellationToken, mExceptionCallback);

      // excellFilePath is never sent to the service; the closure carries it so that callback
      // receives the returned file together with the path the caller supplied.
      Action<BinaryResultEntity> pCallback = (file) =>
      {
        if (!mIsDisposed)
        {
          if (!CancellationToken.IsCancellationRequested)
          {
            callback?.Invoke(file, excellFilePath);
          }
        }
      };
      // The proxy's parameter order differs from this method's, with maxRowNumber placed after
      // enumDefinitions.
      sProxy.GetExportedFileAsync(mItemName, columnDefinitions, filters, configDescription, enumDefinitions, maxRowNumber, exportTemplateName, pCallback);
    }

    public void ReadConfigAsync(Action<DataQueryConfig> callback)
    {
      DataQueryServiceProxy sProxy = new DataQueryServiceProxy(CancellationToken, mExceptionCallback);

      Action<DataQueryConfig> pCallback = (conf) =>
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

    public void ReadDetailAsync(object pkValue, Action<System.Data.DataTable> callback, Action<Exception> exceptionCallback=null)
    {
      if (exceptionCallback == null)
        exceptionCallback = mExceptionCallback;
        
      DataQueryServiceProxy sProxy = new DataQueryServiceProxy(CancellationToken, exceptionCallback);

      Action<System.Data.DataTable> pCallback = (table) =>
      {
        if (!mIsDisposed)
        {
          if (!CancellationToken.IsCancellationRequested)
          {
            callback?.Invoke(table);
          }
        }
      };
      sProxy.ReadDetailAsync(mItemName, pkValue, pCallback);
    }

    public void ReadAsync(Action<DataQueryEntity> callback, Action<Exception> exceptionCallback = null)
    {
      if (exceptionCallback == null)
        exceptionCallback = mExceptionCallback;

      DataQueryServiceProxy sProxy = new DataQueryServiceProxy(CancellationToken, exceptionCallback);

      Action<DataQueryEntity> pCallback = (table) =>
      {
        if (!mIsDisposed)
        {
          if (!CancellationToken.IsCancellationRequested)
          {
            callback?.Invoke(table);
          }
        }
      };
      sProxy.ReadAsync(mItemName, pCallback);
    }

    /// <summary>
    /// Overrides the base hook so that it gets a DataQueryServiceProxy, built with the client's
    /// token and default exception callback, as its ITemplateProxy.
    /// </summary>
    protected override ITemplateProxy GetTemplateProxy()
    {
      return new DataQueryServiceProxy(CancellationToken, mExceptionCallback);
    }

    /// <param name="actionName">Nome del tipo di operazione custom</param>
    public void ExecuteActionAsync(string actionName, DataQueryEntity entity, Action<ResultEntity> callback, Action<Exception> exceptionCallback = null)
    {
      if (exceptionCallback == null)
        exceptionCallback = mExceptionCallback;

      DataQueryServiceProxy sProxy = new DataQueryServiceProxy(CancellationToken, exceptionCallback);

      // Alla fine rimanda i dati di ritorno alle view
      Action<ResultEntity> pCallback = (result) =>
      {
        // Unlike the card save, the result is propagated to the entity whatever errors or warnings
        // it carries, and this happens before callback runs.
        if (!mIsDisposed)
        {
          if (!CancellationToken.IsCancellationRequested)
          {
            // Propago il ResultEntity ai tag che sono agganciati all'entità
            entity.PropagateResultEntity(result);
            callback?.Invoke(result);
          }
        }
      };
      sProxy.ExecuteActionAsync(mItemName, actionName, entity, pCallback);
    }
  }
}
