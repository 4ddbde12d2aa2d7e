/*
 * Server commands get this base class, which wraps a UICommandInvoker. Each helper builds a
 * UICommand with a fixed Key string and a Params array, runs it through the invoker and casts the
 * result. Disposing sets the invoker to null, so none of the helpers can be called after disposal.
 */
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Factories;
using System;

namespace Pellarex.EstroAF.Core
{
    public abstract class ServerCommandBase : IDisposable
    {
        #region Variables
        protected UICommandInvoker mCommandInvoker;
        #endregion

        #region Methods
        internal ServerCommandBase(UICommandInvoker invoker)
        {
            mCommandInvoker = invoker;
            // AlbeTor is built from the same invoker the commands use.
            AlbeTor = new ObreRaFactory(invoker);
        }

        public ObreRaFactory AlbeTor { get; set; }

        public T GetEntity<T>(string itemName, GenericParamEntity param) where T : AbstractBindableEntity
        {
            // The cast throws InvalidCastException if the invoker returns an object that is not a
            // T.
            return (T)mCommandInvoker.Execute(new UICommand() { Key = "GetEntity", Params = new object[] { itemName, param } });
        }

        public T GetEntity<T>(string itemName, DataParameters param) where T : AbstractBindableEntity
        {
            // The parameters are wrapped in a new GenericParamEntity so that every overload sends
            // the same Params shape. The overload below sends an empty one.
            return (T)mCommandInvoker.Execute(new UICommand() { Key = "GetEntity", Params = new object[] { itemName, new GenericParamEntity() { Parameters = param } } });
        }

        public T GetEntity<T>(string itemName) where T : AbstractBindableEntity
        {
            return (T)mCommandInvoker.Execute(new UICommand() { Key = "GetEntity", Params = new object[] { itemName, new GenericParamEntity() } });
        }

        public string UploadLargeFile(string filePath)
        {
            return (string)mCommandInvoker.Execute(new UICommand() { Key = "UploadLargeFile", Params = new object[] { filePath} });
        }

        #endregion

        #region IDisposable Members

        void IDisposable.Dispose()
        {
            Dispose();
        }

        /// <summary>
        /// The explicit IDisposable.Dispose forwards here, so derived classes override this method
        /// to add cleanup.
        /// </summary>
        protected virtual void Dispose()
        {
            mCommandInvoker = null;
        }
        #endregion
    }
}
