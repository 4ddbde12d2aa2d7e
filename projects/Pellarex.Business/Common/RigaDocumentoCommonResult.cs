/*
 * Document row result that extends the base row with four discounts and a discount amount, price
 * data, availability and import messages, distinta flags and imported NCP fields. The constructor
 * gives both message lists and CampiNCPRiga empty instances, on top of the empty detail list the
 * base row creates.
 */
using Pellarex.EstroAF;
 using System.Collections.Generic;
 using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Common
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaDocumentoCommonResult : RigaDocumentoBaseResult
	{
		public RigaDocumentoCommonResult() : base()
		{
			MessaggiDisponibilita = new Pellarex.EstroAF.MessageList();
			MessaggiErroreImportazione = new Pellarex.EstroAF.MessageList();
			CampiNCPRiga = new List<CampiNCPRigaImportata>();
		}

		/// <summary>
		/// The discounts use R10–R14, which fill the numbers between the base row's R9 and R15.
		/// </summary>
		[DataMember(Name= "R10")]
		public decimal Sconto1 { get; set; }
		
		[DataMember(Name= "R11")]
		public decimal Sconto2 { get; set; }
		
		[DataMember(Name= "R12")]
		public decimal Sconto3 { get; set; }
		
		[DataMember(Name= "R13")]
		public decimal Sconto4 { get; set; }
		
		[DataMember(Name= "R14")]
		public decimal ImportoSconto { get; set; } 
		
		[DataMember(Name= "R37")]
		public PrezziScontiProdottoRigaDocumento PrezziProdotto { get; set; }
		
		[DataMember(Name= "R38")]
		public Pellarex.EstroAF.MessageList MessaggiDisponibilita { get; set; }
		
		[DataMember(Name= "R39")]
		public Pellarex.EstroAF.MessageList MessaggiErroreImportazione { get; set; }
		
		[DataMember(Name= "R57")]
		public bool IsDistinaBase { get; set; }
		
		[DataMember(Name= "R58")]
		public TipoDistintaBase TipoDistinta { get; set; }
		
		[DataMember(Name= "R59")]
		public bool GeneraMovimentoCom { get; set; }

		[DataMember(Name = "R82")]
		public List<CampiNCPRigaImportata> CampiNCPRiga { get; set; }

	}
}
