/*
 * Parameter object for inventory row operations. It carries one article, a deposit, a calculation
 * date, a valuation type and a TempTable1N of article rows.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaInventarioParamEntity : GenericParamEntity
    {
        [DataMember]
        public string Articolo
        {
            get;
            set;
        }

        [DataMember]
        public string Deposito
        {
            get;
            set;
        }

        [DataMember]
        public DateTime DataCalcolo
        {
            get;
            set;
        }

        [DataMember]
        public int TipoValorizzazione
        {
            get;
            set;
        }

        /// <summary>
        /// Unlike the entity classes, none of these properties carry Column attributes. They are
        /// marked only for serialization.
        /// </summary>
        [DataMember]
        public TempTable1N RigheArticoli
        {
            get;
            set;
        }
    }
}
