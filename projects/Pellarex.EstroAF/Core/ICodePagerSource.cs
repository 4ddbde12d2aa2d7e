/*
 * Pager source initialised with a view name and a short key. On top of IPagerSource it adds
 * autocomplete returning a DataTable, a page search by value and a code configuration.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Data;
using Pellarex.EstroAF.Core;
using System.Dynamic;
using System.Data.SqlClient;

namespace Pellarex.EstroAF.Core
{
    public interface ICodePagerSource : IPagerSource, INotifyPropertyChanged, IDisposable
    {
        void Init(string viewName, short key);
        void AutoCompleteAsync(DataParameters filters, Action<DataTable> endActionCallback, Action<Exception> exceptionCallback);
        CodeConfig GetCodeConfig();
        void FindPageAsync(object value, Action callback);
        short CurrentKey { get; }
        string CurrentViewName { get; }
        bool DoNotReadPage { get; set; }
    }
}
