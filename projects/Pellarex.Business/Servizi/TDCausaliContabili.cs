/*
 * Pairs editable rows linking a TD code to a CodCausale, held in a BindingList, with a plain list
 * of CodCausale entries and their descriptions.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    public class TDCausaliContabili
    {
        public BindingList<RigaTDCausaliContabili> RigheTDCausaliContabili { get; set; }
        public List<CausaliContabiliSettings> CausaliContabili { get; set; }
    }

    /// <summary>
    /// Derives from AbstractUpdatableEntity, unlike RigaNatureCodiciIva, which derives from
    /// nothing.
    /// </summary>
    public class RigaTDCausaliContabili : AbstractUpdatableEntity
    {
        /// <summary>
        /// CodiceTD reads the column named Codice.
        /// </summary>
        [Column("Codice")]
        public string CodiceTD { get; set; }
        [Column("Descrizione")]
        public string Descrizione { get; set; }
        [Column("CodCausale")]
        public string CodCausale { get; set; }
    }

    public class CausaliContabiliSettings
    {
        [Column("CodCausale")]
        public string CodCausale { get; set; }
        [Column("Descrizione")]
        public string Descrizione { get; set; }
    }
}
