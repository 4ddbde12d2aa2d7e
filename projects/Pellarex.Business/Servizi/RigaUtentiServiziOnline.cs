/*
 * Maps one user row that ties an anagrafica, tenant and reference id to user name, mail, password
 * and enablement fields, using positional Column names instead of Name =. AbilitatoSOL and
 * Password map to EnabledSOL and PasswordSOL.
 */
using Pellarex.EstroAF;
using System.Data.Common;


namespace Pellarex.Servizi
{
    public class RigaUtentiServiziOnline : AbstractUpdatableEntity
    {
        [Column("IdAnagrafica")]
        public int IdAnagrafica { get; set; }

        [Column("IdTenant")]
        public int IdTenant { get; set; }      

        [Column("IdRiferimento")]
        public int IdRiferimento { get; set; }

        [Column("Nome")]
        public string Nome { get; set; }

        [Column("Cognome")]
        public string Cognome { get; set; }

        [Column("RagioneSociale")]
        public string RagioneSociale { get; set; }
        
        [Column("UserName")]
        public string UserName { get; set; }

        [Column("Mail")]
        public string Mail { get; set; }

        [Column("EnabledSOL")]
        public bool AbilitatoSOL { get; set; }

        /// <summary>
        /// No column attribute, unlike every other property in this class.
        /// </summary>
        public bool CambioPassword { get; set; }

        [Column("PasswordSOL")]
        public string Password { get; set; }


    }        
}
