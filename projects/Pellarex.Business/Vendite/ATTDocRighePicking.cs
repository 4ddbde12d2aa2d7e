/*
 * Flat row of a temporary table for picking: every public property is an auto-property with a
 * DataMember for serialization and a Column naming its column, and the class has no logic,
 * validation or change notification of its own.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ATTDocRighePicking : AbstractTempTableItem
    {
        #region Colonne Base

        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDoc { get; set; }

        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga { get; set; }

        [DataMember]
        [Column(Name = "TipoRiga")]
        public int TipoRiga { get; set; }

        /// <summary>
        /// Column CodArt differs from the property name CodiceArticolo, so renaming the property
        /// must leave the Column name as it is.
        /// </summary>
        [DataMember]
        [Column(Name = "CodArt")]
        public string CodiceArticolo { get; set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }

        [DataMember]
        [Column(Name = "Priorita")]
        public int Priorita { get; set; }

        [DataMember]
        [Column(Name = "InTrasformazione")]
        public bool InTrasformazione { get; set; }

        [DataMember]
        [Column(Name = "CodCommessa")]
        public string CodCommessa { get; set; }

        [DataMember]
        [Column(Name = "CodSottoCommessa")]
        public string CodSottoCommessa { get; set; }

        /// <summary>
        /// Both dates are non-nullable DateTime values, so a row whose date was never set holds
        /// DateTime.MinValue rather than null.
        /// </summary>
        [DataMember]
        [Column(Name = "DataPresConsegnaRichiesta")]
        public DateTime DataPresConsegnaRichiesta { get; set; }

        [DataMember]
        [Column(Name = "DataPresConsegna")]
        public DateTime DataPresConsegna { get; set; }

        #endregion
    }
}
