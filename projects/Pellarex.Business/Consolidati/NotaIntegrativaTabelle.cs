/*
 * Notes table holding its description and ids, its type definition and two child lists, the layout
 * rows and the value rows. The constructor fills all three members, so a new instance never has a
 * null collection. SetRighe and SetValoriRighe replace whole lists in one call.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Entity;

namespace Pellarex.Consolidati
{
    [DataContract]
    public class NotaIntegrativaTabelle : EntityDataInfoBase
    {
        [ColumnAttribute(Name = "Descrizione")]
        [DataMember]
        public string Descrizione { get; set; }

        [ColumnAttribute(Name = "IdNITabella")]
        [DataMember]
        public int IdTabella { get; set; }

        [ColumnAttribute(Name = "IdNITipoTabella")]
        [DataMember]
        public int IdTipoTabella { get; set; }

        /// <summary>
        /// Unlike the scalar properties above, this list has no ColumnAttribute; it is filled
        /// through SetRighe or its public setter.
        /// </summary>
        [DataMember]
        public List<RigaNotaIntegrativaTabelle> Righe { get; set; }

        [DataMember]
        public List<NotaIntegrativaValoriTabelle> RigheValori { get; set; }

        [DataMember]
        public NotaIntegrativaTipoTabelle TipoTabellaEDI { get; set; }

        public NotaIntegrativaTabelle()
        {
            TipoTabellaEDI = new NotaIntegrativaTipoTabelle();
            Righe = new List<RigaNotaIntegrativaTabelle>();
            RigheValori = new List<NotaIntegrativaValoriTabelle>();
        }

        public void SetRighe(List<RigaNotaIntegrativaTabelle> list)
        {
            // The reference is stored, not copied, so later changes to the caller's list show up
            // here; passing null leaves Righe null despite the constructor.
            Righe = list; 
        }

        public void SetValoriRighe(List<NotaIntegrativaValoriTabelle> list)
        {
            RigheValori = list;
        }
    }
}
