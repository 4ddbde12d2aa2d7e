/*
 * Internal contract for reading the detail table of a primary key value asynchronously, with
 * results and errors delivered through callbacks.
 */
using System;
using System.Data;

namespace Pellarex.EstroAF.WPF
{
    internal interface IDatalistDetailReader
    {
        void ReadDetailAsync(object pkValue, Action<DataTable> callback, Action<Exception> exceptionCallback);

        string ListName { get; }
    }
}
