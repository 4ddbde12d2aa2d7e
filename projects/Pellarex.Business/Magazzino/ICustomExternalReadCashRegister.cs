/*
 * Contract for reading product rows from an external register by barcode.
 */
using System.Collections.Generic;

namespace Pellarex.Magazzino
{
    public interface ICustomExternalReadCashRegister
    {
        List<RigaProdottiCustomRead> ReadProducts(string barCode);
    }

}
