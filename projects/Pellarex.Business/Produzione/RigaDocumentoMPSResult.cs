/*
 * Flat data-contract carrier for one MPS document row: item attributes, lot and serial flags,
 * bill-of-materials data, quantities and deposit settings, each serialized under a fixed short
 * name from R01 to R28 in the entity namespace. The constructor assigns nothing, so every member
 * starts at its type default (null strings, false flags, zero numbers and enum value 0) until
 * whatever fills the row sets it.
 */
namespace Pellarex.Produzione {
	using System;
	using System.Runtime.Serialization;
	using Pellarex.EstroAF;
	using Pellarex.Common;

	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[Serializable()]
	public class RigaDocumentoMPSResult : EntityDataInfoBase {
		public RigaDocumentoMPSResult() {
		}
		
		/// <summary>
		/// The Name values, not the property names, form the serialized contract: a property can be
		/// renamed freely, but changing an R code stops it matching data written under the old
		/// code.
		/// </summary>
		[DataMember(Name = "R01")]
		public string UnitaMisura { get; set; } 
				
		[DataMember(Name = "R02")]
		public string Descrizione { get; set; } 
		
		[DataMember(Name = "R03")]
		public Pellarex.Enum.TipoProvenienza Provenienza { get; set; } 
				
		[DataMember(Name = "R04")]
		public int IdRevisioneSemilavorato { get; set; }
		
		/// <summary>
		/// GestitoLotti, LottiAutomatici, ClasseNumerazioneLotti and
		/// GeneraCodiceLottoPreSalvataggio form one set; R11 to R14 repeat the same pattern for
		/// matricole.
		/// </summary>
		[DataMember(Name = "R05")]
		public bool GestitoLotti { get; set; }
		
		[DataMember(Name = "R06")]
		public bool GestitoVarianti { get; set; }
		
		[DataMember(Name = "R07")]
		public short NumeroVarianti { get; set; }
		
		[DataMember(Name = "R08")]
		public bool LottiAutomatici { get; set; }
		
		[DataMember(Name = "R09")]
		public string ClasseNumerazioneLotti { get; set; }
		
		[DataMember(Name = "R10")]
		public bool GeneraCodiceLottoPreSalvataggio { get; set; }

		[DataMember(Name = "R11")]
		public bool GestitoMatricole { get; set; }
		
		[DataMember(Name = "R12")]
		public bool MatricoleAutomatiche { get; set; }
		
		[DataMember(Name = "R13")]
		public bool GeneraCodiceMatricolaPreSalvataggio { get; set; }
		
		[DataMember(Name = "R14")]
		public string ClasseNumerazioneMatricole { get; set; }
		
		[DataMember(Name = "R15")]
		public bool IsDistintaBase { get; set; }
		
		[DataMember(Name = "R16")]
		public Pellarex.Enum.TipoDistintaBase TipoDistinta { get; set; }
		
		[DataMember(Name = "R17")]
		public decimal Quantita { get; set; }
		
		[DataMember(Name = "R18")]
		public decimal QuantitaBase { get; set; }
		
		[DataMember(Name = "R19")]
		public decimal FattoreConversione { get; set; }
		
		[DataMember(Name = "R20")]
		public bool FattoreConversioneVariabile { get; set; }
		
		[DataMember(Name = "R21")]
		public bool MatricolaEsterna { get; set; }
		
		[DataMember(Name = "R22")]
		public bool MatricolaEsternaObbligatoria { get; set; }
		
		[DataMember(Name = "R23")]
		public int IdClasseCollaudo { get; set; }

		[DataMember(Name = "R24")]
		public string Deposito { get; set; }
		
		/// <summary>
		/// The Deposito_ members carry deposit settings flat on the row beside the Deposito code in
		/// R24, not as a nested object; DepositoDefault in R28 is a separate code string.
		/// </summary>
		[DataMember(Name = "R25")]
		public bool Deposito_GestisceUbicazioni { get; set; }
		
		[DataMember(Name = "R26")]
		public short Deposito_NumeroCoordinate { get; set; }
		
		[DataMember(Name = "R27")]
		public bool Deposito_UbicazioniFacoltative { get; set; }
		
		[DataMember(Name = "R28")]
		public string DepositoDefault { get; set; }
	}
}
