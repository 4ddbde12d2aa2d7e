/*
 * Hands out the address book engine that AddressBookFactory builds, a new request on each call.
 */
using Pellarex.EstroAF.Engines.Factory;

namespace Pellarex.EstroAF.Engines
{
    public class AddressBookEngine
    {
        public IAddressBookEngine CreateEngine()
        {
            return AddressBookFactory.Create();
        }
    }
}
