/*
 * RegimeOrario describes one hour regime by its code, its description, a decimal Moltiplicatore
 * and a Predefinito flag, as a serializable data contract in which each property carries the name
 * of its column. The class is also tagged EDICachable with the item name RegimiOrari.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Pellarex.TimeSheet
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { "RegimiOrari"})]
    public class RegimeOrario : EntityDataInfoBase
    {
        #region Costruttori

        public RegimeOrario()
            :base()
        {
        }

        #endregion

        #region Proprietà

        // Moltiplicatore is a decimal, so a value such as 1.5 is held exactly, without binary
        // floating-point rounding.
        [DataMember]
        [ColumnAttribute(Name = "Moltiplicatore")]
        public decimal Moltiplicatore
        {
            get;
            set;
        }
        [DataMember]
        [ColumnAttribute(Name = "Predefinito")]
        public bool Predefinito
        {
            get;
            set;
        }

        [DataMember]
        [ColumnAttribute(Name = "CodRegimeOrario")]
        public string CodRegimeOrario
        {
            get;
            set;
        }

        [DataMember]
        [ColumnAttribute(Name = "Descrizione")]
        public string Descrizione
        {
            get;
            set;
        }
        #endregion
    }
}
