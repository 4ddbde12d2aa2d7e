/*
 * Parameters for a Gantt export, extending BaseGanttParamEntity. Three boolean flags choose
 * production, subcontractor and supplier orders. The other fields set the task mode, task linking,
 * the factory calendar, merging of PF/SL proposals and the project start date. Two row lists carry
 * the input data.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.ProduzioneAvanzata
{
    using Pellarex.Produzione;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class EsportaGanttParamEntity : BaseGanttParamEntity
    {
        [DataMember]
        public bool OrdiniProduzione { get; set; }

        [DataMember]
        public bool OrdiniTerzista { get; set; }

        [DataMember]
        public bool OrdiniFornitore { get; set; }

        [DataMember]
        public Pellarex.Enum.TipoTaskMode TaskMode { get; set; }

        [DataMember]
        public bool CollegaTask { get; set; }

        [DataMember]
        public string CalendarioFabbrica { get; set; }

        [DataMember]
        public bool AccorpaPropostePFSL { get; set; }

        [DataMember]
        public DateTime DataInizioProgetto { get; set; }

        /// <summary>
        /// Neither list is initialized in this class, so each stays null until a caller assigns it.
        /// </summary>
        [DataMember]
        public List<RigaStruttureDistinteBaseAnalisiFabbisogni> RigheStruttureDistinteBase { get; set; }

        [DataMember]
        public List<RigaFabbisognoAnalisiFabbisogni> RigheFabbisongni { get; set; }
    }
}
