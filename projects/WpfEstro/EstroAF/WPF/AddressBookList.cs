using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// List of address book entries, each shown in an AddressBookItem.
    /// </summary>
    public class AddressBookList : ListBox
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new AddressBookItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is AddressBookItem;
        }
    }
}
