/*
 * Describes one field transformation entry, keyed by an integer transformation id and carrying a
 * table name, field name, description, default flag and document family. Every property is
 * data-contract serialized and bound by Column name, and all setters are protected, so code
 * outside the class and its subclasses can read the values but cannot assign them.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    [System.Runtime.Serialization.DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class CampiTrasformazione : EntityDataInfoBase
    {
        /// <summary>
        /// Nothing is assigned here, so the id starts at 0, strings at null, IsDefault at false and
        /// Famiglia at its enum's zero value.
        /// </summary>
        public CampiTrasformazione()
        {
        }

        #region proprietà
        /// <summary>
        /// Identificativo di trasformazione del campo
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        [Column(Name = "IdTrasformazione")]
        public int IdTrasformazione { get; protected set; }

        [System.Runtime.Serialization.DataMember()]
        [Column(Name = "NomeTabella")]
        public string NomeTabella { get; protected set; }

        [System.Runtime.Serialization.DataMember()]
        [Column(Name = "NomeCampo")]
        public string NomeCampo { get; protected set; }

        [System.Runtime.Serialization.DataMember()]
        [Column(Name = "DescrizioneCampo")]
        public string DescrizioneCampo { get; protected set; }

        [System.Runtime.Serialization.DataMember()]
        [Column(Name = "IsDefault")]
        public bool IsDefault { get; protected set; }

        [System.Runtime.Serialization.DataMember()]
        [Column(Name = "Famiglia")]
        public TipoFamigliaDocumento Famiglia { get; protected set; }

        #endregion
    }
}
