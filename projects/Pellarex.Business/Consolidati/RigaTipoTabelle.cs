/*
 * Row definition for a notes-table type, with its type id, row ids, column type, sign and
 * description; NotaIntegrativaTipoTabelle holds a list of these and counts it to set IsValid.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Consolidati
{
    /// <summary>
    /// This class uses the same explicit DataContract namespace as PartecipazioniRighe, while
    /// NotaIntegrativaTipoTabelle uses the default.
    /// </summary>
    [DataContract(Namespace="http://www.pellarex.it/entity")]
    public class RigaTipoTabelle : EntityDataInfoBase
    {
        /// <summary>
        /// The column IdNITipoTabella is bound here to IdTipoTabella, but in
        /// NotaIntegrativaTipoTabelle to IdTabella, so the same key has different property names in
        /// the two classes.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "IdNITipoTabella")]
        public int IdTipoTabella { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "IdRiga")]
        public int IdRiga { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "NrRiga")]
        public int NrRiga { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "TipoColonna")]
        public TipoColonnaNotaIntegrativa TipoColonna { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "Segno")]
        public Segno Segno { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "Descrizione")]
        public string Descrizione { get; set; }
    }
}
