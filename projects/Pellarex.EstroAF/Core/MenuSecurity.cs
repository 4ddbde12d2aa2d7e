/*
 * Holds one menu item's permissions (insert, delete, execute, modify, print, visibility) and its
 * area code as a data contract. Each member is serialized under a short name C1 to C8 rather than
 * its property name, and Column maps it to the column of the same name.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract(Namespace = "http://entities.example/entity")]
    public class MenuSecurity
    {
        /// <summary>
        /// Renaming a DataMember Name changes the serialized form, so both ends must agree on the
        /// C-numbered names.
        /// </summary>
        [DataMember(Name = "C1")]
        [Column("MenuItem")]
        public string MenuItem { get; set; }
        
        [DataMember(Name = "C2")]
        [Column("ActionInsert")]
        public bool ActionInsert { get; set;}
        
        [DataMember(Name = "C3")]
        [Column("ActionDelete")]
        public bool ActionDelete { get; set; }
        
        [DataMember(Name = "C4")]
        [Column("ActionExecute")]
        public bool ActionExecute { get; set; }

        [DataMember(Name = "C5")]
        [Column("ActionModify")]
        public bool ActionModify { get; set; }

        [DataMember(Name = "C6")]
        [Column("ActionPrint")]
        public bool ActionPrint { get; set; }

        [DataMember(Name = "C7")]
        [Column("Visible")]
        public bool Visible { get; set; }

        [DataMember(Name = "C8")]
        [Column("CodArea")]
        public string CodArea { get; set; }
    }
}
