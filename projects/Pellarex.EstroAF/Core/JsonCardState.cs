/*
 * Holds a card's primary key value as an untyped object.
 */
using System.Web;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Core
{
    class JsonCardState
    {
        public object PkValue { get; set; }
    }
}
