using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Rights of the user on one menu area, read from GroupsArea grouped by CodArea: an action is
    /// granted when any of the user's groups grants it.
    /// </summary>
    [DataContract(Namespace = "http://entities.example/entity")]
    public class AreaSecurity
    {
        [DataMember(Name = "C1")]
        [Column("Area")]
        public string Area { get; set; }

        [DataMember(Name = "C2")]
        [Column("Visible")]
        public bool Visible { get; set; }

        [DataMember(Name = "C3")]
        [Column("ActionInsert")]
        public bool ActionInsert { get; set; }

        [DataMember(Name = "C4")]
        [Column("ActionDelete")]
        public bool ActionDelete { get; set; }

        [DataMember(Name = "C5")]
        [Column("ActionModify")]
        public bool ActionModify { get; set; }

        [DataMember(Name = "C6")]
        [Column("ActionPrint")]
        public bool ActionPrint { get; set; }

        [DataMember(Name = "C7")]
        [Column("ActionExecute")]
        public bool ActionExecute { get; set; }
    }
}
