/*
 * Holds per-user mail settings for one database source within a tenant: SMTP credentials and a
 * signature. UserEntity carries a list of these, and State tracks each entry for updates.
 */
namespace Pellarex.EstroAF.Core
{
    public class UserEmailForDbSources : IUpdatableEntity
    {
        [ColumnAttribute("IdTenant")]
        public int IdTenant { get; set; }
        [ColumnAttribute("UserName")]
        public string UserName { get; set; }
        [ColumnAttribute(Name = "DBSource")]
        public string DBSource { get; set; }
        [ColumnAttribute(Name = "SmtpUser")]
        public string SmtpUser { get; set; }
        [ColumnAttribute(Name = "SmtpPassword")]
        public string SmtpPassword { get; set; }
        [ColumnAttribute(Name = "Signature")]
        public string Signature { get; set; }

        public EntityState State { get; set; }
    }
}
