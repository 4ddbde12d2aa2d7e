using System;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF;
using System.Data;
#if NetCore
using static System.FormattableString;
#endif

namespace Pellarex.EstroAF.WPF
{
    public class CodePagerSource : AbstractPagerSource, ICodePagerSource
    {
        private ControlsServiceClient mServiceClient;
        private short mKey;
        private string mViewName;

        public CodePagerSource(ControlsServiceClient serviceClient)
        {
            if (serviceClient == null)
            {
                throw new ArgumentNullException();
            }
            mServiceClient = serviceClient;
        }

        public short CurrentKey
        {
            get { return mKey; }
        }

        public string CurrentViewName
        {
            get { return mViewName; }
        }

        public bool DoNotReadPage
        {
            get;
            set;
        }

        public void Init(string viewName, short key)
        {
            mViewName = viewName;
            mKey = key;
            ResetPagedData();
        }

        protected override void GetPageResultAsyncCore(int page, Action<PagerResult> callback, System.Action<Exception> exceptionCallback)
        {
            mServiceClient.ESCodeReadAsync(mViewName, mKey, mFilters, page,
               (r) =>
               {
                   if (callback != null)
                   {
                       callback(r);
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

        public CodeConfig GetCodeConfig()
        {
            IsFetching = true;
            try
            {
                var config = mServiceClient.ESCodeGetConfig(mViewName);
                IsFetching = false;
                return config;
            }
            catch (Exception ex)
            {
                ex.AddInfo("ViewName", mViewName);
                IsFetching = false;
                LastException = ex;
                throw;
            }
        }

        public void AutoCompleteAsync(DataParameters filters, Action<System.Data.DataTable> callback, Action<Exception> exceptionCallback)
        {
            IsFetching = true;
            mServiceClient.ESCodeAutoCompleteAsync(mViewName, mKey, filters,
                 (t) =>
                 {
                     IsFetching = false;
                     callback(t);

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

        protected override void Dispose()
        {
            base.Dispose();
            mServiceClient = null;
        }

        public void FindPageAsync(object value, Action callback)
        {
            this.IsFetching = true;
            mServiceClient.ESCodeFindAndReadAsync(mViewName, mKey, value, mFilters,
                 r =>
                 {
                     this.ProcessPagerResult(r, true);
                     callback();
                     this.IsFetching = false;
                 },
                ex =>
                {
                    this.IsFetching = false;
                    LastException = ex;
                });
        }

        /// <summary>
        /// Obtiene el número de registros y páginas según los parámetros de filtro.
        /// </summary>
        /// <param name="callback"></param>
        public override void GetRecordCountAsync(Action callback)
        {
            if (string.IsNullOrEmpty(mViewName))
            {
                callback();
                return;
            }

            this.IsFetching = true;
            mServiceClient.ESCodeGetRecordCountAsync(mViewName, mFilters,
                (result) =>
                {
                    this.IsFetching = false;
                    SetPagedAndRecords(result);                    
                    callback();
                },
               (exception) =>
               {
                   this.LastException = exception;
                   this.IsFetching = false;
               });
        }
    }
}
