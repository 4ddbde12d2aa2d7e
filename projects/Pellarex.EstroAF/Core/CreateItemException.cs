/*
 * Exception whose message is the item name, a space, then the given message; the constructor also
 * passes the item name to AddInfo under the key "Item".
 */
using System;

namespace Pellarex.EstroAF.Core
{
    public class CreateItemException : Exception
    {
        public CreateItemException(String itemName, String message) : base(itemName + " " + message)
        {
            this.AddInfo("Item", itemName);
        }
    }
}
