using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.TimeSheet
{
    /// <summary>
    /// Oggetto che identifica un documento collegato ad un timesheet
    /// </summary>
    public class MovimentiCollegatiTimesheet : AbstractUpdatableEntity
    {
        #region properties
        /// <summary>
        /// Ottiene o imposta la tipologia di documento
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento { get; set; }
        /// <summary>
        /// Ottiene o imposta la data dell'attività
        /// </summary>
        [DataMember()]
        [Column(Name = "DataComp")]
        public DateTime Data { get; set; }
        /// <summary>
        /// Id univoco del movimento
        /// </summary>
        [DataMember()]
        [Column(Name = "IdMovimento")]
        public int IdMovimento { get; set; }
        #endregion
    }
}
