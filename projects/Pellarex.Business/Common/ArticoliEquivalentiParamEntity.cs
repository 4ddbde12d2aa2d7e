/*
 * A serializable parameter object that adds three strings, a DateTime and one boolean filter to
 * what GenericParamEntity carries. It has no behavior.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ArticoliEquivalentiParamEntity : GenericParamEntity
    {

        #region Constructors
        public ArticoliEquivalentiParamEntity() : base()
        {
        }
        #endregion

        #region Property
        [DataMember]
        public string Articolo { get; set; }

        [DataMember]
        public string UnitaMisuraBase { get; set; }

        [DataMember]
        public string Deposito { get; set; }

        [DataMember]
        public DateTime DataCalcoloDisponibile { get; set; }

        [DataMember]
        public bool EscludiArticoliNonDisponibili { get; set; }
        #endregion
    }
}
