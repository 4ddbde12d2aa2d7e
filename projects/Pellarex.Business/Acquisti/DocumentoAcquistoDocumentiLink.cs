/*
 * Persisted link record that ties a purchase document to another document and to one of its rows,
 * recording the linked document's type; each property maps to a short column name.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class DocumentoAcquistoDocumentiLink : AbstractUpdatableEntity
    {
        #region Data Members (4) 

        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDocumento { get; set; }

        [DataMember]
        [Column(Name = "IdDocLink")]
        public int IdDocumentoLink { get; set; }

        [DataMember]
        [Column(Name = "IdRigaLink")]
        public int IdRigaLink { get; set; }

        /// <summary>
        /// The property name differs from its column TipoLink, so queries against the table must
        /// use the column name.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoLink")]
        public TipologiaDocumento TipoDocumentoLink { get; set; }

        #endregion Data Members 

    }
}
