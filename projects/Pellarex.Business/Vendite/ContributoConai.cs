/*
 * Defines a serializable record of a material code, its description and a decimal contribution
 * amount, each mapped to a named column, with protected setters so only this class or subclasses
 * can assign them.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ContributoConai : EntityDataInfoBase
    {
        public ContributoConai()
            : base()
        {

        }

        [DataMember]
        [Column(Name= "CodMateriale")]
        public string Materiale { get; protected set; }

        [DataMember]
        [Column(Name= "Descrizione")]
        public string Descrizione { get; protected set; }

        [DataMember]
        [Column(Name = "ImportoContributoConaiTONEURO")]
        public decimal ImportoContributoConaiTONEURO { get; protected set; }
    }
}
