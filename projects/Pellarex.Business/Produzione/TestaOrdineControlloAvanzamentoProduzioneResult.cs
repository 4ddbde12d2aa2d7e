/*
 * Pairs a TestaDocumentoSelezioniVersamentoProdottiFiniti header with a list of movement detail
 * rows, both serialized under their property names.
 */
namespace Pellarex.Produzione {
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using System.Data.SqlTypes;
	using Pellarex.EstroAF;
	using Pellarex.Common;
	using Pellarex.Enum;

	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[Serializable()]
	public class TestaOrdineControlloAvanzamentoProduzioneResult : EntityDataInfoBase{

		public TestaOrdineControlloAvanzamentoProduzioneResult() {
			// Marks the result valid up front and creates an empty detail list, so rows can be
			// added without a null check; TestaDocumento stays null until assigned.
			this.IsValid = true;
			DettagliMovimentazione = new List<RigaDettaglioMovimentazioneBase>();
		}

		[DataMember]
		public TestaDocumentoSelezioniVersamentoProdottiFiniti TestaDocumento { get; set; }

		[DataMember]
		public List<RigaDettaglioMovimentazioneBase> DettagliMovimentazione { get; set; } 
	}
}
