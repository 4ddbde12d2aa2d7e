/*
 * Row result that wraps a RigaDocumentoBase together with two movement-detail lists. It starts
 * valid, with both lists empty. Unlike RigaDocumentoBaseResult, its members serialize under their
 * property names.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaDocumentoMorphingResult : Pellarex.EstroAF.EntityDataInfoBase
	{
		public RigaDocumentoMorphingResult() : base()
		{ 
			// IsValid comes from EntityDataInfoBase and stays true until something sets it to
			// false.
			IsValid = true; 
			DettagliMovimentazione = new List<RigaDettaglioMovimentazioneBase>();
			DettagliMovimentazioneSostituzione = new List<RigaDettaglioMovimentazioneBase>();
		}
		
		[DataMember]
		public RigaDocumentoBase RigaDocumento { get; set; }
		
		[DataMember]
		public List<RigaDettaglioMovimentazioneBase> DettagliMovimentazione { get; set; }
		
		[DataMember]
		public List<RigaDettaglioMovimentazioneBase> DettagliMovimentazioneSostituzione { get; set; }
		
	}
}
