/*
 * Serializable description of one document row. It holds the article, units and quantities, two
 * causals with their flags, two depots with location and quality settings, serial, lot and variant
 * rules, job and analytic accounts, and movement details. Every member is written under a short
 * explicit name such as R1, so the wire name does not follow the property name, and renaming a
 * property keeps the contract. The R numbers do not follow property order, and
 * RigaDocumentoCommonResult adds its own R names to the same contract, so a new member needs a
 * name that neither class uses.
 */
using Pellarex.EstroAF;
 using System.Collections.Generic;
 using System.Runtime.Serialization; 

using Pellarex.Enum;

namespace Pellarex.Common
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaDocumentoBaseResult : EntityDataInfoBase
	{
		public RigaDocumentoBaseResult() : base()
		{ 
			// The list starts empty, so it is not null after construction. The data contract
			// serializer does not run constructors, so a deserialized row without R103 has this
			// list null.
			DettagliMovimentazione = new List<RigaDettaglioMovimentazioneBase>();
		}

		[DataMember(Name = "R1")]
		public string Articolo { get; set; } 
		
		[DataMember(Name = "R2")]
		public string Descrizione { get; set; } 
		
		[DataMember(Name = "R44")]
		public TipoArticoloProduzione TipoArticoloProduzione { get; set; } 
		
		[DataMember(Name= "R3")]
		public string UnitaMisura { get; set; } 
		
		[DataMember(Name= "R4")]
		public string UnitaMisuraBase { get; set; } 
		
		[DataMember(Name= "R5")]
		public decimal Quantita { get; set; } 
		
		[DataMember(Name= "R6")]
		public decimal QuantitaBase { get; set; } 
		
		[DataMember(Name= "R7")]
		public decimal FattoreConversione { get; set; } 
		
		[DataMember(Name= "R8")]
		public bool FattoreConversioneVariabile { get; set; } 
		
		[DataMember(Name= "R9")]
		public decimal ValoreUnitario { get; set; } 
		
		/// <summary>
		/// Each Causale1_ property sits next to Causale1 under its own R name. Causale2 has a
		/// smaller group, with no value flag and no quality flag.
		/// </summary>
		[DataMember(Name = "R15")]
		public string Causale1 { get; set; } 
		
		[DataMember(Name = "R16")] 
		public bool Causale1_MovimentoDaDepositoADeposito { get; set; } 

		[DataMember(Name= "R17")] 
		public Segno Causale1_FlagQtaDisponibile { get; set; } 

		[DataMember(Name = "R62")]
		public bool Causale1_MovimentoAValore { get; set; } 
		
		[DataMember(Name= "R90")]
		public bool Causale1_IgnoraQualita { get; set; }
		
		[DataMember(Name= "R18")]
		public string Causale2 { get; set; } 
		
		[DataMember(Name= "R19")]
		public bool Causale2_MovimentoDaDepositoADeposito { get; set; } 
		
		[DataMember(Name= "R20")]
		public Segno Causale2_FlagQtaDisponibile { get; set; } 
		
		[DataMember(Name= "R21")]
		public string Deposito1 { get; set; } 
		
		[DataMember(Name= "R22")]
		public bool Deposito1_GestisceUbicazioni { get; set; } 
		
		[DataMember(Name= "R23")]
		public short Deposito1_NumeroCoordinate { get; set; } 	
		
		[DataMember(Name= "R24")]
		public bool Deposito1_UbicazioniFacoltative { get; set; }

		/// <summary>
		/// The quality type of each depot uses R100 and R101, outside the R21–R28 range that holds
		/// the other depot members.
		/// </summary>
		[DataMember(Name= "R100")]
		public TipoDepositoQualita Deposito1_TipoDepositoQualita { get; set; }

		[DataMember(Name= "R25")]
		public string Deposito2 { get; set; } 
		
		[DataMember(Name= "R26")]
		public bool Deposito2_GestisceUbicazioni { get; set; } 
		
		[DataMember(Name= "R27")]
		public short Deposito2_NumeroCoordinate { get; set; } 
		
		[DataMember(Name= "R28")]
		public bool Deposito2_UbicazioniFacoltative { get; set; } 

		[DataMember(Name= "R101")]
		public TipoDepositoQualita Deposito2_TipoDepositoQualita { get; set; }

		/// <summary>
		/// The serial-number settings use R29–R32, R40, R43, R64 and R65. The lot settings use
		/// R33–R36, R41 and R42.
		/// </summary>
		[DataMember(Name= "R29")]
		public  bool GestitoMatricole { get; set; }
		
		[DataMember(Name= "R30")]
		public  bool MatricoleAutomatiche { get; set; }
		
		[DataMember(Name= "R31")]
		public  bool GeneraCodiceMatricolaPreSalvataggio { get; set; }
		
		[DataMember(Name= "R32")]
		public  string ClasseNumerazioneMatricole { get; set; }
		
		[DataMember(Name= "R40")]
		public  bool MatricoleCaricoAutomatico { get; set; }
		
		[DataMember(Name= "R43")]
		public  bool MatricoleScaricoAutomatico { get; set; }
 
		[DataMember(Name= "R64")]
		public bool MatricolaEsterna { get; set; }
		
		[DataMember(Name= "R65")]
		public bool MatricolaEsternaObbligatoria { get; set; }
		
		[DataMember(Name= "R33")]
		public  bool GestitoLotti { get; set; }
		
		[DataMember(Name= "R34")]
		public  bool GeneraCodiceLottoPreSalvataggio { get; set; }
		
		[DataMember(Name= "R35")]
		public  string ClasseNumerazioneLotti { get; set; }
		
		[DataMember(Name= "R36")]
		public  bool LottiAutomatici { get; set; }
		
		[DataMember(Name= "R41")]
		public  bool LottiCaricoAutomatico { get; set; }
		
		[DataMember(Name= "R42")]
		public  bool LottiScaricoAutomatico { get; set; }
		
		[DataMember(Name= "R59")]
		public  bool GestitoVarianti { get; set; }
		
		[DataMember(Name= "R60")]
		public  short NumeroVarianti { get; set; }
		
		/// <summary>
		/// Commessa and SottoCommessa are plain strings and stay null when the row is built without
		/// them.
		/// </summary>
		[DataMember(Name= "R67")]
		public string Commessa { get; set; }
		
		[DataMember(Name= "R68")]
		public string SottoCommessa { get; set; }
		
		[DataMember(Name = "R87")]
		public string ContoAnaliticoCOM { get; set; }
		
		[DataMember(Name = "R88")]
		public string ContoAnaliticoCDC { get; set; }
		
		[DataMember(Name= "R89")]
		public string CausaleAnalitica { get; set; }
		
		/// <summary>
		/// This is an int, so its value is 0 when no linked row is set.
		/// </summary>
		[DataMember(Name= "R56")]
		public int RigaCollegata { get; set; }

		[DataMember(Name = "R61")]
		public bool ElementoDiKit { get; set; }

		[DataMember(Name = "R63")]
		public bool ElementoDiBundle { get; set; }

		[DataMember(Name = "R66")]
		public bool IsRigaDiMagazzino { get; set; }

		[DataMember(Name = "R99")]
		public int IdClasseCollaudo { get; set; }

		[DataMember(Name = "R102")]
		public string DepositoDefault { get; set; }

		[DataMember(Name = "R103")]
		public List<RigaDettaglioMovimentazioneBase> DettagliMovimentazione { get; set; }
	}
}
