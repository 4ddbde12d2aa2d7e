/*
 * Records a token issued for web use, with its id, token text, context and creation and expiry
 * times, as an updatable entity whose properties map by Column to same-named columns.
 */
using System;

namespace Pellarex.EstroAF.Core
{
    public class WebReleasedToken : IUpdatableEntity
    {
        [Column("IDToken")]
        public int IDToken { get; set; }

        [Column("Token")]
        public string Token { get; set; }

        [Column("Context")]
        public string Context { get; set; }

        [Column("CreationDate")]
        public DateTime CreationDate { get; set; }

        [Column("ExpireDate")]
        public DateTime ExpireDate { get; set; }

        public EntityState State { get; set; }
    }
}
