namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Handler of AddressBookItem.MailComposeEvent.
    /// </summary>
    public delegate void MailComposeRoutedEventHandler(object sender, MailComposeEventArg e);
}
