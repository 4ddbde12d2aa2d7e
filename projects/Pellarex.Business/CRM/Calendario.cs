/*
 * Holds one calendar configuration row as a plain data object: an id, the first day of the week, a
 * start and end value, a time scale, a break window, one working-day flag per weekday and a
 * description. Every property is serializable and carries a Column name, and no logic or
 * validation runs on assignment.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
    /// <summary>
    /// The start, end, scale and break values are plain ints with no range check, so an end before
    /// its start or a break outside the day is stored as given.
    /// </summary>
    public class Calendario : EntityDataInfoBase
    {

        [DataMember]
        [Column(Name = "IdCalendario")]
        public int IdCalendario { get; set; }
        [DataMember]
        [Column(Name = "PrimoGiornoSettimana")]
        public int PrimoGiornoSettimana { get; set; }
        [DataMember]
        [Column(Name = "OraInizio")]
        public int OraInizio { get; set; }
        [DataMember]
        [Column(Name = "OraFine")]
        public int OraFine { get; set; }
        [DataMember]
        [Column(Name = "ScaladeiTempi")]
        public int ScaladeiTempi { get; set; }
        [DataMember]
        [Column(Name = "OraInizioPausa")]
        public int OraInizioPausa { get; set; }
        [DataMember]
        [Column(Name = "OraFinePausa")]
        public int OraFinePausa { get; set; }
        /// <summary>
        /// The seven weekday flags have property names (GiornoLavorativo...) that differ from their
        /// Column names (GiornoLav...), so a rename must leave the Column names unchanged.
        /// </summary>
        [DataMember]
        [Column(Name = "GiornoLavLunedi")]
        public bool GiornoLavorativoLunedi { get; set; }
        [DataMember]
        [Column(Name = "GiornoLavMartedi")]
        public bool GiornoLavorativoMartedi { get; set; }
        [DataMember]
        [Column(Name = "GiornoLavMercoledi")]
        public bool GiornoLavorativoMercoledi { get; set; }
        [DataMember]
        [Column(Name = "GiornoLavGiovedi")]
        public bool GiornoLavorativoGiovedi { get; set; }
        [DataMember]
        [Column(Name = "GiornoLavVenerdi")]
        public bool GiornoLavorativoVenerdi { get; set; }
        [DataMember]
        [Column(Name = "GiornoLavSabato")]
        public bool GiornoLavorativoSabato { get; set; }
        [DataMember]
        [Column(Name = "GiornoLavDomenica")]
        public bool GiornoLavorativoDomenica { get; set; }
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }

    }
}
