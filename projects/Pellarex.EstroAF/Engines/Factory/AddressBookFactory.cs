/*
 * Builds the address book engine from a type name resolved at run time by TypeHelper.Create; an
 * object of another type yields null, and any exception is rethrown wrapped.
 */
using Pellarex.EstroAF.Core;
using System;

namespace Pellarex.EstroAF.Engines.Factory
{
    public static class AddressBookFactory
    {
        public static IAddressBookEngine Create()
        {
            try
            {
                return TypeHelper.Create("Pellarex.Anagrafiche.AddressBookEngine, AnagraficheEngine") as IAddressBookEngine;
            }
            catch (Exception e)
            {
                throw new Exception("L'engine per la creazione della Rubrica non esiste.", e);
            }
        }
    }
}
