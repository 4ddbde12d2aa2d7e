/*
 * Shows the first row of an asynchronously read data table as a list of column-name and value
 * pairs, one per column, skipping the "N°" column. Show asks the internal PagerSource to read the
 * detail for a context item and binds the resulting entities to lstData. Errors raised while
 * building the list are turned into a "CtrlShowUserMessage1" command sent to CommandReceiver,
 * while read failures go to ExceptionCallback. The caller's callback runs once on both paths.
 * Close and Cancel only report back to their callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Interaction logic for DatalistDetailUC.xaml
    /// </summary>
    public partial class DatalistDetailUC : UserControl, IDetailContainer, IUICommandReceiver, IDisposable
    {
        public DatalistDetailUC()
        {
            InitializeComponent();
        }

        public IUICommandReceiver CommandReceiver { get; set; }
        public Action<Exception> ExceptionCallback { get; set; }
        public bool IsBrowsing { get; set; }
        internal IDatalistDetailReader PagerSource { get; set; }

        /// <summary>
        /// Set at the start of every Show call and not read anywhere else in this class.
        /// </summary>
        private CancellationToken CancellationToken { get; set; }

        private void EnsureVisualState()
        {
            WpfUtility.InitFontProperties(this);
            this.Foreground = ControlTheme.ThemedResources.FontColor;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            EnsureVisualState();
        }

        public void Show(object contextItem, object clientParam, Action callback)
        {
            // Defaults to CancellationToken.None; the window's token replaces it only when
            // CommandReceiver is a WindowBase.
            this.CancellationToken = System.Threading.CancellationToken.None;
            WindowBase wb = this.CommandReceiver as WindowBase;
            if (wb != null)
            {
                this.CancellationToken = wb.CancellationToken;
            }

            PagerSource.ReadDetailAsync(contextItem,
                (data) =>
                {
                    try
                    {
                        // When the table is empty, lstData keeps whatever ItemsSource it had
                        // before, and callback still runs through the finally block.
                        if (data.Rows.Count > 0)
                        {
                            System.Data.DataRow rw = data.Rows[0];
                            // The query is deferred, so the columns are projected only when the
                            // list enumerates ItemsSource, and each pass reads from the captured
                            // row.
                            IEnumerable<DataListDetailEntity> dataSource = rw.Table.Columns.OfType<System.Data.DataColumn>().Where(b => b.ColumnName != "N°")
                                .Select(a =>
                                {
                                    string fmName = null;
                                    // Only Double columns get a format name, and only when the
                                    // column name matches a decimal format; every other column
                                    // keeps a null FormatInfoName.
                                    if (DBHelper.GetDbColumnType(a.DataType) == DataType.Double)
                                    {
                                        string containingClassFlag;
                                        if (FormatInfoHelper.TryGetDecimalFormatInfoNameFromFieldName(a.ColumnName, out containingClassFlag))
                                        {
                                            fmName = containingClassFlag;
                                        }
                                    }

                                    return new DataListDetailEntity()
                                    {
                                        Text = a.ColumnName,
                                        Value = rw[a.ColumnName],
                                        Type = a.DataType,
                                        FormatInfoName = fmName,
                                    };
                                });
                            lstData.ItemsSource = dataSource;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures are not rethrown; they become a user-message command, with the
                        // exception as its only parameter, sent through Execute to
                        // CommandReceiver.
                        UICommand cmd = new UICommand();
                        cmd.Key = "CtrlShowUserMessage1";
                        cmd.Params = new object[1] { ex };
                        this.Execute(cmd);
                    }
                    finally
                    {
                        // Runs on success, on an empty table and after a caught exception, so the
                        // caller is always released.
                        callback();
                    }
                },
                (ex) =>
                {
                    // The completion callback runs before the error is reported, so the caller is
                    // released even if ExceptionCallback throws.
                    callback();
                    ExceptionCallback(ex);
                }
                );
        }

        public object Execute(IUICommand command)
        {
            // Forwards everything to CommandReceiver; this control handles no command itself.
            return CommandReceiver.Execute(command);
        }

        public void Dispose()
        {
            BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            this.Content = null;
        }

        /// <summary>
        /// Closing always succeeds and passes (true, null) to the callback. An exception thrown by
        /// that callback goes to errorCallback, or is rethrown when errorCallback is null.
        /// </summary>
        public void Close(Action<bool, object> callback, Action<Exception> errorCallback)
        {
            try
            {
                if (callback != null)
                {
                    callback(true, null);
                }
            }
            catch (Exception ex)
            {
                if (errorCallback != null)
                {
                    errorCallback(ex);
                }
                else
                {
                    throw;
                }
            }
        }

        public void Cancel(Action callback)
        {
            if (callback != null)
            {
                callback();
            }
        }
    }

    /// <summary>
    /// One row of the detail list, built per column. Text is the column name, Value is the first
    /// row's cell, Type is the column's CLR type, and FormatInfoName is the optional decimal format
    /// name.
    /// </summary>
    public class DataListDetailEntity
    {
        public string Text { get; set; }
        public object Value { get; set; }
        public Type Type { get; set; }
        public string FormatInfoName { get; set; }
    }
}
