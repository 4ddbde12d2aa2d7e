/*
 * Holds one ticket type: its code, a description and a product type code.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TipologiaTicket : EntityDataInfoBase
    {
        #region Costruttori
        public TipologiaTicket() : base()
        {
        }
        #endregion

        #region Proprietà
        /// <summary>
        /// The property name CodiceTipologiaTicket differs from its column tag, CodTipologiaTicket.
        /// </summary>
        [DataMember]
        [Column(Name = "CodTipologiaTicket")]
        public string CodiceTipologiaTicket { get; set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }

        /// <summary>
        /// The column tag is CodTipologiaProdotto, while the property is named TipologiaProdotto.
        /// </summary>
        [DataMember]
        [Column(Name = "CodTipologiaProdotto")]
        public string TipologiaProdotto { get; set; }

        #endregion
    }
}
