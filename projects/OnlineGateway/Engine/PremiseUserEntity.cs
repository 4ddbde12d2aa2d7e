/*
 * One user row read from the Users table by GetUsers, with mappings where names differ: column
 * Password fills CryptedPassword and column UserSign fills Sign.
 */
using Pellarex.EstroAF;

namespace OnlineGateway.Engine
{
    public class PremiseUserEntity
    {
        [Column("IDTenant")]
        public int IDTenant { get; set; }
        [Column("UserName")]
        public string UserName { get; set; }
        [Column("Description")]
        public string Description { get; set; }
        [Column("Password")]
        public string CryptedPassword { get; set; }
        [Column("Mail")]
        public string Mail { get; set; }
        [Column("Note")]
        public string Note { get; set; }
        [Column(Name = "UserSign")]
        public string Sign { get; set; }
        [Column(Name = "DisableApplicationAccess")]
        public bool DisableApplicationAccess { get; set; }
    }

}
