/*
 * Result for one row of inspection report generation: the document row plus its list of movement
 * details, on an EntityDataInfoBase.
 */
#define  Debug


using System.Collections.Generic;


using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Common;


namespace Pellarex.Qualita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(RigaDettaglioMovimentazioneBase))]
    public class DettagliRigaGenerazioneRapportiCollaudoResult : EntityDataInfoBase
    {
        /// <summary>
        /// The list is created here, so a new result can be filled with Add without a null check,
        /// and IsValid starts true.
        /// </summary>
        public DettagliRigaGenerazioneRapportiCollaudoResult()
        {
            IsValid = true;
            DettagliMovimentazione = new List<RigaDettaglioMovimentazioneBase>();
        }
        [DataMember()]
        public RigaDocumentoBase RigaDocumento { get; set; }
        
        [DataMember()]
        public List<RigaDettaglioMovimentazioneBase> DettagliMovimentazione { get; set; }
    }
}
