/*
 * Holds a ScadenzeProvvigioni list of RigaScadenzaProvvigione rows. The constructor sets IsValid
 * to true, so a new instance starts valid with a null list.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Pellarex.Agenti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ScadenzaProvvigione : EntityDataInfoBase
    {
        [DataMember]
        public List<RigaScadenzaProvvigione> ScadenzeProvvigioni { get; set; }

        public ScadenzaProvvigione()
        {
            IsValid = true;
        }
    }
}
