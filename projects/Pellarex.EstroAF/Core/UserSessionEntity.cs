using System;
using System.ComponentModel;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Gestisce lo stato della sessione utente internamente alla reportistica
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class UserSessionEntity : IUpdatableEntity
    {
        #region [ Update table ]
        /// <summary>
        /// Permette di recuperare o impsotare l'IDTenant
        /// </summary>
        [Column(Name = "IDTenant")]
        public int IdTenant { get; set; }
        /// <summary>
        /// Permette di recuperare o impostare il DBSource
        /// </summary>
        [Column(Name = "DBSource")]
        public string DBSource { get; set; }
        /// <summary>
        /// Permette di recuperare o impostare il nome utente
        /// </summary>
        [Column(Name = "UserName")]
        public string UserName { get; set; }
        /// <summary>
        /// Permette di recuperare o impostare la workstation
        /// </summary>
        [Column(Name = "Workstation")]
        public string Workstation { get; set; }
        /// <summary>
        /// Permette di recuperare o impostare il timestamp dell'ultimo accesso
        /// </summary>
        [Column(Name = "LastAccess")]
        public DateTime LastAccess { get; set; }
        /// <summary>
        /// Permette di recuperare o impostare lo stato della sessione
        /// </summary>
        [Column(Name = "SessionState")]
        public UserSessionState SessionState { get; set; }
        /// <summary>
        /// Permette di recuperare o impostare il process iid
        /// </summary>
        [Column(Name = "ProcessId")]
        public int ProcessId { get; set; }
        /// <summary>
        /// Permette di recuperare o impostare il nome del processo
        /// </summary>
        [Column(Name = "ProcessName")]
        public string ProcessName { get; set; }
        /// <summary>
        /// Permette di recuperare o impostare il motivo dell'ultimo cambio di stato
        /// </summary>
        [Column(Name = "Reason")]
        public string Reason { get; set; }
        #endregion

        #region [ implmentazione EntityState]
        /// <summary>
        /// Implementazione di relative allo stato per eventuali post di aggiornamento
        /// </summary>
        private EntityState mState;
        /// <summary>
        /// This is an explicit interface implementation, so the state is reachable only through
        /// IUpdatableEntity. It has no ColumnAttribute, so it is not one of the mapped columns; the
        /// other properties map one to one to the column names in their attributes.
        /// </summary>
        EntityState IUpdatableEntity.State
        {
            get
            {
                return this.mState;
            }
            set
            {
                this.mState = value;
            }
        }
        #endregion
    }
}
