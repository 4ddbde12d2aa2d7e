/*
 * Carries the company's warehouse settings on top of ParametriAzienda, each property bound to a
 * stored column by [Column] and to the serialized contract by [DataMember] under its C# name.
 * Properties up to DuplicaMovimentiAnaliticiCom have protected setters and are read-only to
 * outside code. Those from VisualizzaDisponibile onward have public setters that any caller
 * holding the instance can change. Until populated, strings are null, flags false, precisions and
 * counts zero, and enums hold their zero value.
 */
using Pellarex.Common;
using Pellarex.Entity;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
	/// <summary>
	/// Uses the same contract namespace as ParametriAziendaConti but has no EDICachable attribute.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ParametriAziendaMagazzino : ParametriAzienda
	{
		/// <summary>
		/// Calls the base parameterless constructor implicitly and assigns no property.
		/// </summary>
		public ParametriAziendaMagazzino()
		{
		}

		public ParametriAziendaMagazzino(Valuta valutaBase) : base(valutaBase)
		{
		}

		[DataMember]
		[Column(Name = "CodUnMisDefault")]
		public string UnitaMisuraDefault { get; protected set; }

		[DataMember]
		[Column(Name = "ControlliMagazzinoConferma")]
		public bool ControlliMagazzinoConferma { get; protected set; }

		[DataMember]
		[Column(Name = "GerarchiaFamigliaClasseNatura")]
		public bool GerarchiaFamigliaClasseNatura { get; protected set; }

		[DataMember]
		[Column(Name = "GerarchiaMarcaModello")]
		public bool GerarchiaMarcaModello { get; protected set; }

		[DataMember]
		[Column(Name = "ConsentiBarcodeDuplicati")]
		public bool ConsentiBarcodeDuplicati { get; protected set; }

		[DataMember]
		[Column(Name = "ControlliValUnitRigaMinoreZero")]
		public bool ControlliValoreUnitarioRigaMinoreZero { get; protected set; }

		[DataMember]
		[Column(Name = "DepositoDefault")]
		public string DepositoDefault { get; protected set; }

		[DataMember]
		[Column(Name = "CodCauTestaMovInventario")]
		public string CausaleTestaMovimentoInventario { get; protected set; }

		[DataMember]
		[Column(Name = "CodCauCaricoRigheMovInventario")]
		public string CausaleCaricoRigheMovimentoInventario { get; protected set; }

		[DataMember]
		[Column(Name = "CodCauScaricoRigheMovInventario")]
		public string CausaleScaricoRigheMovimentoInventario { get; protected set; }

		/// <summary>
		/// Five short precision settings follow, and this class only stores them, with no rounding
		/// or range check of its own.
		/// </summary>
		[DataMember]
		[Column(Name = "PrecValoriMagazzino")]
		public short PrecisioneValoriMagazzino { get; protected set; }

		[DataMember]
		[Column(Name = "PrecQtaMagazzino")]
		public short PrecisioneQuantitaMagazzino { get; protected set; }

		[DataMember]
		[Column(Name = "PrecPeso")]
		public short PrecisionePeso { get; protected set; }

		[DataMember]
		[Column(Name = "PrecFattoreConversione")]
		public short PrecisioneFattoreConversione { get; protected set; }

		[DataMember]
		[Column(Name = "PrecQtaUnitaMisura")]
		public short PrecisioneQtaUnitaMisura { get; protected set; }

		/// <summary>
		/// A decimal ratio that is stored as given, with no validation in this class.
		/// </summary>
		[DataMember]
		[Column(Name = "RapportoPesoKGMassaNetta")]
		public decimal RapportoPesoKGMassaNetta { get; protected set; }

		[DataMember]
		[Column(Name = "TipoArticoloDefault")]
		public Pellarex.Enum.TipoArticolo TipoArticoloDefault { get; protected set; }

		/// <summary>
		/// Column DefaultDep1PerArticolo backs this flag under a different property name.
		/// </summary>
		[DataMember]
		[Column(Name = "DefaultDep1PerArticolo")]
		public bool UsaDepositoAnagraficaArticolo { get; protected set; }

		[DataMember]
		[Column(Name = "CalcolaPresuntoDisponibile")]
		public bool CalcolaPresuntoDisponibile { get; protected set; }

		[DataMember]
		[Column(Name = "AbilitaFattoreConversioneVariabile")]
		public bool AbilitaFattoreConversioneVariabile { get; protected set; }

		/// <summary>
		/// Read from column NoDataDepCruscottoDaDoc, whose name differs from the property's.
		/// </summary>
		[DataMember]
		[Column(Name = "NoDataDepCruscottoDaDoc")]
		public bool NoPrecompilazioneCruscottoArticoli { get; protected set; }

		[DataMember]
		[Column(Name = "MagazzinoDefault")]
		public string MagazzinoDefault { get; protected set; }

		/// <summary>
		/// The sales and purchase discount counts come from columns prefixed Ven and Acq
		/// respectively.
		/// </summary>
		[DataMember]
		[Column(Name = "VenNumeroSconti")]
		public short NumeroScontiVendita { get; protected set; }

		[DataMember]
		[Column(Name = "AcqNumeroSconti")]
		public short NumeroScontiAcquisto { get; protected set; }

		[DataMember]
		[Column(Name = "RagSocBollato")]
		public string RagioneSocialeBollato { get; protected set; }

		[DataMember]
		[Column(Name = "PartitaIvaBollato")]
		public string PartitaIvaBollato { get; protected set; }

		[DataMember]
		[Column(Name = "CodiceFiscaleBollato")]
		public string CodiceFiscaleBollato { get; protected set; }

		[DataMember]
		[Column(Name = "NumProgressivaMagazzino")]
		public bool NumerazioneProgressivaMagazzino { get; protected set; }

		[DataMember]
		[Column(Name = "DuplicaMovimentiAnaliticiCom")]
		public bool DuplicaMovimentiAnaliticiCom { get; protected set; }

		/// <summary>
		/// From here on the setters are public, so these values can be altered after loading, and
		/// any change is seen by every holder of the same instance.
		/// </summary>
		[DataMember]
		[Column(Name = "VisualizzaDisponibile")]
		public bool VisualizzaDisponibile { get; set; }

		[DataMember]
		[Column(Name = "VisualizzaPresuntoDisponibile")]
		public bool VisualizzaPresuntoDisponibile { get; set; }

		[DataMember]
		[Column(Name = "VisualizzaVendibile")]
		public bool VisualizzaVendibile { get; set; }

		[DataMember]
		[Column(Name = "TipoIndiceScaricoAutomatico")]
		public Pellarex.Enum.TipoControlloDisponibilita TipoIndiceScaricoAutomatico { get; set; }

		[DataMember]
		[Column(Name = "CalcoloIndiciInserimentoMultiploProdotti")]
		public bool AbilitaCalcoloIndiciInserimentoMultiploProdotti { get; set; }

		[DataMember]
		[Column(Name = "CalcoloIndiciInserimentoMultiploProdottiDettagliato")]
		public bool AbilitaCalcoloIndiciInserimentoMultiploProdottiDettagliato { get; set; }

		/// <summary>
		/// Mapped to column ControlliFattoConv.
		/// </summary>
		[DataMember]
		[Column(Name = "ControlliFattoConv")]
		public bool ControlliEsistenzaFattoreConversione { get; set; }

		/// <summary>
		/// Paired by name with CriterioScaricoManualeDiscendente, a separate flag stored in its own
		/// column.
		/// </summary>
		[DataMember]
		[Column(Name = "CriterioScaricoManuale")]
		public Pellarex.Enum.CriterioScaricoManuale CriterioScaricoManuale { get; set; }

		[DataMember]
		[Column(Name = "CriterioScaricoManualeDiscendente")]
		public bool CriterioScaricoManualeDiscendente { get; set; }

		[DataMember]
		[Column(Name = "ConsideraRDA")]
		public bool ConsideraRDA { get; set; }

		[DataMember]
		[Column(Name = "ConsideraRDO")]
		public bool ConsideraRDO { get; set; }

		[DataMember]
		[Column(Name = "CheckDigitBarCodeManuale")]
		public bool CheckDigitBarCodeManuale { get; set; }

        [DataMember]
        [Column(Name = "NuovaRigaQtaZeroMagazzino")]
        public bool NuovaRigaQtaZeroMagazzino { get; set; }
        [DataMember]
        [Column(Name = "ControlloSottoscortaSalvataggio")]
        public bool ControlloSottoscortaSalvataggio { get; set; }

    }
}
