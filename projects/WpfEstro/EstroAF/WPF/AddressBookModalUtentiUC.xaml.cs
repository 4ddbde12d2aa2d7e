/*
 * Dialog control captioned "Utenti" whose only behaviour is closing. Its close button reports
 * false to the hosting container. Its initialization hook and Dispose perform no work.
 */
using Pellarex.EstroAF;
using System;
using System.Windows;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Interaction logic for AddressBookModalUtentiUC.xaml
    /// </summary>
    public partial class AddressBookModalUtentiUC : IDialogControl
    {
        public TextItem Caption { get; } = new TextItem("Utenti");

        public AddressBookModalUtentiUC()
        {
            InitializeComponent();
        }

        public UINavigatorManager NavigatorManager { get; set; }
        public IResult ParentContainer { get; set; }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (!WpfUtility.IsDesignMode(this))
            {
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // ParentContainer must be assigned by the host before the button is clicked, otherwise
            // this throws a NullReferenceException.
            ParentContainer.ChildResult = false;
        }

        public void Dispose()
        {
        }
    }
}
