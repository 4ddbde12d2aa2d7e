/*
 * Temporary-table row with a document id, a row id, an article code and a QuantitàDaEvadere
 * amount, all as serializable auto-properties.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigheArticoli : AbstractTempTableItem
    {
        #region Colonne Base

        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDoc { get; set; }

        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga { get; set; }

        [DataMember]
        [Column(Name = "CodiceArticolo")]
        public string CodiceArticolo { get; set; }

        /// <summary>
        /// The property name contains an accented letter while its column is QtaDaEvadere; as a
        /// decimal, it reads 0 when unset.
        /// </summary>
        [DataMember]
        [Column(Name = "QtaDaEvadere")]
        public decimal QuantitàDaEvadere { get; set; }

        #endregion
    }
}
