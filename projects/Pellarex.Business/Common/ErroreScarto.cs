/*
 * Stores one error entry for a temp table: an integer row id, an integer TipoErrore and a
 * Descrizione text.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ErroreScarto : AbstractTempTableItem
    {
        #region DATAMEMBER
        /// <summary>
        /// Exposed as Id but bound to column IdRiga, the same column name Scarto uses.
        /// </summary>
        [DataMember(), Column(Name = "IdRiga")]
        public int Id { get; set; }

        [DataMember(), Column(Name = "TipoErrore")]
        public int TipoErrore { get; set; }

        [DataMember(), Column(Name = "Descrizione")]
        public string Descrizione { get; set; }
        #endregion
    }
}
