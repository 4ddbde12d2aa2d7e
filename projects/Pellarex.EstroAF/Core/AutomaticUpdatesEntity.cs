using System;
using System.Data;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Core
{
    public class AutomaticUpdatesEntity : AbstractUpdatableEntity
    {
        /// <summary>
        /// Every new instance starts as Added, with LastCheck set to DateTime.MinValue rather than
        /// the current time.
        /// </summary>
        public AutomaticUpdatesEntity()
        {
            base.State = EntityState.Added;
            this.LastCheck = DateTime.MinValue;
        }

        /// <summary>
        /// Id aggiornamento
        /// </summary>
        [ColumnAttribute(Name = "Id")]
        public int Id { get; set; }

        /// <summary>
        /// Versione aggiornamento
        /// </summary>
        [ColumnAttribute(Name = "Number")]
        public string Number { get; set; }

        /// <summary>
        /// Data di lettura
        /// </summary>
        [ColumnAttribute(Name = "LastCheck")]
        public DateTime LastCheck { get; set; }

        /// <summary>
        /// Url di Download aggiornamento
        /// </summary>
        [ColumnAttribute(Name = "DownloadUrl")]
        public string DownloadUrl { get; set; }

        /// <summary>
        /// Descrizione aggiornamento
        /// </summary>
        [ColumnAttribute(Name = "Description")]
        public string Description { get; set; }

        /// <summary>
        /// Contiene il messaggio di errore se avvenuto.
        /// </summary>
        [ColumnAttribute(Name = "ErrorOccured")]
        public string ErrorOccured { get; set; }

        /// <summary>
        /// Nome del server ove viene eseguito l'aggiornamento
        /// </summary>
        [ColumnAttribute(Name = "ServerName")]
        public string ServerName { get; set; }

        /// <summary>
        /// messaggio da leggere in caso di licenza non utilizzabile
        /// </summary>
        [ColumnAttribute(Name = "LicenseError")]
        public string LicenseError { get; set; }
    }
}
