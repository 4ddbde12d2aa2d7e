using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Container of one address book entry. Its template may hold a "PART_BtnMail" button, whose
    /// click raises MailComposeEvent with the entry as Item.
    /// </summary>
    public class AddressBookItem : ListBoxItem
    {
        public static readonly RoutedEvent MailComposeEvent = EventManager.RegisterRoutedEvent("MailCompose", RoutingStrategy.Bubble, typeof(MailComposeRoutedEventHandler), typeof(AddressBookItem));

        private ButtonBase mPartBtnMail;

        public event MailComposeRoutedEventHandler MailCompose
        {
            add { AddHandler(MailComposeEvent, value); }
            remove { RemoveHandler(MailComposeEvent, value); }
        }

        public override void OnApplyTemplate()
        {
            if (mPartBtnMail != null)
                mPartBtnMail.Click -= BtnMail_Click;
            base.OnApplyTemplate();
            mPartBtnMail = Template.FindName("PART_BtnMail", this) as ButtonBase;
            if (mPartBtnMail != null)
                mPartBtnMail.Click += BtnMail_Click;
        }

        private void BtnMail_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            RaiseEvent(new MailComposeEventArg(MailComposeEvent) { Item = DataContext });
        }
    }
}
