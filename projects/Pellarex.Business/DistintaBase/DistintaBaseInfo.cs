/*
 * Carries the data of one bill-of-materials entry as a data contract. Every property is an
 * auto-implemented get/set with no logic, and all are tagged DataMember with no Name, so each is
 * serialized under its property name. Most also carry a Column name that differs from the property
 * name. The class enforces no rule between its values; any link between the flags must be checked
 * by the code that sets or reads them.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.DistintaBase
{
	/// <summary>
	/// Changing this namespace changes the contract name that serializers see, so both ends of an
	/// exchange must agree on it.
	/// </summary>
	[DataContract(Namespace = "http://www.software-house.example/entity")]
	public class DistintaBaseInfo : EntityDataInfoBase
	{
		/// <summary>
		/// A DataContractSerializer does not run this constructor when deserializing, so setup
		/// placed here would not reach deserialized instances.
		/// </summary>
		public DistintaBaseInfo()
		{

		}


		#region Instance Properties

		/// <summary>
		/// No DataMember here sets a Name, so renaming a property changes its serialized name even
		/// though its Column name stays the same.
		/// </summary>
		[DataMember]
		[Column(Name = "CodUnMisBase")]
		public string UnitaMisura { get; set; }

		[DataMember]
		[Column(Name = "CodDepProvenienza")]
		public string Deposito { get; set; }

		/// <summary>
		/// These three properties share the CodDepProvenienza_ column prefix with Deposito. The
		/// same shape repeats further down for DepositoAccettazione.
		/// </summary>
		[DataMember]
		[Column(Name = "CodDepProvenienza_GestisceUbicazioni")]
		public bool Deposito_GestisceUbicazioni { get; set; }

		[DataMember]
		[Column(Name = "CodDepProvenienza_NumeroCoordinate")]
		public short Deposito_NumeroCoordinate { get; set; }

		[DataMember]
		[Column(Name = "CodDepProvenienza_UbicazioniFacoltative")]
		public bool Deposito_UbicazioniFacoltative { get; set; }

		[DataMember]
		[Column(Name = "CodDistintaNeutra")]
		public string DistintaNeutra { get; set; }

		[DataMember]
		[Column(Name = "IdDistinta")]
		public int IdDistinta { get; set; }

		[DataMember]
		[Column(Name = "IdRevisione")]
		public int IdRevisione { get; set; }

		[DataMember]
		[Column(Name = "Provenienza")]
		public TipoProvenienza Provenienza { get; set; }






		
		[DataMember]
		[Column(Name = "TipoValCostoPF")]
		public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazioneProdottoFinito { get; set; }



		// Gestito Lotti
		[DataMember]
		[Column(Name = "GestitoLotti")]
		public bool GestitoLotti { get; set; }

		/// <summary>
		/// Nothing here makes LottiAutomatici, GeneraCodiceLottoPreSalvataggio or
		/// ClasseNumerazioneLotti depend on GestitoLotti. The matricole group below is just as
		/// independent of GestitoMatricole.
		/// </summary>
		[DataMember]
		[Column(Name="LottiAutomatici")]
		public bool LottiAutomatici { get; set; }

		[DataMember]
		[Column(Name="GeneraCodiceLottoPreSalvataggio")]
		public bool GeneraCodiceLottoPreSalvataggio { get; set; }

		[DataMember]
		[Column(Name="CodClasseNumerazioneLotti")]
		public string ClasseNumerazioneLotti { get; set; }



		// Gestito Matricole
		[DataMember]
		[Column(Name = "GestitoMatricole")]
		public bool GestitoMatricole { get; set; }

		[DataMember]
		[Column(Name="MatricoleAutomatiche")]
		public bool MatricoleAutomatiche { get; set; }

		[DataMember]
		[Column(Name="GeneraCodiceMatricolaPreSalvataggio")]
		public bool GeneraCodiceMatricolaPreSalvataggio { get; set; }

		[DataMember]
		[Column(Name="CodClasseNumerazioneMatricole")]
		public string ClasseNumerazioneMatricole { get; set; }



		//Gestito Proprieta
		[DataMember]
		[Column(Name = "GestitoVarianti")]
		public bool GestitoVarianti { get; set; }

		/// <summary>
		/// Stored as short, like the NumeroCoordinate fields, so values above 32767 cannot be held.
		/// </summary>
		[DataMember]
		[Column(Name = "NrVarianti")]
		public short NumeroVarianti { get; set; }
		
		[DataMember]
		[Column(Name = "LottiCaricoAutomatico")]
		public bool LottiCaricoAutomatico { get; set; }

		[DataMember]
		[Column(Name = "LottiScaricoAutomatico")]
		public bool LottiScaricoAutomatico { get; set; }

		[DataMember]
		[Column(Name = "MatricoleCaricoAutomatico")]
		public bool MatricoleCaricoAutomatico { get; set; }

		[DataMember]
		[Column(Name = "MatricoleScaricoAutomatico")]
		public bool MatricoleScaricoAutomatico { get; set; }

		/// <summary>
		/// This has DataMember but no Column, so it is serialized but has no column name given
		/// here, unlike its neighbours. IsDistintaBase below is the same.
		/// </summary>
		[DataMember]
		public decimal ValoreUnitario
		{
			get;
			set;
		}

		[DataMember]
		[Column(Name="QtaRapportoDistinta")]
		public decimal QuantitaRapportoDistinta
		{
			get;
			set;
		}

		[DataMember]
		public bool IsDistintaBase
		{
			get;
			set;
		}

		[DataMember]
		[Column(Name = "IdClasseCollaudo")]
		public int IdClasseCollaudo { get; set; }


		[DataMember]
		[Column(Name = "DepositoAccettazione")]
		public string DepositoAccettazione { get; set; }


		[DataMember]
		[Column(Name = "DepositoAccettazione_GestisceUbicazioni")]
		public bool DepositoAccettazione_GestisceUbicazioni { get; set; }

		[DataMember]
		[Column(Name = "DepositoAccettazione_NumeroCoordinate")]
		public short DepositoAccettazione_NumeroCoordinate { get; set; }

		[DataMember]
		[Column(Name = "DepositoAccettazione_UbicazioniFacoltative")]
		public bool DepositoAccettazione_UbicazioniFacoltative { get; set; }

		/// <summary>
		/// Nothing in this class makes the DepositoAccettazione fields depend on this flag.
		/// </summary>
		[DataMember]
		[Column(Name = "UtilizzaDepositoAccettazione")]
		public bool UtilizzaDepositoAccettazione { get; set; }


		#endregion
	}
}
