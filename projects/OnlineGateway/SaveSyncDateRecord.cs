/*
 * Record pairing a secure id and a tenant id with a last sync timestamp.
 */
using System;
namespace OnlineGateway
{
    public class SaveSyncDateRecord
    {
        public string SecureId { get; set; }
        public int IDTenant { get; set; }
        public DateTime LastSyncDate { get; set; }
    }
}
