/*
 * Lets the user pick one property source name from a searchable list and returns it through
 * PropertySource. Open stores the current value and shows the dialog modally; on Loaded the names
 * are fetched on a worker thread from a service resolved with ResolveComponentKey, then given to
 * the search control on the UI thread with a case-insensitive substring filter, preselecting the
 * current value when it is listed. OK accepts only a string selection, and Cancel clears the
 * value.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Pellarex.EstroAF.WPF.Designer
{
    public partial class Slave1NPropertySourceWindow : SelectionWindowBase, IUISlave1NPropertySourceEditor, IDesignerPropertyTypeEditorComponent
    {
        /// <summary>
        /// Holds the incoming value until OK, the chosen value after OK and null after Cancel.
        /// </summary>
        private string mPropertySource;

        public Slave1NPropertySourceWindow() : base()
        {
            InitializeComponent();
            this.Loaded += Slave1NPropertySourceWindow_Loaded;
        }

        public string PropertySource
        {
            get { return mPropertySource; }
        }

        string IDesignerPropertyTypeEditorComponent.ResolveComponentKey { get; set; }
        private IDesignerPropertyTypeEditorComponent iDesignerPropertyTypeEditorComponent { get { return (IDesignerPropertyTypeEditorComponent)this; } }

        public void Open(string propertySource)
        {
            mPropertySource = propertySource;
            ShowDialog();
        }
        private void Slave1NPropertySourceWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= Slave1NPropertySourceWindow_Loaded;
            GetSlave1NList(list =>
            {
                // The callback runs on the worker thread, so the control is updated through the
                // dispatcher.
                this.Dispatcher.SafeInvoke(() =>
                {
                    searchControl.ItemsSource = list;
                    searchControl.FilterItem = FilterItems;
                    // Preselection needs an exact, case-sensitive match in the list; a stored
                    // "orders" does not select a listed "Orders".
                    if (!string.IsNullOrEmpty(mPropertySource) && list.Contains(mPropertySource))
                        searchControl.SelectedItem = mPropertySource;
                }, CancellationToken);
            });
        }
        /// <summary>
        /// Empty search text or a non-string item keeps the item visible; otherwise "ord" matches
        /// "Orders" because both sides are lowercased.
        /// </summary>
        private bool FilterItems(string searchText, object item)
        {
            if (!string.IsNullOrEmpty(searchText))
            {
                string value = item as string;
                if (value != null)
                    return value.ToLower().Contains(searchText.ToLower());
            }
            return true;
        }
        private void GetSlave1NList(Action<List<string>> callback)
        {
            var service = EstroAFDesignerContext.Current.Resolve<ISlave1NPropertySourceServices>(iDesignerPropertyTypeEditorComponent.ResolveComponentKey);
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                callback?.Invoke(service.ReadSlave1NPropertySource());
            }, CancellationToken);
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            string value = searchControl.SelectedItem as string;
            // With nothing selected OK does nothing and the dialog stays open.
            if (value != null)
            {
                mPropertySource = value;
                DialogResult = true;
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            mPropertySource = null;
            DialogResult = false;
        }
    }
}
