using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Location filter of the multi-criteria search: the exercise and the warehouse.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class LocazioneInformazioniRM : AbstractParamEntity
    {
        [DataMember]
        public int? Esercizio { get; set; }

        [DataMember]
        public int? Deposito { get; set; }
    }
}
