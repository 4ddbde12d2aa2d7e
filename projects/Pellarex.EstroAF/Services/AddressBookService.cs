/*
 * Wraps address book lookups. The constructor asks an AddressBookEngine for the engine to use, and
 * the three paging methods share that one instance. GetUser instead uses a new
 * AddressBookUserEngine on each call.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Services
{
    /// <summary>
    /// Servizio di base per la gestione dei destinatari
    /// </summary>
    public class AddressBookService
    {
        /// <summary>
        /// Set once in the constructor and used by GetFirst, GetPage and GetNumberOfPages.
        /// </summary>
        IAddressBookEngine AddressBookEngine;
        public AddressBookService()
        {
            var factory = new AddressBookEngine();
            AddressBookEngine = factory.CreateEngine();
        }

        public List<AddressBookEntity> GetFirst(AddressBookGetPageParams param)
        {
            return AddressBookEngine.GetFirst(param);
        }

        public List<AddressBookEntity> GetPage(AddressBookGetPageParams param)
        {
            return AddressBookEngine.GetPage(param);
        }

        public int GetNumberOfPages(AddressBookGetPageParams param)
        {
            return AddressBookEngine.GetNumberOfPages(param);
        }


        public List<AddressBookEntity> GetUser(AddressBookGetPageParams param)
        {
            // A separate engine type, created fresh per call, serves user lookups.
            var engine = new AddressBookUserEngine();
            return engine.GetUser(param);
        }
    }
}
