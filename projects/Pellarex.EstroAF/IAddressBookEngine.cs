/*
 * Declares three address book queries sharing one parameter type: GetFirst, GetPage and a page
 * count.
 */
using System.Collections.Generic;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    public interface IAddressBookEngine
    {
        List<AddressBookEntity> GetFirst(AddressBookGetPageParams param);
        List<AddressBookEntity> GetPage(AddressBookGetPageParams param);
        int GetNumberOfPages(AddressBookGetPageParams param);
    }
}
