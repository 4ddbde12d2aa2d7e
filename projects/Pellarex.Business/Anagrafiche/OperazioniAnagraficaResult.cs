/*
 * Result entity for registry operations; it adds two serialized flags, CreaConto and
 * CancellaConto, to the base ResultEntity.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class OperazioniAnagraficaResult : ResultEntity
    {
        [DataMember]
        public bool CreaConto { get; set; }
        [DataMember]
        public bool CancellaConto { get; set; }
    }
}
