/*
 * Holds a serializable list of RigaScritturaAmmortamento rows on a modal entity. The constructor
 * does not create the list, so it stays null until assigned.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Consolidati
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DettaglioScrittureBilanciEntity : AbstractModalEntity
    {
        [DataMember]
        public List<RigaScritturaAmmortamento> RigheDettaglioScrittureBilanci { get; set; }
        public DettaglioScrittureBilanciEntity() : base() { }


    }
}
