/*
 * Note attached to a record identified by item name, primary-key value and row id. It holds HTML
 * content, the author's user name, and insert and last-change times. CurrentUserIsOwner has no
 * Column attribute, and State has neither attribute.
 */
using System;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    public class SysNoteEntity : IUpdatableEntity
    {
        public SysNoteEntity()
        {
        }

        [Column("ItemName")]
        public string ItemName { get; set; }

        [Column("PkValue")]
        public string PkValue { get; set; }

        [Column("IdRiga")]
        public int IdRiga { get; set; }

        [Column("UserName")]
        public string UserName { get; set; }

        [Column("HtmlContent")]
        public string HtmlContent { get; set; }

        [Column(Name = "DataInserimento")]
        public DateTime DataInserimento { get; set; }

        [Column(Name = "UltimaModifica")]
        public DateTime UltimaModifica { get; set; }

        [DataMember]
        public bool CurrentUserIsOwner { get; set; }

        public EntityState State { get; set; }
    }
}
