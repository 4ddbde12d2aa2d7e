/*
 * Temporary-table detail row with document and row ids, lot, matricola and four coordinate ids, a
 * quantity and a detail number, all as plain serializable auto-properties.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigheDettagli : AbstractTempTableItem
    {
        #region Colonne Base

        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDoc { get; set; }

        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga { get; set; }

        [DataMember]
        [Column(Name = "IdLotto")]
        public int IdLotto { get; set; }

        [DataMember]
        [Column(Name = "QtaDaEvadere")]
        public decimal QuantitàDaEvadere { get; set; }

        /// <summary>
        /// Every id here is an int, so an absent lot, matricola or coordinate reads 0 rather than
        /// null, and an unset id cannot be told apart by value from a stored 0.
        /// </summary>
        [DataMember]
        [Column(Name = "IdMatricola")]
        public int IdMatricola { get; set; }

        [DataMember]
        [Column(Name = "IdCoordinataX")]
        public int IdCoordinataX { get; set; }

        [DataMember]
        [Column(Name = "IdCoordinataY")]
        public int IdCoordinataY { get; set; }

        [DataMember]
        [Column(Name = "IdCoordinataZ")]
        public int IdCoordinataZ { get; set; }

        [DataMember]
        [Column(Name = "IdCoordinataW")]
        public int IdCoordinataW { get; set; }

        [DataMember]
        [Column(Name = "NrDettaglio")]
        public int NrDettaglio { get; set; }

        #endregion
    }
}
