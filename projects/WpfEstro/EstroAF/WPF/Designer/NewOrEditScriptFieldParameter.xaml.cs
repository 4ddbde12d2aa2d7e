/*
 * Edits a list of ScriptFieldParameter rows, each tying a control field to a report table and
 * field, in a modal grid. Open copies the incoming list and binds it to grdFields, with a
 * ScriptFieldParameterManager as DataContext. OK checks the required values locally, then has the
 * owner's command receiver validate the rows on a worker thread. The list the owner returns is
 * exposed through Filters.
 */
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF.Designer
{
    public partial class NewOrEditScriptFieldParameter : Window, Pellarex.EstroAF.Designer.IUIScriptFieldParameter, IUICommandReceiver, IDisposable
    {
        private ObservableList<ScriptFieldParameter> mActualFilters;
        private IUICommandReceiver mOwnerCommandReceiver;
        /// <summary>
        /// Passed to every dispatcher and worker call here; both a successful OK and Cancel cancel
        /// it just before closing.
        /// </summary>
        private CancellationTokenSource mCts;
        private Window mOwner;

        public NewOrEditScriptFieldParameter(Window owner)
            :base()
        {
            InitializeComponent();
            mCts = new CancellationTokenSource();
            mOwner = owner;
            // Stays null when the owner does not implement IUICommandReceiver.
            mOwnerCommandReceiver = owner as IUICommandReceiver;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            lblDescrizione.DataValue = new TextItem("Definire l'associazione tra i controlli grafici identificati dalla proprietà Field e il campo da filtrare sul report.\n'ControlField', 'Tabella su Report' e 'Campo su Report' sono obbligatori.");
        }

        public List<ScriptFieldParameter> Filters
        {
            get;
            private set;
        }

        public void Open(List<ScriptFieldParameter> filters)
        {
            mUIManager = new ScriptFieldParameterManager();

            mUIManager.TableFieldControlDescriptor.BrowserFilter = new Action<AutoCompleteBrowserFilterArg>(TableFieldControlDescriptor_BrowserFilter);
            mUIManager.TableFieldControlDescriptor.QueryName = "ScriptTableFields";

            // The grid edits objects rebuilt from a JSON round trip of filters, and the caller
            // sees the outcome only through Filters after a successful OK.
            mActualFilters = new ObservableList<ScriptFieldParameter>(JsonHelper.Deserialize<List<ScriptFieldParameter>>(JsonHelper.Serialize(filters)));
            (mActualFilters as IListTrackingDelete).Enabled = true;
            this.Dispatcher.SafeInvoke(x =>
            {
                this.DataContext = mUIManager;
                grdFields.ItemsSource = x;
                grdFields.IsDataBindingInitialized = true;
                this.PreviewKeyDown += NewOrEditScriptFieldParameter_PreviewKeyDown;
                // ShowDialog runs inside this callback, so Open does not return until the dialog
                // closes.
                ShowDialog();
            }, mActualFilters, mCts.Token);
        }

        /// <summary>
        /// Runs on key presses until the FieldName column has a control descriptor. It assigns the
        /// manager's autocomplete descriptor to that column, pushes it into the live editor if that
        /// column is being edited, then unsubscribes.
        /// </summary>
        private void NewOrEditScriptFieldParameter_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (grdFields.View is GridView v && v.Columns.Count > 0)
            {
                var c = v.Columns.OfType<GridColumn>().FirstOrDefault(a => a.Definition.Property == "FieldName");
                if (c?.Definition?.ControlDescriptor == null)
                {
                    c.Definition.ControlDescriptor = mUIManager.TableFieldControlDescriptor;
                    if (grdFields?.CurrentCell?.ColumnDefinition == c.Definition)
                    {
                        if (grdFields?.CurrentCell?.mCellEditAdorner?.EditingControl is IControlBinding cb)
                        {
                            ((FrameworkElement)cb).SetCurrentValue(cb.ControlDescriptorPropertyName, mUIManager.TableFieldControlDescriptor);
                        }
                    }
                    this.PreviewKeyDown -= NewOrEditScriptFieldParameter_PreviewKeyDown;
                }
            }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Ends an active cell edit first, so the value being typed is part of the list checked
            // below.
            if (grdFields.CurrentCell.IsEditActive)
            {
                grdFields.CurrentCell.IsEditing = false;
            }

            var filters = mActualFilters.ToList();
            // One row missing ControlField, TableName or FieldName blocks the whole list; an empty
            // list passes.
            if (filters.FirstOrDefault(a => string.IsNullOrEmpty(a.ControlField) || string.IsNullOrEmpty(a.TableName) || string.IsNullOrEmpty(a.FieldName)) != null)
            {
                MessageBox.Show("Definire sempre i valori di 'ControlField', 'Tabella su Report' e 'Campo su Report'", "Definizione dei filtri");
                return;
            }

            // Runs the owner's Script_CheckScriptFieldParameters command off the UI thread. On
            // errors, only Error-type texts are shown, one per line, and the dialog stays open.
            ThreadPoolHelper.QueueUserWorkItem(x =>
            {
                var commandResult = mOwnerCommandReceiver.Execute(
                    new UICommand
                    {
                        Key = "Script_CheckScriptFieldParameters",
                        Params = new object[] { filters }
                    }
                ) as ResultEntity;

                if (commandResult.MessageList.HasErrors)
                {
                    MessageBox.Show(string.Join(Environment.NewLine, commandResult.MessageList.Where(a => a.Type == MessageType.Error).Select(a => a.Text).ToArray()), "Definizione dei filtri");
                    return;
                }

                // Filters receives the list returned under ScriptFieldParameters, not the rows
                // that were sent.
                filters = commandResult.Data.Get<List<ScriptFieldParameter>>("ScriptFieldParameters");

                Filters = filters;
                this.Dispatcher.SafeInvoke(() =>
                {
                    mCts.Cancel();
                    DialogResult = true;
                }, mCts.Token);
            }, mCts.Token);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            mCts.Cancel();
            DialogResult = false;
        }

        #region IUICommandReceiver

        /// <summary>
        /// Forwards commands to the owner and returns null without one. For
        /// CtrlGetContainerSettings it also flags the returned settings as script designer and
        /// attaches this window's manager.
        /// </summary>
        object IUICommandReceiver.Execute(IUICommand command)
        {
            if (mOwnerCommandReceiver != null)
            {
                var v = mOwnerCommandReceiver.Execute(command);
                if (command.Key == "CtrlGetContainerSettings")
                {
                    if (v is ContainerSettings settings)
                    {
                        settings.IsScriptDesigner = true;
                        settings.Manager = mUIManager;
                    }
                }
                return v;
            }

            return null;
        }
        #endregion

        #region IDisposable
        private bool disposedValue;
        private ScriptFieldParameterManager mUIManager;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if(disposing)
                {
                    // Detaches the browser filter so the descriptor stops calling into this
                    // window, then posts the manager's disposal through the manager itself.
                    mUIManager.TableFieldControlDescriptor.BrowserFilter = null;
                    ((IUIManager)mUIManager).SafePost(x => {
                        mUIManager.Dispose();
                        mUIManager = null;
                    }, mUIManager, CancellationToken.None);
                    mOwner = null;
                    mActualFilters = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Adds the selected row's TableName as a parameter, so the ScriptTableFields query is
        /// filtered by that row's table; grdFields is read on the UI thread.
        /// </summary>
        private void TableFieldControlDescriptor_BrowserFilter(AutoCompleteBrowserFilterArg arg)
        {
            this.Dispatcher.SafeInvoke(() =>
            {
                var item = (ScriptFieldParameter)grdFields.SelectedItem;
                arg.Filters.Add(new DataParameter("TableName", DataType.String, item.TableName));
            }, mCts.Token);
        }
    }

    public class ScriptFieldParameterManager : UIManagerBase
    {
        public AutoCompleteControlDescriptor TableFieldControlDescriptor { get; set; }

        public ScriptFieldParameterManager()
        {
        }
    }
}
