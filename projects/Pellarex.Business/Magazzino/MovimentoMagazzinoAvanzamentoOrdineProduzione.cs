/*
 * Data shapes for a stock movement produced by a production-order progress: a column-mapped
 * header, its document rows, and lists of movement and fulfilment details. Column attributes give
 * the source column name where it differs from the property name, as IdDoc does for IdDocumento.
 * DataRegistrazione, Righe and DettagliMovimentazioneTestaTableName carry no Column attribute.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Magazzino
{
	public class MovimentoMagazzinoAvanzamentoOrdineProduzione
	{
		/// <summary>
		/// These are public fields, not properties. The constructor replaces the initializer lists
		/// with new empty ones, so a fresh instance holds two empty, non-null lists.
		/// </summary>
		public List<RigaDettaglioMovimentazioneBase> DettagliMovimentazione = new List<RigaDettaglioMovimentazioneBase>();
		public List<RigaDettaglioEvasioneAvanzamento> DettagliEvasione = new List<RigaDettaglioEvasioneAvanzamento>();
		public MovimentoMagazzinoAvanzamentoOrdineProduzione()
		{
			this.DettagliMovimentazione = new List<RigaDettaglioMovimentazioneBase>();
			this.DettagliEvasione = new List<RigaDettaglioEvasioneAvanzamento>();
		}
		[Column(Name="TipoAvanzamento")]
		public TipoAvanzamento TipoAvanzamento { get; set; }
		[Column(Name="IdDoc")]
		public int IdDocumento { get; set; }
		public DateTime DataRegistrazione { get; set; }
		[Column(Name="Causale")]
		public string Causale { get; set; }
		[Column(Name="Deposito")]
		public string Deposito { get; set; }
		[Column(Name="NumeroDocumento")]
		public string NumeroDocumento { get; set; }
		[Column(Name="ValorizConsuntivo")]
		public bool ValorizzaConsuntivo { get; set; }
		[Column(Name="ValorizConsuntivoFasi")]
		public bool ValorizzaConsuntivoFasi { get; set; }
		[Column(Name="CodCausaleAnaCom")]
		public string CausaleCommessa { get; set; }
		[Column(Name="CodCommessa")]
		public string Commessa { get; set; }
		[Column(Name="CodSottoCommessa")]
		public string SottoCommessa { get; set; }
		[Column(Name="Prelievo")]
		public bool Prelievo { get; set; }
		[Column(Name="ForzaChiusura")]
		public bool ForzaChiusura { get; set; }
		[Column(Name="GeneraAnaliticaComPrelVers")]
		public bool GeneraAnaliticaComPrelVers { get; set; }
		[Column(Name="TipoValorizzazioneAnalitica")]
		public TipoValorizzazioneAnalitica TipoValorizzazioneAnalitica { get; set; }
		/// <summary>
		/// The setter is protected, so outside code can only read this flag.
		/// </summary>
		[Column(Name="MovimentoAnaliticoDettagliato")]
		public bool MovimentoAnaliticoDettagliato { get; protected set; }
		/// <summary>
		/// The CausaleSfrido_ and DepositoSfrido_ columns hold settings of the sfrido causale and
		/// deposit inside the header. NumeroCoordinate is a 16-bit integer.
		/// </summary>
		[Column(Name="CausaleSfrido")]
		public string CausaleSfrido { get; set; }
		[Column(Name="DepositoSfrido")]
		public string DepositoSfrido { get; set; }
		[Column(Name="DepositoSfrido_GestisceUbicazioni")]
		public bool DepositoSfrido_GestisceUbicazioni { get; set; }
		[Column(Name="DepositoSfrido_NumeroCoordinate")]
		public System.Int16 DepositoSfrido_NumeroCoordinate { get; set; }
		[Column(Name="DepositoSfrido_UbicazioniFacoltative")]
		public bool DepositoSfrido_UbicazioniFacoltative { get; set; }
		[Column(Name="CausaleSfrido_FlagQtaDisponibile")]
		public Segno CausaleSfrido_FlagQtaDisponibile { get; set; }
		[Column(Name="CausaleSfrido_MovDaDepADep")]
		public bool CausaleSfrido_MovDaDepADep { get; set; }
		/// <summary>
		/// The constructor does not create Righe, so it stays null until assigned, unlike the two
		/// detail lists.
		/// </summary>
		public List<RigaDocumentoAvanzamento> Righe { get; set; }
		public string DettagliMovimentazioneTestaTableName { get; set; }
	}
	/// <summary>
	/// This row type adds TipoRigaLegameDistintaBase, a valuation type, a decimal sfrido percentage
	/// and a provenance, read from TipoRiga, TipoValorizzazione, PercSfrido and Provenienza.
	/// </summary>
	public class RigaDocumentoAvanzamento : RigaDocumento
	{
		[Column(Name="TipoRiga")]
		public TipoRigaLegameDistintaBase TipoFiglio { get; set; }
		[Column(Name="TipoValorizzazione")]
		public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazione { get; set; }
		[Column(Name="PercSfrido")]
		public decimal PercentualeSfrido { get; set; }
		[Column(Name="Provenienza")]
		public TipoProvenienza Provenienza { get; set; }
		public RigaDocumentoAvanzamento() : base()
		{
		}
	}
	/// <summary>
	/// This fulfilment detail adds the article code read from the CodArt column.
	/// </summary>
	public class RigaDettaglioEvasioneAvanzamento : RigaDettaglioEvasioneCommon
	{
		[Column(Name="CodArt")]
		public string Articolo { get; set; }
		public RigaDettaglioEvasioneAvanzamento() : base()
		{
		}
	}
}
