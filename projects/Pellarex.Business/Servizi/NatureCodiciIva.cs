/*
 * Groups editable rows linking a nature code to a CodIva, kept in a BindingList that raises
 * list-change events for bound controls, with a plain list of CodIva entries and their
 * descriptions.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    public class NatureCodiciIva
    {
        public BindingList<RigaNatureCodiciIva> RigheNatureCodiciIva { get; set; }
        public List<CodiciIvaSettings> CodiciIva { get; set; }
    }

    public class RigaNatureCodiciIva
    {
        /// <summary>
        /// CodiceNatura reads the column named CodNatura.
        /// </summary>
        [Column("CodNatura")]
        public string CodiceNatura { get; set; }
        [Column("Descrizione")]
        public string Descrizione { get; set; }
        [Column("CodIva")]
        public string CodIva { get; set; }
    }

    public class CodiciIvaSettings
    {
        [Column("CodIva")]
        public string CodIva { get; set; }
        [Column("Descrizione")]
        public string Descrizione { get; set; }
    }
}
