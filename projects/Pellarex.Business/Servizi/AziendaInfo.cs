/*
 * Holds company identity fields; only PartitaIva, RagioneSociale and ReleaseDataBase carry Column
 * attributes, while Azienda, IDCloud and DisableLogWebServer name no column.
 */
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    public class AziendaInfo
    {
        [Column("PartitaIva")]
        public string PartitaIva { get; set; }
        [Column("RagioneSociale")]
        public string RagioneSociale { get; set; }
        [Column("ReleaseDataBase")]
        public string ReleaseDataBase { get; set; }
        public string Azienda { get; set; }
        public int IDCloud { get; set; }
        public bool DisableLogWebServer { get; set; }
    }
}
