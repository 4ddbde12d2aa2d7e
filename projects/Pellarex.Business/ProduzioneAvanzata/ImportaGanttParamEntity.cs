/*
 * Parameters for a Gantt import, extending BaseGanttParamEntity, naming a production plan by id.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.ProduzioneAvanzata
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ImportaGanttParamEntity : BaseGanttParamEntity
    {
        [DataMember]
        public int IdPianoProduzione { get; set; }
        
        /// <summary>
        /// This list is not initialized here, so it stays null until assigned.
        /// </summary>
        [DataMember]
        public List<RigaOutputPianoProduzione> RigheOutputPianoProduzione { get; set; }
    }
}
