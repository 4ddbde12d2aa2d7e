using Pellarex.EstroAF.Core;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Crea una singola colonna in una lista dinamica alimentata from una XAML Grid
    /// </summary>
    public class ListViewColumn : GridViewColumn, IBindingColumn, IUIBindingColumn, IFilterColumn, IDisposable, IWeakEventListener
    {
        AbstractDefinition mDefinition;
        private ListViewColumnControl mUIControl;
        private bool FireSelectionState;
        private bool mIsEnabled = true;
        private bool mIsSelectionEnabled;
        private bool mFilterIsEnabled;
        private bool mShowFilter = true;

        private ESListView mParentListView { get; set; }

        private Visibility mUIControlVisibility;

        static ListViewColumn()
        {
            // Overrides the Width metadata only to add a coerce callback. The default value stays
            // the same.
            WidthProperty.OverrideMetadata(typeof(ListViewColumn), new FrameworkPropertyMetadata(WidthProperty.DefaultMetadata.DefaultValue, null, OnWidthPropertyCoerce));
        }

        /// <summary>
        /// Combo columns with auto width (NaN) and a non-zero rendered width are pinned to that
        /// rendered width. Every other column and value passes through unchanged.
        /// </summary>
        private static object OnWidthPropertyCoerce(DependencyObject d, object baseValue)
        {
            ListViewColumn t = (ListViewColumn)d;
            if (t.Definition != null && t.Definition is ComboDefinition && t.ActualWidth != 0 && double.IsNaN((double)baseValue))
            {
                return t.ActualWidth;
            }

            return baseValue;
        }

        /// <summary>
        /// Crea una singola colonna in una lista dinamica alimentata from una XAML Grid
        /// </summary>
        /// <param name="definition">Definizione della colonna</param>
        /// <param name="parentListView">Lista contentitore delle colonne</param>
        public ListViewColumn(AbstractDefinition definition, ESListView parentListView)
        {
            mDefinition = definition;
            mParentListView = parentListView;
            ((IFilterColumn)this).ShowFilter = parentListView.EnabledFilterBar;
            // A column bound to "N°" never offers a filter.
            mFilterIsEnabled = mDefinition.RealBindingName != "N°";

            // Selection columns get no header text. Only they start with FireSelectionState set to
            // true.
            var isSelectionColumn = mDefinition is SelectDefinition;
            mIsSelectionEnabled = isSelectionColumn;
            if (!isSelectionColumn)
            {
                Header = GridColumn.PrepareHeader(definition.Description);
            }
            else
            {
                FireSelectionState = true;
            }


            // In the designer, no script descriptor values are read and no listeners are
            // registered.
            if (!WpfUtility.IsDesignMode(parentListView))
                InitAndRegisterForScriptColumnProperties(definition);
        }

        /// <summary>
        /// Register to watch for property changes
        /// interested to the script side descriptor
        /// i make a copy of the column (a XAML Element)
        /// i register for property change on the Description and IsVisible by ScriptEntity
        /// then whenever ScriptEntity property change i update the relative copy made
        /// </summary>
        /// <param name="definition"></param>
        private void InitAndRegisterForScriptColumnProperties(AbstractDefinition definition)
        {
            var controlBinding = definition.ControlDescriptor;

            // With no descriptor, the column keeps its definition header and visibility and
            // registers no listener.
            if (controlBinding == null)
                return;

            var userDescriptionFormScriptGUI = controlBinding.Get("Script@Description") as string;
            if (userDescriptionFormScriptGUI != null)
            {
                Header = userDescriptionFormScriptGUI;
            }

            // ColumnDescription is read after Description, so it wins when both hold a string.
            var userColumnDescriptionFormScriptGUI = controlBinding.Get("Script@ColumnDescription") as string;
            if (userColumnDescriptionFormScriptGUI != null)
            {
                Header = userColumnDescriptionFormScriptGUI;
            }

            // Only a boolean value is applied; any other type is ignored.
            var userIsVisibleFormScriptGUI = controlBinding.Get("Script@IsVisible");
            if (userIsVisibleFormScriptGUI is bool)
            {
                var userIsVisibleFormScriptGUIBool = (bool)userIsVisibleFormScriptGUI;
                mParentListView.SetScriptColumnVisibility(mDefinition.Property, userIsVisibleFormScriptGUIBool);
            }

            // ColumnIsVisible is applied after IsVisible, so its value is the one left in effect
            // when both are set.
            userIsVisibleFormScriptGUI = controlBinding.Get("Script@ColumnIsVisible");
            if (userIsVisibleFormScriptGUI is bool)
            {
                var userIsVisibleFormScriptGUIBool = (bool)userIsVisibleFormScriptGUI;
                mParentListView.SetScriptColumnVisibility(mDefinition.Property, userIsVisibleFormScriptGUIBool);
            }

            // The format name is applied only to numeric definitions, and only when it differs.
            // This avoids a redundant SetColumnFormatInfo call.
            var userFormatInfoNameFormScriptGUI = controlBinding.Get("Script@ColumnFormatInfoName") as string;
            if (userFormatInfoNameFormScriptGUI != null)
            {
                if (mDefinition is AbstractNumericDefinition numericDefinition &&
                    numericDefinition.FormatInfoName != userFormatInfoNameFormScriptGUI)
                {
                    numericDefinition.FormatInfoName = userFormatInfoNameFormScriptGUI;
                    mParentListView.SetColumnFormatInfo(numericDefinition);
                }
            }

            // Weak listeners, filtered by property name, so the descriptor holding the column does
            // not keep it alive.
            PropertyChangedEventManager.AddListener(definition.ControlDescriptor, this, "Script@Description");
            PropertyChangedEventManager.AddListener(definition.ControlDescriptor, this, "Script@ColumnDescription");
            PropertyChangedEventManager.AddListener(definition.ControlDescriptor, this, "Script@IsVisible");
            PropertyChangedEventManager.AddListener(definition.ControlDescriptor, this, "Script@ColumnIsVisible");
            PropertyChangedEventManager.AddListener(definition.ControlDescriptor, this, "Script@ColumnFormatInfoName");
        }

        /// <summary>
        /// Ottiene la definizione della colonna
        /// </summary>
        public AbstractDefinition Definition
        {
            get { return mDefinition; }
        }

        public EstroAF.WPF.UIMode UIMode
        {
            // With no UIControl, UIMode reads as Normal and assignments are dropped.
            get => UIControl?.UIMode ?? EstroAF.WPF.UIMode.Normal;
            set => UIControl?.SwitchUIMode(value);
        }

        /// <summary>
        /// Status se la colonna è la colonna selezione
        /// </summary>
        public bool IsSelectionColumn
        {
            get { return mDefinition is SelectDefinition; }
        }

        /// <summary>
        /// Azione di selezione della colonna selezione
        /// </summary>
        internal Action<bool> SelectionState { get; set; }

        internal ListViewColumnControl UIControl
        {
            get
            {
                return mUIControl;
            }
            set
            {
                mUIControl = value;
                // l'impostazione di un eventuale valore a Visibility
                // potrebbe avvenire prima che la UIControl venga impostata
                // (in caso di listview in tabcontrol, questa arriva dopo)
                EnsureUIControlVisibility();
            }
        }


        internal ESListView ParentList
        {
            get { return mParentListView; }
        }

        /// <summary>
        /// Only an actual change reaches the thumb gripper. If no UIControl is attached yet, the
        /// value is just stored.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return mIsEnabled;
            }
            set
            {
                if (mIsEnabled != value)
                {
                    mIsEnabled = value;
                    if (UIControl != null)
                    {
                        UIControl.EnableThumbGripper(value);
                    }
                }
            }
        }

        /// <summary>
        /// Azione da eseguire allo scattare del change event della selezione d'una riga
        /// </summary>
        /// <param name="isChecked">Status della selezione</param>
        internal void OnSelectionStateChanged(bool isChecked)
        {
            // Suppressed while FireSelectionState is false. That covers non-selection columns and
            // the windows inside SetIsSelected2 and ResetIsSelected.
            if (SelectionState != null && FireSelectionState)
                SelectionState(isChecked);
        }

        /// <summary>
        /// Imposta lo stato della checkbox di selezione senza scatenare l'evento per filtrare le righe
        /// </summary>
        /// <param name="selectedState">Status della selezione</param>
        internal void SetIsSelected2(TempTableColumnIsSelected selectedState)
        {
            // The flag is cleared around the call, so the change the control raises does not reach
            // SelectionState. The call is skipped if events are already suppressed or no control
            // exists.
            if (FireSelectionState && UIControl != null)
            {
                FireSelectionState = false;
                UIControl.SetIsSelected(selectedState);
                FireSelectionState = true;
            }
        }

        /// <summary>
        /// Imposta lo stato della checkbox di selezione senza scatenare l'evento per filtrare le righe
        /// </summary>
        internal void ResetIsSelected()
        {
            // The flag is left true afterwards whatever it was before the call.
            FireSelectionState = false;
            UIControl?.ResetSelection();
            FireSelectionState = true;
        }


        /// <summary>
        /// Imposta o ottiene la possibilità di abilitare o disabilitare la raccolta la raccolta
        /// della selezione della lista la proprietà è utili per liste con diritti di sola lettura
        /// nella quale non bisogna consentire il salvataggio di nessun dato
        /// </summary>
        public bool IsSelectionEnabled
        {
            // The initial value is true only for selection columns. When a control is attached,
            // the setter mirrors the value onto it.
            get { return mIsSelectionEnabled; }
            set
            {
                mIsSelectionEnabled = value;
                UIControl?.SetEnableOnSelectDefinitionColumn(value);
            }
        }

        bool IFilterColumn.ShowFilter
        {
            get
            {
                return mShowFilter;
            }
            set
            {
                // The value always reaches the stored field, but reaches the filter box only when
                // both the control and its box exist.
                if (mShowFilter != value)
                {
                    mShowFilter = value;
                    if (((IFilterColumn)this).UIControl != null && ((IFilterColumn)this).UIControl.FilterBox != null)
                    {
                        ((IFilterColumn)this).UIControl.FilterBox.ShowFilter = value;
                    }
                }
            }
        }

        IFilterBarContainer IFilterColumn.UIControl
        {
            get
            {
                return UIControl;
            }
            set
            {
                // A value that is not a ListViewColumnControl leaves UIControl null.
                UIControl = value as ListViewColumnControl;
            }
        }

        bool IFilterColumn.FilterIsEnabled
        {
            get
            {
                return mFilterIsEnabled;
            }
        }

        /// <summary>
        /// Open an email composer based on the value of the is column
        /// </summary>
        internal void OpenMailComposer()
        {
            // Applies only to text columns. The address is read from the ReadOnlyCell of the
            // selected row's generated container.
            if (mDefinition is TextDefinition && mParentListView != null && mParentListView.SelectedItem != null)
            {
                var lvi = mParentListView.ItemContainerGenerator.ContainerFromItem(mParentListView.SelectedItem) as ListViewItem;
                // ContainerFromItem returns null when no container has been generated for the
                // item. In that case nothing happens.
                if (lvi == null)
                {
                    return;
                }

                var rp = lvi.FindVisualChild<GridViewRowPresenter>();
                if (rp == null)
                {
                    return;
                }

                var ed = rp.FindVisualChildInList<ReadOnlyCell>(a => a.ColumnDefinition == mDefinition);
                if (ed != null)
                {
                    var address = ed.Value as string;
                    // A null or empty address opens nothing.
                    if (!string.IsNullOrEmpty(address))
                        mParentListView.OpenMailComposer(address);
                }
            }
        }

        /// <summary>
        /// The collapsed state is stored, so a UIControl attached later is collapsed too.
        /// </summary>
        public void ShowEmpty()
        {
            mUIControlVisibility = Visibility.Collapsed;
            EnsureUIControlVisibility();
        }

        /// <summary>
        /// Until ShowEmpty is called, the stored value is Visible, the enum default.
        /// </summary>
        private void EnsureUIControlVisibility()
        {
            if (UIControl != null)
            {
                UIControl.Visibility = mUIControlVisibility;
            }
        }

        /// <summary>
        /// Each key pair re-reads the "Column" variant of the value first and falls back to
        /// Script@Description or Script@IsVisible, as in initialisation.
        /// </summary>
        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(PropertyChangedEventManager))
            {
                var pcea = (PropertyChangedEventArgs)e;
                switch (pcea.PropertyName)
                {
                    case "Script@Description":
                    case "Script@ColumnDescription":
                        if (mParentListView != null && mDefinition != null)
                        {
                            var controlDescriptor = mDefinition.ControlDescriptor;
                            if (controlDescriptor != null)
                            {
                                var isVisibileFormScriptGUI = controlDescriptor.Get("Script@ColumnDescription") as string ?? controlDescriptor.Get("Script@Description") as string;
                                if (isVisibileFormScriptGUI is string)
                                {
                                    var isVisibileFormScriptGUIString = (string)isVisibileFormScriptGUI;
                                    // The header is written through the column's dispatcher and
                                    // honours the list's cancellation token.
                                    Dispatcher.SafeInvoke(() =>
                                    {
                                        this.Header = isVisibileFormScriptGUIString;
                                        if (mUIControl != null)
                                        {
                                            mUIControl.SetDescriptionOnHeader(isVisibileFormScriptGUIString);
                                        }
                                    }, mParentListView.CancellationToken);
                                }
                            }
                        }
                        break;
                    case "Script@IsVisible":
                    case "Script@ColumnIsVisible":
                        if (mParentListView != null && mDefinition != null)
                        {
                            var controlDescriptor = mDefinition.ControlDescriptor;
                            if (controlDescriptor != null)
                            {

                                var isVisibileFormScriptGUI = controlDescriptor.Get("Script@ColumnIsVisible") as bool? ?? controlDescriptor.Get("Script@IsVisible") as bool?;
                                if (isVisibileFormScriptGUI is bool)
                                {
                                    var isVisibileFormScriptGUIBool = (bool)isVisibileFormScriptGUI;

                                    mParentListView.SetScriptColumnVisibility(mDefinition.Property, isVisibileFormScriptGUIBool);
                                }
                            }
                        }
                        break;
                    case "Script@ColumnFormatInfoName":
                        if (mParentListView != null && mDefinition != null)
                        {
                            var controlDescriptor = mDefinition.ControlDescriptor;
                            if (controlDescriptor != null)
                            {
                                var userFormatInfoNameFormScriptGUI = controlDescriptor.Get("Script@ColumnFormatInfoName") as string;
                                if (userFormatInfoNameFormScriptGUI != null)
                                {
                                    if (mDefinition is AbstractNumericDefinition numericDefinition &&
                                        numericDefinition.FormatInfoName != userFormatInfoNameFormScriptGUI)
                                    {
                                        numericDefinition.FormatInfoName = userFormatInfoNameFormScriptGUI;
                                        mParentListView.SetColumnFormatInfo(numericDefinition);
                                    }
                                }
                            }
                        }
                        break;
                    // in caso le definition delle colonne venga cambiata a runtime
                    // caso:
                    //  - si ha un type SelectDefinition inizializzato come unica definition nella propertySource del Grid 
                    //  - poi si aggiunge una variabile con l'identico nome di del campo 'id' in ControlDescriptor
                    //      - a ControlDescriptor viene sollevato l'evento di PropertyChanged
                    //      - RowId viene ricalcolato e SelectDefinition viene sostituita con una TextDefinition con tutte le sue proprietà
                    // se non si ricalcola sotto indicando un reseting del ciclo di vita '_script@Description' -> '_script@IsVisible'
                    // non viene bindata la proprietà 
                    case "ControlDescriptor":
                        // Reruns the initial read and registration, so the column follows a
                        // definition whose descriptor was set after construction.
                        if (mDefinition != null && mDefinition.ControlDescriptor != null)
                        {
                            PropertyChangedEventManager.RemoveListener(mDefinition, this, "ControlDescriptor");
                            this.InitAndRegisterForScriptColumnProperties(mDefinition);
                        }
                        break;
                }
            }
            // Every event is reported as handled, including managers and properties not listed
            // here.
            return true;
        }

        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose call does nothing. Afterwards Definition and ParentList return
            // null.
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (mDefinition != null && mDefinition.ControlDescriptor != null)
                    {
                        PropertyChangedEventManager.RemoveListener(this.mDefinition.ControlDescriptor, this, "Script@ColumnDescription");
                        PropertyChangedEventManager.RemoveListener(this.mDefinition.ControlDescriptor, this, "Script@ColumnIsVisible");
                        PropertyChangedEventManager.RemoveListener(this.mDefinition.ControlDescriptor, this, "Script@ColumnFormatInfoName");
                    }
                    mDefinition = null;
                    mParentListView = null;
                    SelectionState = null;
                    UIControl?.Dispose();
                    // This goes through the setter, so EnsureUIControlVisibility runs and finds no
                    // control.
                    UIControl = null;
                }
                disposedValue = true;
            }
        }
        bool disposedValue = false;

        public void Dispose()
        {
            Dispose(true);
        }

        BaseListColumnControl IUIBindingColumn.GetUIControl()
        {
            return UIControl;
        }
    }
}
