/*
 * Reads mail content for an entity and template, sends mails, and fetches template attachments,
 * each through a CoreServiceProxy built for that call. Each proxy gets the client's cancellation
 * token and the per-call handler or, when that is null, the handler given at construction. Results
 * reach callers only while the client is not disposed and the token is not cancelled; errors go to
 * the handler without that check.
 */
using Pellarex.EstroAF.Proxy;
using System;
using System.Threading;

namespace Pellarex.EstroAF.Core
{
    public class MailServiceClient : IDisposable
    {
        #region Members

        /// <summary>
        /// Default item name for the ReadAsync overload that takes none; readonly and set once in
        /// the constructor.
        /// </summary>
        private readonly string mItemName;

        private CancellationToken mToken = CancellationToken.None;

        private Action<Exception> mExceptionCallback;

        private bool mIsDisposed = false;

        #endregion

        #region Constructors

        internal MailServiceClient(string itemName, CancellationToken token, Action<Exception> exceptionHandler)
        {
            mToken = token;
            mExceptionCallback = exceptionHandler;
            mItemName = itemName;
        }

        #endregion

        #region Public members

        public void ReadAsync(AbstractBindableEntity entity, int idTemplate, Action<EMailEntity> callback, Action<Exception> exceptionHandler = null)
        {
            // Delegates to the overload below with the stored item name, so both overloads share
            // one result check and one handler rule.
            ReadAsync(mItemName, entity, idTemplate, callback, exceptionHandler);
        }

        public void ReadAsync(string itemName, AbstractBindableEntity entity, int idTemplate, Action<EMailEntity> callback, Action<Exception> exceptionHandler = null)
        {
            // After Dispose mExceptionCallback is null, so a call without its own handler passes
            // null to the proxy.
            CoreServiceProxy service = new CoreServiceProxy(mToken, exceptionHandler ?? mExceptionCallback);

            Action<EMailEntity> doCallbackAction = (m) =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    if (callback != null)
                        callback(m);
                }
            };

            service.MailReadAsync(itemName, entity, idTemplate, doCallbackAction);
        }

        public void SendAsync(EMailEntity entity, Action<ResultEntity> callback, Action<Exception> exceptionHandler = null)
        {
            CoreServiceProxy service = new CoreServiceProxy(mToken, exceptionHandler ?? mExceptionCallback);

            Action<ResultEntity> doCallbackAction = (r) =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    if (callback != null)
                        callback(r);
                }
            };

            service.MailSendAsync(entity, doCallbackAction);
        }

        /// <summary>
        /// Unlike the other methods, exceptionHandler has no default value here, but passing null
        /// still falls back to the constructor's handler.
        /// </summary>
        public void SendBaseMail(string receiver, string subject, string body, string attachmentFileName, byte[] attachmentFileContent, Action<ResultEntity> callback, Action<Exception> exceptionHandler)
        {
            CoreServiceProxy service = new CoreServiceProxy(mToken, exceptionHandler ?? mExceptionCallback);

            Action<ResultEntity> doCallbackAction = (r) =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    if (callback != null)
                        callback(r);
                }
            };

            service.SendBaseMailAsync(receiver, subject, body, attachmentFileName, attachmentFileContent, doCallbackAction);
        }

        /// <summary>
        /// The callback receives the attachment content as raw bytes, or nothing if the client was
        /// disposed or cancelled first.
        /// </summary>
        public void ReadTemplateAttachmentAsync(TemplateEMailFile templateEMailFile, Action<byte[]> callback, Action<Exception> exceptionHandler = null)
        {
            CoreServiceProxy service = new CoreServiceProxy(mToken, exceptionHandler ?? mExceptionCallback);

            Action<byte[]> doCallbackAction = (m) =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    if (callback != null)
                        callback(m);
                }
            };

            service.ReadTemplateAttachmentAsync(templateEMailFile, doCallbackAction);
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Only stops delivery of later results and clears the fallback handler; the token and
        /// requests in flight are left as they are.
        /// </summary>
        public void Dispose()
        {
            mIsDisposed = true;
            mExceptionCallback = null;
        }

        #endregion
    }
}
