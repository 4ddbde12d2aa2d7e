/*
 * A modal dialog that asks the operator to type again a password supplied by the caller, and
 * returns it only when the two match. OnDataLoaded stores the expected value from ClientParam in
 * the entity. BtnOk compares it with the PasswordBox. Output gives the caller the result: the
 * password on a match, or null when the window is closed with the close button.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.CoreFramework;
using Pellarex.EstroAF.WPF;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Interaction logic for PuntoVenditaLoginOperatore.xaml
    /// </summary>
    public partial class PuntoVenditaLoginOperatore : CodeWindowBase
    {
        public PuntoVenditaLoginOperatore()
        {
            InitializeComponent();
        }

        private PuntoVenditaLoginOperatoreEntity Entity
        {
            get
            {
                return (PuntoVenditaLoginOperatoreEntity)mEntity;
            }
        }

        public override void OnDataLoaded()
        {
            base.OnDataLoaded();

            this.DataContext = mEntity;

            if (this.ClientParam != null)
            {
                // The 'as' cast leaves the expected password null when ClientParam is not a
                // string.
                Entity.PasswordOperatore = this.ClientParam as string;
            }
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Output = null;
            this.Close();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // On a mismatch the window stays open and only shows a message, so the user can try
            // again.
            if (Entity.PasswordOperatore == this.tbxPassword.Password)
            {
                this.Output = Entity.PasswordOperatore;
                this.Close();
            }
            else
            {
                String exMessage = "Password non valida.";
                this.ClientCommand.ShowUserMessageAsync(new TextItem(exMessage, TextItemStyle.Normal), UserMessageButton.OK, (risposta) =>
                {
                }, (eccezione) =>
                {
                });
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            btnClose.Click -= BtnClose_Click;
        }
    }
}
