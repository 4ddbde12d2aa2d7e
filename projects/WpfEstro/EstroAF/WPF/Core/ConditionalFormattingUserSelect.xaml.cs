/*
 * A dialog body that lists users in a grid and reports which one was picked. The constructor
 * stores the list, and at runtime initialization wires both buttons and fills the grid on the
 * first load. OK stores the selected row's user name and sets the parent container's result to
 * true. Cancel clears the name and sets the result to false. Dispose unhooks the button handlers
 * and clears the bindings.
 */
using Pellarex.EstroAF.WPF;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Logica di interazione per ConditionalFormattingUserSelect.xaml
    /// </summary>
    public partial class ConditionalFormattingUserSelect : UserControl, IDialogControl, IDisposable
    {
        private bool disposedValue;
        private List<SelectUserForSaveEntity> mUsers;

        /// <summary>
        /// Null until a button is pressed, empty after Cancel, and the chosen user name after a
        /// successful OK.
        /// </summary>
        public string UserSelect { get; private set; }

        public IResult ParentContainer
        {
            get; set;
        }

        public ConditionalFormattingUserSelect(List<SelectUserForSaveEntity> users)
        {
            mUsers = users;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // In the designer the XAML is not loaded and no handlers are attached, so those steps
            // only happen at runtime.
            if (!WpfUtility.IsDesignMode(this))
            {
                this.InitializeComponent();
                this.BtnOk.Click += BtnOk_Click;
                this.BtnCancel.Click += BtnCancel_Click;
                Loaded += ConditionalFormattingUserSelect_Loaded;
            }
        }

        private void ConditionalFormattingUserSelect_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler removes itself, so the grid is filled only on the first Loaded even if
            // the control is loaded again later.
            Loaded -= ConditionalFormattingUserSelect_Loaded;
            // The grid gets a new list rather than the caller's list object, so changes to the
            // grid's list do not change the caller's list.
            GrdUserSelect.ItemsSource = new List<SelectUserForSaveEntity>(mUsers);
            GrdUserSelect.IsDataBindingInitialized = true;
            GrdUserSelect.Focus();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (disposedValue)
            {
                return;
            }

            UserSelect = string.Empty;
            ParentContainer.ChildResult = false;

        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (disposedValue)
            {
                return;
            }

            var vSelectedItem = GrdUserSelect.SelectedItem as SelectUserForSaveEntity;
            // With no row selected, OK does nothing: no name is stored and the parent result is
            // left unchanged.
            if (vSelectedItem == null)
            {
                return;
            }
            UserSelect = vSelectedItem.UserName;
            ParentContainer.ChildResult = true;
        }

        public TextItem Caption { get { return new TextItem("Seleziona l'utente"); } }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    this.BtnOk.Click -= BtnOk_Click;
                    this.BtnCancel.Click -= BtnCancel_Click;
                    BindingOperations.ClearAllBindings(this);
                }
            }
        }

        void IDisposable.Dispose()
        {
            // Non modificare questo codice. Inserire il codice di pulizia nel metodo 'Dispose(bool disposing)'
            Dispose(disposing: true);
        }
    }
}
