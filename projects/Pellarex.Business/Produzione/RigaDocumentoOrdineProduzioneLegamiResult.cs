namespace Pellarex.Produzione {
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using Pellarex.EstroAF;
	using Pellarex.Common;
	using Pellarex.Enum;

	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
	[Serializable()]
	public class RigaDocumentoOrdineProduzioneLegamiResult : RigaDocumentoBaseResult {

		/// <summary>
		/// Only rows built in code get an empty Note list and IsValid set to true. The data
		/// contract serializer skips constructors, so a received row can carry a null Note when R80
		/// is absent. MessaggiErroreImportazione is never initialized here and can always be null.
		/// </summary>
		public RigaDocumentoOrdineProduzioneLegamiResult() {
			Note = new System.Collections.Generic.List<Pellarex.Common.Nota>();
			this.IsValid = true;
		}

		[DataMember(Name = "R01")]
		public Pellarex.Enum.TipoRigaLegameDistintaBase TipoFiglio { get; set; }

		/// <summary>
		/// Serve nel caso di stampa della distintaBase in fase di controllo di fattibilita e per rendere il report di n-livelli 
		/// </summary>

		[DataMember(Name = "R04")]
		public bool NonStampareNoteEsplose { get; set; }

		[DataMember(Name = "R05")]
		public string CausaleScaricoMateriePrime { get; set; }

		[DataMember(Name = "R06")]
		public bool CausaleScaricoMateriePrime_MovimentoDaDepositoADeposito { get; set; }

		[DataMember(Name = "R07")]
		public Segno CausaleScaricoMateriePrime_FlagQtaDisponibile { get; set; }

		[DataMember(Name = "R11")] // percentuale dello sfrido del documento
		public decimal PercentualeSfrido {get; set;}
		
		
		/// <summary>
        /// E' il valore che determina quale valore ("Materia Prima" o "Semilavorato") prendere per il valore del prodotto finito o del semilavorato
        /// A: Il prezzo del prodotto finito verrà calcolato facendo la somma delle materiePrime e dei semilavorato che compongono la distinta del prodotto finito corrente. <> C: In maniera inversa, il prezzo del semilavorato verrà calcolato facendo la somma delle materie prime del prodotto finito a cui fa riferimento semilavorato corrente 
        /// X: Sia nel caso A che C i valori verranno calcolati facendo la somma tra il maggiore tra la materia prima e il semilavorato corrente 
        /// N: L'operazione viene effettuata utilizzando un valore N (come prezzo medio) per i semilavorati che compongo il singolo componente 
		/// V: Il prezzo verrà calcolato estraendo l'ultimo una distinta base consuntiva a cui attribuire il prezzo 
		/// </summary>
		[DataMember(Name = "R12")] // il tipo di valorizzazione scelto (possibili valori A,C,X,N,V)
		public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazione {get; set;}

		[DataMember(Name = "R13")]
		public int IdDistintaSemilavorato { get; set; }
		
		// indica la distintaSemilavorata da utilizzare nel caso sia una distinta
		[DataMember(Name = "R14")]
		public int IdRevisioneSemilavorato { get; set; }
		
		
		// indica la data presunta in cui si ipotizza di iniziare ORLP/ORCL
		[DataMember(Name = "R16")]
		public DateTime DataPresuntoInizioProduzione { get; set; }


		
		/// <summary>
		/// Names from R100 up share this class with R01 to R16 and R80/R81. A new member needs a
		/// Name not already used here, or the contract becomes ambiguous.
		/// </summary>
		[DataMember(Name = "R100")]
		public TipoProvenienza Provenienza { get; set; }
		
			
		/// <summary>
		/// Note da utilizzare nella distinta (preso dalla formula del materiale presente nella fase lo può ricavare 
		/// </summary>
		[DataMember(Name = "R80")]
		public List<Pellarex.Common.Nota> Note { get; set; }

		/// <summary>
		/// Riporta i messaggi nel caso che ci sia stato un errore in fase di importazione
		/// </summary>
		[DataMember(Name = "R81")]
		public MessageList MessaggiErroreImportazione { get; set; }

		[DataMember(Name = "R101")]
		public int IdDistintaFase { get; set; }

		[DataMember(Name = "R102")]
		public int IdRigaFase { get; set; }

		[DataMember(Name = "R103")]
		public int SequenzaFase { get; set; }

		[DataMember(Name = "R104")]
		public string CodiceFase { get; set; }
		
		/// <summary>
		/// This single string travels as R105 and is separate from the Note list sent as R80.
		/// </summary>
		[DataMember(Name = "R105")]
		public string Nota { get; set; }
	}
}
