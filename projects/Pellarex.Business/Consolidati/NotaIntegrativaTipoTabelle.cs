/*
 * Type definition of a notes table: an id, a description and its row definitions, with IsValid
 * tied to whether SetRighe received any rows.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Consolidati
{
    [DataContract]
    public class NotaIntegrativaTipoTabelle: EntityDataInfoBase
    {
        public NotaIntegrativaTipoTabelle()
        { 
            Righe = new List<RigaTipoTabelle>();
        }

        [ColumnAttribute(Name = "IdNITipoTabella")]
        [DataMember]
        public int IdTabella { get; set; }

        [ColumnAttribute(Name = "Descrizione")]
        [DataMember]
        public string Descrizione { get; set; }

        [DataMember]
        public List<RigaTipoTabelle> Righe { get; set; }

        public void SetRighe(List<RigaTipoTabelle> righe)
        {
            Righe = righe;
            // An empty list makes the type invalid, and any non-empty list makes it valid; a null
            // list throws NullReferenceException on Count, after Righe has already been replaced.
            IsValid = Righe.Count > 0;
        }
    }
}
