/*
 * A result type that inherits the timestamps and message lists of ConnettoreResult and adds no
 * members.
 */
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ConnettoreFluidaResult : ConnettoreResult
    {
        public ConnettoreFluidaResult() :base() {
        }
    }
}
