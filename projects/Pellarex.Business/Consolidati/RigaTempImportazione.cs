/*
 * Describes one row of a temporary import table. Each property is mapped by its Column attribute
 * to a column name, several with the Cod prefix, and the code strings carry StringLen limits. The
 * properties are plain auto-properties that raise no change notifications, unlike the other
 * temp-table rows in this namespace.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Consolidati
{
    public class RigaTempImportazione : AbstractTempTableItem
    {
        [Column(Name = "CodAzienda")]
        [DataMember]
        [StringLen(20)]
        public string Azienda { get; set; }

        [Column(Name = "CodAziendaControparte")]
        [DataMember]
        [StringLen(20)]
        public string AziendaControparte { get; set; }

        [Column(Name = "CodConto")]
        [DataMember]
        [StringLen(20)]
        public string Conto { get; set; }

        /// <summary>
        /// Currency codes are limited to four characters, against twenty for the company,
        /// counterpart, account and period codes.
        /// </summary>
        [Column(Name = "CodDivisa")]
        [DataMember]
        [StringLen(4)]
        public string Divisa { get; set; }

        [Column(Name = "IdRigaScrittura")]
        [DataMember]
        public int IdRigaScrittura { get; set; }

        [Column(Name = "Importo")]
        [DataMember]
        public decimal Importo { get; set; }

        [Column(Name = "Intercompany")]
        [DataMember]
        public bool Intercompany { get; set; }

        /// <summary>
        /// NomeFile, NomeFoglio and NomeFoglioFile have no StringLen attribute, unlike the code
        /// columns.
        /// </summary>
        [Column(Name = "NomeFile")]
        [DataMember]
        public string NomeFile { get; set; }

        [Column(Name = "NomeFoglio")]
        [DataMember]
        public string NomeFoglio { get; set; }

        [Column(Name = "NomeFoglioFile")]
        [DataMember]
        public string NomeFoglioFile { get; set; }

        [Column(Name = "NotaIntegrativa")]
        [DataMember]
        public bool NotaIntegrativa { get; set; }

        [Column(Name = "CodPeriodo")]
        [DataMember]
        [StringLen(20)]
        public string Periodo { get; set; }
    }
}
