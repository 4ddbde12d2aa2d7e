using System;
using System.Collections.Generic;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF;
using System.Data;
using System.Windows.Documents;
using System.Diagnostics.CodeAnalysis;
#if NetCore
using static System.FormattableString;
#endif

namespace Pellarex.EstroAF.WPF
{
    internal class DataListPagerSource : AbstractPagerSource, IDatalistDetailReader
    {
        private DataListServiceClient mServiceClient;

        internal DataListPagerSource(DataListServiceClient serviceClient)
        {
            this.mServiceClient = serviceClient;
        }

        public string ListName { get; set; }        

        protected override void GetPageResultAsyncCore(int page, Action<PagerResult> callback, Action<Exception> exceptionCallback)
        {
            IsFetching = true;

            mServiceClient.ReadAsync(ListName, mFilters, page,
                (pResult) => {
                    if (callback != null)
                    {
                        callback(pResult);
                    }
                },
                (exception) =>
                {
                    IsFetching = false;
                    LastException = exception;
                    if (exceptionCallback != null)
                    {
                        exceptionCallback(exception);
                    }
                });
        }

        public void FindAndReadAsync(string listName, object primaryKey, Action<PagerResult> callback)
        {
            this.IsFetching = true;
            mServiceClient.FindAndReadAsync(listName, mFilters, primaryKey,
                r =>
                {
                    this.ProcessPagerResult(r, true);
                    if (callback != null)
                    {
                        callback(r);
                    }
                    this.IsFetching = false;
                },
                ex =>
                {
                    this.LastException = ex;
                    this.IsFetching = false;
                });
        }

        public void ReadDetailAsync(object pkValue, Action<System.Data.DataTable> callback, Action<Exception> exceptionCallback)
        {
            mServiceClient.ReadDetailAsync(ListName, pkValue, callback, exceptionCallback);
        }

        public void ExcelExportAsync(string listName, string title, string columnDefinitions, DataParameters filters, Dictionary<string, List<EnumEntry>> enumDefinitions, int maxRowNumber, string exportTemplateName, Action<BinaryResultEntity> callback, Action<Exception> exceptionCallback)
        {
            mServiceClient.ExcelExportAsync(listName, title, columnDefinitions, filters, enumDefinitions, maxRowNumber, exportTemplateName, callback, exceptionCallback);
        }

        protected override void Dispose()
        {
            base.Dispose();
            mServiceClient = null;
        }

        public override void GetRecordCountAsync(Action callback)
        {
            IsFetching = true;
            mServiceClient.GetRecordCountAsync(ListName, mFilters,
                 (result) =>
                 {
                     IsFetching = false;
                     SetPagedAndRecords(result);                     
                     callback();  
                 },
                (exception) =>
                 {
                     IsFetching = false;                                          
                     LastException = exception;                                          
                 });
        }
    }
}
