/*
 * Carries nine boolean flags; each is read from the database column named in its Column attribute
 * and travels in the data contract under a short member name, C1 to C9, rather than its property
 * name.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Per-user flags of the UserSecurity table. A user with no row gets every flag false: nothing
    /// denied and nothing of the Allow flags granted.
    /// </summary>
    [DataContract(Namespace = "http://entities.example/entity")]
    public class Rights
    {
        /// <summary>
        /// The serialized name comes from DataMember, so renaming the property keeps the contract
        /// as it is, while changing Name changes what the serialized form carries.
        /// </summary>
        [DataMember(Name = "C1")]
        [Column("ReadOnly")]
        public bool ReadOnly { get; set; }

        [DataMember(Name = "C2")]
        [Column("ExportDeny")]
        public bool ExportDeny { get; set; }

        [DataMember(Name = "C3")]
        [Column("PrintDeny")]
        public bool PrintDeny { get; set; }

        [DataMember(Name = "C4")]
        [Column("TemplateDeny")]
        public bool TemplateDeny { get; set; }

        /// <summary>
        /// True grants here, the opposite sense of the Deny flags around it.
        /// </summary>
        [DataMember(Name = "C5")]
        [Column("CompanyTemplateAllow")]
        public bool CompanyTemplateAllow { get; set; }

        [DataMember(Name = "C6")]
        [Column("GridPersonalizationDeny")]
        public bool GridPersonalizationDeny { get; set; }

        [DataMember(Name = "C7")]
        [Column("AllowReportScheduler")]
        public bool AllowReportScheduler { get; set; }

        [DataMember(Name = "C8")]
        [Column("AllowVBScript")]
        public bool AllowVBScript { get; set; }

        [DataMember(Name = "C9")]
        [Column("AllowDEReportDesigner")]
        public bool AllowDEReportDesigner { get; set; }
    }
}
