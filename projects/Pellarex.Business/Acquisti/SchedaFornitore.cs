/*
 * Supplier card whose DetailResults starts as an empty list of SchedaFornitoreResult, so it is not
 * null after construction.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class SchedaFornitore : SchedaClienteFornitore
    {
        public SchedaFornitore()
        {
            DetailResults = new List<SchedaFornitoreResult>();
            
        }
    }
}
