using System;
using Pellarex.EstroAF.Proxy;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Client per la gestione dei template filtro AdvancedSearchField
    /// </summary>
    /// <remarks>
    /// istanza per DataItem
    /// </remarks>  
    public class TemplateServiceClient : IDisposable
    {
        private string mItemName;
        private ITemplateProxy mProxy;
        /// <summary>
        /// Set by Dispose and never cleared. Every wrapped callback checks it, so replies that
        /// arrive after disposal are dropped rather than delivered.
        /// </summary>
        private bool mIsDisposed = false;

        /// <summary>
        /// One proxy serves every call made on this instance, and calls are scoped to the item name
        /// given here unless a method takes its own.
        /// </summary>
        internal TemplateServiceClient(string itemName, Pellarex.EstroAF.Proxy.ITemplateProxy proxy)
        {
            this.mItemName = itemName;
            this.mProxy = proxy;
        }

        /// <summary>
        /// Read a template
        /// </summary>
        /// <remarks>
        /// oggetto operaione non Thread Safe (chiamate con stesse config da stessa istanza)
        /// </remarks>
        public void ReadTemplateAsync<T>(string templateName, Action<T> callback) where T : AbstractBindableEntity
        {
            // The proxy always gets a non-null callback. The caller's callback runs only if one
            // was given and the client is not disposed.
            Action<T> localCallback = new Action<T>((T t) =>
            {
                if (!mIsDisposed && callback != null)
                {
                    callback(t);
                }
            });

            mProxy.ReadFromTemplateAsync<T>(
                mItemName,
                templateName,
                localCallback);
        }

        /// <summary>
        /// Update a template. If templateName is null create a new one
        /// </summary>
        /// <remarks>
        /// oggetto operaione non Thread Safe (chiamate con stesse config da stessa istanza)
        /// </remarks>
        public void UpdateTemplateAsync<T>(string templateName, string category, string user, bool isCompanyTemplate, T entity, Action callback) where T : AbstractBindableEntity
        {
            Action localCallback = new Action(() =>
            {
                if (!mIsDisposed && callback != null)
                {
                    callback();
                }
            });

            mProxy.UpdateTemplateAsync(
                mItemName,
                templateName,
                category,
                user,
                isCompanyTemplate,
                entity,
                localCallback);
        }

        /// <summary>
        /// Delete the template
        /// </summary>
        public void DeleteTemplateAsync(string templateName, Action callback)
        {
            Action localCallback = new Action(() =>
            {
                if (!mIsDisposed && callback != null)
                {
                    callback();
                }
            });

            mProxy.DeleteTemplateAsync(
                mItemName,
                templateName,
                localCallback);
        }

        /// <summary>
        /// Make default the template
        /// </summary>
        public void MakeDefaultTemplateAsync(string templateName, Action callback)
        {
            Action localCallback = new Action(() =>
            {
                if (!mIsDisposed && callback != null)
                {
                    callback();
                }
            });

            mProxy.MakeDefaultTemplateAsync(
                mItemName,
                templateName,
                localCallback);
        }

        public void Dispose()
        {
            // The flag is set before the proxy reference is released, so replies still in flight
            // find it set and are dropped.
            mIsDisposed = true;
            mProxy = null;
        }

        public void ValidateTemplateNameAsync(string itemName, string name, bool isUserTemplate, Action<Pellarex.EstroAF.ResultEntity> callback, Action<Exception> exceptionCallback)
        {        
            Action<ResultEntity> localCallback = new Action<ResultEntity>((ResultEntity messages) =>
            {
                if (!mIsDisposed && callback != null)
                {
                    callback(messages);
                }
            });

            // Passes the itemName argument, not the item name given to the constructor.
            mProxy.ValidateTemplateNameAsync(itemName, name, isUserTemplate, localCallback);
        }
    }
}
