/*
 * Holds a tenant user's account row: description, mail, password and database login columns,
 * access and change dates, access flags, a two-factor secret and the per-database-source mail
 * settings list.
 */
using System;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
    public class UserEntity : IUpdatableEntity
    {
        [ColumnAttribute("IdTenant")]
        public int IdTenant { get; set; }
        [ColumnAttribute("UserName")]
        public string UserName { get; set; }
        [ColumnAttribute("Description")]
        public string Description { get; set; }
        /// <summary>
        /// The Password column fills CryptedPassword, and the DBPassword column fills
        /// CryptedDBPassword.
        /// </summary>
        [ColumnAttribute("Password")]
        public string CryptedPassword { get; set; }
        [ColumnAttribute("Mail")]
        public string Mail { get; set; }
        [ColumnAttribute("DBUser")]
        public string DBUser { get; set; }
        [ColumnAttribute("DBPassword")]
        public string CryptedDBPassword { get; set; }
        [ColumnAttribute("PasswordChangeDate")]
        public DateTime PasswordChangeDate { get; set; }
        [ColumnAttribute("UserAccessDate")]
        public DateTime UserAccessDate { get; set; }
        [ColumnAttribute("ForceUpdate")]
        public bool ForceUpdate { get; set; }
        [ColumnAttribute("Note")]
        public string Note { get; set; }
        [ColumnAttribute(Name = "AllowConfiguratorAccess")]
        public bool AllowConfiguratorAccess { get; set; }
        /// <summary>
        /// The UserSign column fills Sign.
        /// </summary>
        [ColumnAttribute(Name = "UserSign")]
        public String Sign { get; set; }
        [ColumnAttribute(Name = "DisableApplicationAccess")]
        public Boolean DisableApplicationAccess { get; set; }

        /// <summary>
        /// The TFASecret column fills TwoFactorAuthenticationSecrect.
        /// </summary>
        [ColumnAttribute(Name = "TFASecret")]
        public String TwoFactorAuthenticationSecrect { get; set; }

        /// <summary>
        /// The UltimaModifica column fills LastModified.
        /// </summary>
        [ColumnAttribute(Name = "UltimaModifica")]
        public DateTime LastModified { get; set; }

        /// <summary>
        /// This list has no Column attribute and stays null until something assigns it.
        /// </summary>
        public List<UserEmailForDbSources> UserEmailForDbSources { get; set; }

        /// <summary>
        /// State has no Column attribute and is not read from the database.
        /// </summary>
        public EntityState State { get; set; }
    }
}
