/*
 * Captures a tenant's license state as column values. Load parses the raw license bytes with
 * LicenseReader and copies the reseller id, active flag, usage, database count, expiry and SQL
 * Azure edition into the properties. An LTI license gets the fixed end date 2050-01-01 in place of
 * the license's End. The two-argument constructor sets IDTenant and then calls Load, while the
 * parameterless one leaves every property at its default.
 */
using System;
using System.Text;
using Pellarex.EstroAF.License;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Core
{
    public class TenantDeployment : IUpdatableEntity
    {
        public TenantDeployment()
        { }

        public TenantDeployment(int idTenant, byte[] licenseData)
        {
            IDTenant = idTenant;
            Load(licenseData);
        }

        [Column("IDTenant")]
        public Int32 IDTenant { get; set; }

        [Column("IdRivenditore")]
        public Int32 IdRivenditore { get; set; }

        [Column("IsActive")]
        public Boolean IsActive { get; set; }

       [Column("License")]
       public String License { get; set; }

        [Column("LastLicenseWrite")]
        public DateTime LastLicenseWrite { get; set; }

        [Column("LicenzaUso")]
       public String LicenzaUso { get; set; }

        [Column("Demo")]
        public Boolean Demo { get; set; }

        [Column("FineValidita")]
        public DateTime FineValidita { get; set; }

        [Column("SQLAzureEdition")]
        public string SQLAzureEdition { get; set; }

        [Column("NumeroDB")]
        public int NumeroDB { get; set; }

        public EntityState State { get; set; }


        public void Load(byte[] licenseData)
        {
            // If licenseData is null, the MemoryStream constructor throws before any property is
            // set.
            LicenseEntry licenseEntry = null;

            // Recupero la licenza di Utilizzo --->>>
            using (System.IO.MemoryStream licenseFile = new System.IO.MemoryStream(licenseData))
            {
                licenseEntry = LicenseReader.GetLicenseEntry(licenseFile);
            }

            // IdRivenditore is taken from the license's IdAttivazione.
            IdRivenditore = licenseEntry.IdAttivazione;
            // IsActive is the negation of the license's blocked flag.
            IsActive = !licenseEntry.IsBlocked;
            // The raw bytes are also kept, decoded as UTF-8 text, in License.
            this.License = System.Text.Encoding.UTF8.GetString(licenseData);
            // Records the UTC time of this load, not of the license itself.
            LastLicenseWrite = DateTime.UtcNow;

            // A license allowing zero databases counts as demo; for example, NumberOfDB 0 gives
            // true and NumberOfDB 3 gives false.
            Demo = (licenseEntry.NumberOfDB == 0);
            LicenzaUso = licenseEntry.Usage;
            NumeroDB = licenseEntry.NumberOfDB;

            // Calcolo la licenza di Utilizzo <<<---
            FineValidita = (licenseEntry.LicenseType != "LTI") ? licenseEntry.End : new DateTime(2050, 1, 1);
            SQLAzureEdition = licenseEntry.SqlAzureEdition;

        }
    }
}
