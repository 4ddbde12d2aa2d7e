/*
 * Serializable parameter contract carrying a TempTable in Scritture together with a DataInizio and
 * DataFine pair. Nothing here checks that the dates are in order or that the table is set.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class GeneraScrittureExtraContabiliParamEntity : GenericParamEntity
    {
        public GeneraScrittureExtraContabiliParamEntity()
        {
        }
        
        [DataMember]
        public TempTable Scritture { get; set; }

        [DataMember]
        public DateTime DataInizio { get; set; }

        [DataMember]
        public DateTime DataFine { get; set; }
    }   
}
