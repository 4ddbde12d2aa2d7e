/*
 * Runs the product card of the user interface: it sets up lookup views, masks and browser filters
 * for the field descriptors, decides from the loaded entity which fields can be edited, and reacts
 * to edits of card properties and grid rows. OnInit has to run before any edit handler, because it
 * creates mServerCommand and the handlers need it for server lookups of services and cost centres.
 * OnDataLoaded sets the first read-only states, and OnDataChanged keeps them in step as
 * TipoServizioPrepagato, IvaAlMargine, EsplodiNoteInAutomatico or the cost centres change.
 * Unit-of-measure rows keep a conversion factor and a pair of quantities in agreement, and each
 * refresh writes a text example of the conversion to the entity. Actions open related cards for
 * the article code, or a modal that edits a language row's extended description.
 */
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;

namespace Pellarex.Anagrafiche
{
	public class AnagraficaProdottiOperativiManager : UIManagerBase
	{
		
		/// <summary>
		/// Card command created in OnInit; its AlbeTor goes into the AlbeTorCommon and
		/// AlbeTorAnalitica lookups, so any handler that calls the server depends on OnInit having
		/// run.
		/// </summary>
		protected CardCommand mServerCommand;
        
		public AnagraficaProdottiOperativiManager()
		{
		}
		        
		/// <summary>
		/// Typed view of the base class entity, cast on every access; every handler in the class
		/// reads and writes the card's data through it.
		/// </summary>
		public AnagraficaProdottiOperativiEntity Entity
		{
			get
			{ 
					return (AnagraficaProdottiOperativiEntity)base.mEntity; 
			}
		}
		        
		/// <summary>
		/// Field descriptors of the card. OnInit sets their views, masks and filters. OnDataLoaded
		/// and the change handlers turn their IsReadOnly flags on and off.
		/// </summary>
		public EstroAF.ControlDescriptor FattoreConversioneVariabile
		{
			get;
			protected set;
		}
        
		public EstroAF.ComboControlDescriptor ServizioPrepagato
		{
			get;
			protected set;
		}
        
		public EstroAF.NumericControlDescriptor PercSconto1
		{
			get;
			protected set;
		}
        
		public EstroAF.NumericControlDescriptor PercSconto2
		{
			get;
			protected set;
		}
        
		public EstroAF.NumericControlDescriptor PercSconto3
		{
			get;
			protected set;
		}
        
		public EstroAF.NumericControlDescriptor PercSconto4
		{
			get;
			protected set;
		}
        
		public EstroAF.NumericControlDescriptor PercSconto1Acq
		{
			get;
			protected set;
		}
        
		public EstroAF.NumericControlDescriptor PercSconto2Acq
		{
			get;
			protected set;
		}
        
		public EstroAF.NumericControlDescriptor PercSconto3Acq
		{
			get;
			protected set;
		}
        
		public EstroAF.NumericControlDescriptor PercSconto4Acq
		{
			get;
			protected set;
		}
        
		public EstroAF.NumericControlDescriptor PercScarto
		{
			get;
			protected set;
		}
        
		public EstroAF.NumericControlDescriptor PercSfrido
		{
			get;
			protected set;
		}
        
		public EstroAF.NumericControlDescriptor QtaUnitaMisura
		{
			get;
			protected set;
		}
        
		public EstroAF.NumericControlDescriptor Imballaggio
		{
			get;
			protected set;
		}
        
		public EstroAF.NumericControlDescriptor PesoNetto
		{
			get;
			protected set;
		}
        
		public EstroAF.CodeControlDescriptor CodContoVend
		{
			get;
			protected set;
		}
        
		public EstroAF.CodeControlDescriptor CodContoAcq
		{
			get;
			protected set;
		}
        
		public EstroAF.CodeControlDescriptor CodUnMisBase
		{
			get;
			protected set;
		}
        
		public EstroAF.CodeControlDescriptor CodUnMisVend
		{
			get;
			protected set;
		}
        
		public EstroAF.CodeControlDescriptor CodUnMisAcq
		{
			get;
			protected set;
		}
        
		public EstroAF.CodeControlDescriptor CodUnMisInv
		{
			get;
			protected set;
		}
        
		public EstroAF.CodeControlDescriptor CodCatScontoArt
		{
			get;
			protected set;
		}
        
		public EstroAF.CodeControlDescriptor CodCatScontoArtFornitore
		{
			get;
			protected set;
		}
        
		public EstroAF.CodeControlDescriptor CodContoANACdcAcq
		{
			get;
			protected set;
		}
        
		public EstroAF.CodeControlDescriptor CodContoANACdcVen
		{
			get;
			protected set;
		}
        
		public EstroAF.CodeControlDescriptor CodContoANAVenComDefault
		{
			get;
			protected set;
		}
        
		public EstroAF.CodeControlDescriptor CodContoANAAcqComDefault
		{
			get;
			protected set;
		}
        
		public EstroAF.CodeControlDescriptor CodSottoCDCAcq
		{
			get;
			protected set;
		}
        
		public EstroAF.CodeControlDescriptor CodSottoCDCVen
		{
			get;
			protected set;
		}
        
		public EstroAF.CodeControlDescriptor NonStampareNoteEsplose
		{
			get;
			protected set;
		}
        
		public EstroAF.CodeControlDescriptor FornitorePreferenziale
		{
			get;
			protected set;
		}
        
		public EstroAF.CodeControlDescriptor CodContoPrepagati
		{
			get;
			protected set;
		}
        
		public EstroAF.CodeControlDescriptor CodDivisa
		{
			get;
			protected set;
		}
        
		public EstroAF.CodeControlDescriptor ServizioDetratto
		{
			get;
			protected set;
		}
        
		public EstroAF.GridControlDescriptor DescrizioniLingua
		{
			get;
			protected set;
		}
        
		public EstroAF.CodeControlDescriptor DescrizioniLingua_Lingua
		{
			get;
			protected set;
		}
        
		public EstroAF.GridControlDescriptor Note
		{
			get;
			protected set;
		}
        
		public EstroAF.GridControlDescriptor RigheUnitaMisura
		{
			get;
			protected set;
		}
        
		public EstroAF.GridControlDescriptor LegamiServizi
		{
			get;
			protected set;
		}
        
		public EstroAF.CodeControlDescriptor LegamiServizi_ServizioPrepagato
		{
			get;
			protected set;
		}
        
		public EstroAF.CodeControlDescriptor LegamiServizi_CodDivisa
		{
			get;
			protected set;
		}
        
		public EstroAF.ControlDescriptor SoggettoRitenutaAccontoAttiva
		{
			get;
			protected set;
		}
        
		public EstroAF.CodeControlDescriptor CentroDiCostoCosti
		{
			get;
			protected set;
		}
        
		public EstroAF.CodeControlDescriptor CentroDiCostoRicavi
		{
			get;
			protected set;
		}
        
		public EstroAF.ControlDescriptor Spesa
		{
			get;
			protected set;
		}
        
		public EstroAF.CodeControlDescriptor CodIvaAlMargineVen
		{
			get;
			protected set;
		}
        
		public EstroAF.CodeControlDescriptor CodIvaAlMargineAcq
		{
			get;
			protected set;
		}
        
		public EstroAF.CodeControlDescriptor CodIva
		{
			get;
			protected set;
		}
        
		/// <summary>
		/// Limits the sales margin VAT lookup to STDIva rows whose PercIndetraibile is zero and
		/// whose IvaAlMargine is true. When end-of-validity dates are enabled, it also keeps rows
		/// whose FineValidita is on or after the application date or is null. The forced pattern
		/// names parameters that are only added below it, so each name in the pattern must match
		/// the first argument of a DataParameter.
		/// </summary>
		private void CodIvaAlMargineVen_BrowserFilter(BrowserFilterArg arg)
		{
			if (this.Entity.AbilitaDataFineValidita)
			{
				arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND PercIndetraibile AND IvaAlMargine";
				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDIva", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDIva", DataType.Date, Operator.Equal, null));
			}
			arg.Filters.Add(new DataParameter("PercIndetraibile", "PercIndetraibile", "STDIva", DataType.Decimal, Operator.Equal, decimal.Zero));
			arg.Filters.Add(new DataParameter("IvaAlMargine", "IvaAlMargine", "STDIva", DataType.Boolean, Operator.Equal, true));
		}
        
		/// <summary>
		/// Same as the sales version but with no PercIndetraibile condition, so purchase margin
		/// codes with a non-zero non-deductible share are still offered.
		/// </summary>
		private void CodIvaAlMargineAcq_BrowserFilter(BrowserFilterArg arg)
		{
			if (this.Entity.AbilitaDataFineValidita)
			{
				arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND IvaAlMargine";
				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDIva", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDIva", DataType.Date, Operator.Equal, null));
			}
			arg.Filters.Add(new DataParameter("IvaAlMargine", "IvaAlMargine", "STDIva", DataType.Boolean, Operator.Equal, true));
		}
        
		/// <summary>
		/// Adds a filter only when validity dates are enabled: an ANAPianoConti account is offered
		/// if FineValidita is on or after the application date or is null. With validity dates off,
		/// the lookup is not restricted at all.
		/// </summary>
		private void CodContoANAAcqComDefault_BrowserFilter(BrowserFilterArg arg)
		{
			if (this.Entity.AbilitaDataFineValidita)
			{
				arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
			}
		}
        
		private void CodContoANAVenComDefault_BrowserFilter(BrowserFilterArg arg)
		{
			if (this.Entity.AbilitaDataFineValidita)
			{
				arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
			}
		}
        
		/// <summary>
		/// Shows only the sub-centres of the sales cost centre currently on the entity. The field
		/// is read-only while that centre is empty, so the filter value is normally set.
		/// </summary>
		private void CodSottoCDCVen_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("CodCDC", "CodCDC", null, DataType.String, Operator.Equal, this.Entity.CentroCostoVendite));
		}
        
		/// <summary>
		/// Purchase counterpart: shows only the sub-centres of CentroCostoAcquisti.
		/// </summary>
		private void CodSottoCDCAcq_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("CodCDC", "CodCDC", null, DataType.String, Operator.Equal, this.Entity.CentroCostoAcquisti));
		}
        
		/// <summary>
		/// Offers cost centres whose TipoRiparto is Costi or Entrambi. The two parameters share one
		/// column and are ORed through the forced pattern.
		/// </summary>
		private void CentroDiCostoCosti_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";
			arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Costi));
			arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
		}
        
		/// <summary>
		/// Offers cost centres whose TipoRiparto is Ricavi or Entrambi, the revenue mirror of the
		/// costs filter.
		/// </summary>
		private void CentroDiCostoRicavi_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";
			arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Ricavi));
			arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
		}
        
		private void CodContoANACdcVen_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("MovAnaCdc", "MovAnaCdc", null, DataType.Boolean, Operator.Equal, true));
		}
        
		private void CodContoANACdcAcq_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("MovAnaCdc", "MovAnaCdc", null, DataType.Boolean, Operator.Equal, true));
		}
        
		/// <summary>
		/// The Natura = OperativoAnalitico condition is applied in both branches. Only the
		/// end-of-validity OR group depends on AbilitaDataFineValidita, and it is ANDed with Natura
		/// when present.
		/// </summary>
		private void CodContoPrepagati_BrowserFilter(BrowserFilterArg arg)
		{
			if (this.Entity.AbilitaDataFineValidita)
			{
				arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND Natura";
				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDPianoDeiConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDPianoDeiConti", DataType.Date, Operator.Equal, null));
				arg.Filters.Add(new DataParameter("Natura", "Natura", "STDPianoDeiConti", DataType.Int, Operator.Equal, NaturaConto.OperativoAnalitico));
			}
			else
			{
				arg.Filters.Add(new DataParameter("Natura", "Natura", "STDPianoDeiConti", DataType.Int, Operator.Equal, NaturaConto.OperativoAnalitico));
			}
		}
        
		/// <summary>
		/// Filters only for a Detratto service. It then lists services of type Prepagato and, if
		/// the card has a currency, only those in that currency. For any other type it adds no
		/// filter.
		/// </summary>
		private void ServizioDetratto_BrowserFilter(BrowserFilterArg arg)
		{
			if (this.Entity.TipoServizioPrepagato == TipoServizioPrepagato.Detratto)
			{
				arg.Filters.Add(new DataParameter("TipoServizioPrepagato", "TipoServizioPrepagato", null, DataType.Int, Operator.Equal, (int)TipoServizioPrepagato.Prepagato));
				if (!string.IsNullOrWhiteSpace(this.Entity.CodDivisa))
				{
					arg.Filters.Add(new DataParameter("CodDivisa", "CodDivisa", null, DataType.String, Operator.Equal, this.Entity.CodDivisa));
				}
			}
		}
        
		/// <summary>
		/// For a RinnovoAutomatico card, each linked-services row may pick only Detratto services.
		/// Other types get an unfiltered lookup, though the LegamiServizi grid is read-only for
		/// Detratto and Prepagato services.
		/// </summary>
		private void LegamiServizi_ServizioPrepagato_BrowserFilter(BrowserFilterArg arg)
		{
			if (this.Entity.TipoServizioPrepagato == TipoServizioPrepagato.RinnovoAutomatico)
			{
				arg.Filters.Add(new DataParameter("TipoServizioPrepagato", "TipoServizioPrepagato", null, DataType.Int, Operator.Equal, (int)TipoServizioPrepagato.Detratto));
			}
		}
		public override void OnInit()
		{
			// Created first because the change handlers and the server lookups for services and
			// cost centres all go through this command's AlbeTor.
			this.mServerCommand = this.CreateCommand<CardCommand>();
			// The four unit fields share one lookup view, so base, sales, purchase and inventory
			// units come from the same list.
			this.CodUnMisBase.ViewName = "UnitaMisura";
			this.CodUnMisVend.ViewName = "UnitaMisura";
			this.CodUnMisAcq.ViewName = "UnitaMisura";
			this.CodUnMisInv.ViewName = "UnitaMisura";
			this.CodCatScontoArt.ViewName = "CategorieScontoArticolo";
			this.CodCatScontoArtFornitore.ViewName = "CategorieScontoArtFornitore";
			// Both Cdc analytic account lookups use the handlers of the Com default accounts, so
			// they get the ANAPianoConti end-of-validity filter.
			this.CodContoANACdcAcq.ViewName = "PianoContiAnaliticoSottCdc";
			this.CodContoANACdcAcq.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
			this.CodContoANACdcAcq.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartPDCA);
			this.CodContoANACdcAcq.BrowserFilter = new Action<BrowserFilterArg>(this.CodContoANAAcqComDefault_BrowserFilter);
			this.CodContoANACdcVen.ViewName = "PianoContiAnaliticoSottCdc";
			this.CodContoANACdcVen.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
			this.CodContoANACdcVen.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartPDCA);
			this.CodContoANACdcVen.BrowserFilter = new Action<BrowserFilterArg>(this.CodContoANAVenComDefault_BrowserFilter);
			this.CodSottoCDCAcq.ViewName = "SottoCentriDiCosto";
			this.CodSottoCDCVen.ViewName = "SottoCentriDiCosto";
			this.CodContoANAVenComDefault.ViewName = "PianoContiAnaliticoSottCom";
			this.CodContoANAVenComDefault.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
			this.CodContoANAVenComDefault.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartPDCA);
			this.CodContoANAVenComDefault.BrowserFilter = new Action<BrowserFilterArg>(this.CodContoANAVenComDefault_BrowserFilter);
			this.CodContoANAAcqComDefault.ViewName = "PianoContiAnaliticoSottCom";
			this.CodContoANAAcqComDefault.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
			this.CodContoANAAcqComDefault.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartPDCA);
			this.CodContoANAAcqComDefault.BrowserFilter = new Action<BrowserFilterArg>(this.CodContoANAAcqComDefault_BrowserFilter);
			this.CodSottoCDCAcq.BrowserFilter = new Action<BrowserFilterArg>(this.CodSottoCDCAcq_BrowserFilter);
			this.CodSottoCDCVen.BrowserFilter = new Action<BrowserFilterArg>(this.CodSottoCDCVen_BrowserFilter);
			this.CodContoVend.Mask = CurrentUserContext.MaskConto(UserContext.Current);
			this.CodContoAcq.Mask = CurrentUserContext.MaskConto(UserContext.Current);
			this.CodContoVend.ViewName = "PianoDeiContiSoloSottoconti";
			this.CodContoVend.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartPDC);
			this.CodContoAcq.ViewName = "PianoDeiContiSoloSottoconti";
			this.CodContoAcq.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartPDC);
			this.FornitorePreferenziale.ViewName = "AnagraficaFornitori";
			this.FornitorePreferenziale.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartAnagrafiche);
			// Selecting a different row in the units grid refreshes the conversion example to show
			// that row.
			this.RigheUnitaMisura.CurrentPositionChanged = new Action<CurrentPositionArg>(this.RigheUnitaMisura_CurrentPositionChanged);
			// Only a lower bound of zero is set on the unit quantity; no upper bound is applied
			// here.
			this.QtaUnitaMisura.MinValue = decimal.Zero;
			this.DescrizioniLingua_Lingua.ViewName = "Lingue";
			this.CodContoPrepagati.ViewName = "PianoDeiContiSoloSottoconti";
			// This account mask comes from resolving the "$MaskConto" formula on the user context,
			// not from CurrentUserContext.MaskConto as the sales and purchase accounts do.
			this.CodContoPrepagati.Mask = (string)(UserContext.Current.ResolveFormula("$MaskConto"));
			this.CodContoPrepagati.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartPDC);
			this.CodContoPrepagati.BrowserFilter = new Action<BrowserFilterArg>(this.CodContoPrepagati_BrowserFilter);
			this.CodDivisa.ViewName = "Divise";
			this.ServizioDetratto.ViewName = "AnagraficaServizi";
			this.ServizioDetratto.BrowserFilter = new Action<BrowserFilterArg>(this.ServizioDetratto_BrowserFilter);
			this.LegamiServizi_ServizioPrepagato.ViewName = "AnagraficaServizi";
			this.LegamiServizi_ServizioPrepagato.BrowserFilter = new Action<BrowserFilterArg>(this.LegamiServizi_ServizioPrepagato_BrowserFilter);
			// The hook that blocks edits to the lookup-filled columns of linked-services rows.
			this.LegamiServizi.BeforeDataEdit = new Action<BeforeDataEditArg>(this.LegamiServizi_BeforeDataEdit);
			this.LegamiServizi_CodDivisa.ViewName = "Divise";
			this.CentroDiCostoCosti.ViewName = "CentriCosto";
			this.CentroDiCostoCosti.BrowserFilter = new Action<BrowserFilterArg>(this.CentroDiCostoCosti_BrowserFilter);
			this.CentroDiCostoRicavi.ViewName = "CentriCosto";
			this.CentroDiCostoRicavi.BrowserFilter = new Action<BrowserFilterArg>(this.CentroDiCostoRicavi_BrowserFilter);
			this.CodIvaAlMargineVen.ViewName = "AliquoteIva";
			this.CodIvaAlMargineAcq.ViewName = "AliquoteIva";
			this.CodIvaAlMargineAcq.BrowserFilter = new Action<BrowserFilterArg>(this.CodIvaAlMargineAcq_BrowserFilter);
			this.CodIvaAlMargineVen.BrowserFilter = new Action<BrowserFilterArg>(this.CodIvaAlMargineVen_BrowserFilter);
			this.CodIva.ViewName = "AliquoteIva";
			this.CodIva.BrowserFilter = new Action<BrowserFilterArg>(this.CodIva_BrowserFilter);
		}
        
		/// <summary>
		/// Standard VAT lookup: restricted only by end-of-validity when that option is enabled,
		/// with no margin or deductibility conditions.
		/// </summary>
		private void CodIva_BrowserFilter(BrowserFilterArg arg)
		{
			if (this.Entity.AbilitaDataFineValidita)
			{
				arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDIva", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDIva", DataType.Date, Operator.Equal, null));
			}
		}
		/// <summary>
		/// Base loading runs first so that the entity is in place before any read-only state is
		/// derived from it.
		/// </summary>
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			// A sub-centre can only be chosen once its cost centre is set, so each sub-centre
			// field stays locked while its centre is blank.
			this.CodSottoCDCAcq.IsReadOnly = string.IsNullOrWhiteSpace(this.Entity.CentroCostoAcquisti);
			this.CodSottoCDCVen.IsReadOnly = string.IsNullOrWhiteSpace(this.Entity.CentroCostoVendite);
			// Once the product has movements, its base unit can no longer be changed.
			this.CodUnMisBase.IsReadOnly = this.Entity.ProdottoMovimentato;
			this.NonStampareNoteEsplose.IsReadOnly = !this.Entity.EsplodiNoteInAutomatico;
			this.FattoreConversioneVariabile.IsReadOnly = !this.Entity.AbilitaFattoreConversioneVariabile;
			// Discount editability is set before the 0–100 limits. Both depend only on entity
			// values, so the order between them does not matter.
			this.AbilitaSconti();
			this.ImpostaLimitiPercentuali();
			// Packaging and net weight are bounded to a non-negative range.
			this.Imballaggio.MinValue = decimal.Zero;
			this.Imballaggio.MaxValue = 99999999999m;
			this.PesoNetto.MinValue = decimal.Zero;
			this.PesoNetto.MaxValue = 99999999999m;
			// Stored rows may hold only the conversion factor, so their quantities are rebuilt
			// first. The example then shows the first row, since no grid row is selected yet.
			if (this.Entity.RigheUnitaMisura.Count > 0)
			{
				this.LeggiColonneUnbound();
				RigaUnitaMisura riga = this.Entity.RigheUnitaMisura[0];
				if (riga != null)
				{
					this.VisualizzaEsempioConversioneUnita(riga);
				}
			}
			// For services, the prepaid type decides the editable fields. RinnovoAutomatico opens
			// only the linked-services grid. Detratto opens currency, deducted service and prepaid
			// account. Prepagato opens only the currency. Any other type leaves these flags as
			// they were.
			if (this.Entity.TipoArticolo == TipoArticolo.Servizio)
			{
				switch (this.Entity.TipoServizioPrepagato)
				{
				case TipoServizioPrepagato.RinnovoAutomatico:
					this.LegamiServizi.IsReadOnly = false;
					this.CodDivisa.IsReadOnly = true;
					this.ServizioDetratto.IsReadOnly = true;
					this.CodContoPrepagati.IsReadOnly = true;
					break;
				case TipoServizioPrepagato.Detratto:
					this.LegamiServizi.IsReadOnly = true;
					this.CodDivisa.IsReadOnly = false;
					this.ServizioDetratto.IsReadOnly = false;
					this.CodContoPrepagati.IsReadOnly = false;
					break;
				case TipoServizioPrepagato.Prepagato:
					this.LegamiServizi.IsReadOnly = true;
					this.CodDivisa.IsReadOnly = false;
					this.ServizioDetratto.IsReadOnly = true;
					this.CodContoPrepagati.IsReadOnly = true;
					break;
				}
			}
			// Non-service articles lock every prepaid field, including the type selector itself,
			// but leave the linked-services grid editable.
			if (this.Entity.TipoArticolo != TipoArticolo.Servizio)
			{
				this.LegamiServizi.IsReadOnly = false;
				this.ServizioPrepagato.IsReadOnly = true;
				this.CodContoPrepagati.IsReadOnly = true;
				this.CodDivisa.IsReadOnly = true;
				this.ServizioDetratto.IsReadOnly = true;
			}
			// The withholding-tax flag can be edited only when the company itself has withholding
			// tax enabled.
			if (this.Entity.AziendaSoggettoRitenutaAccontoAttiva)
			{
				this.SoggettoRitenutaAccontoAttiva.IsReadOnly = false;
			}
			else
			{
				this.SoggettoRitenutaAccontoAttiva.IsReadOnly = true;
			}
			// Margin VAT fields follow the IvaAlMargine flag only when the IvaMargine module is
			// licensed. Without the licence their load-time state is left untouched.
			// OnDataChanged_IvaAlMargine still toggles them whenever the flag changes.
			if (LicenseHelper.IsEnabled(ModuliGestionali.IvaMargine))
			{
				this.Spesa.IsReadOnly = !this.Entity.IvaAlMargine;
				this.CodIvaAlMargineAcq.IsReadOnly = !this.Entity.IvaAlMargine;
				this.CodIvaAlMargineVen.IsReadOnly = !this.Entity.IvaAlMargine;
			}
		}
        
		/// <summary>
		/// The four navigation actions all key on the article code, so they are refused while the
		/// entity is in Added state. Every other action, and these four in any other state, return
		/// the base class answer.
		/// </summary>
		protected override bool OnAllowAction(string action)
		{
			bool result = base.OnAllowAction(action);
			if (action == "ProdottiClienti" || action == "ProdottiFornitori" || action == "Cruscotto" || action == "ArticoloListini")
			{
				if (this.Entity.EntityState == CardEntityState.Added)
				{
					return false;
				}
				return result;
			}
			return result;
		}
        
		/// <summary>
		/// Dispatches on the changed property name through nested checks. Each handled name reaches
		/// exactly one branch, and a null name or any name not listed does nothing.
		/// </summary>
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			string property;
			if ((property = e.Property) != null)
			{
				if (!(property == "EsplodiNoteInAutomatico"))
				{
					if (!(property == "CentroCostoAcquisti"))
					{
						if (!(property == "CentroCostoVendite"))
						{
							if (!(property == "UnitaMisuraBase"))
							{
								if (!(property == "TipoServizioPrepagato"))
								{
									if (!(property == "ServizioDetratto"))
									{
										if (!(property == "CodDivisa"))
										{
											if (property == "IvaAlMargine")
											{
												this.OnDataChanged_IvaAlMargine();
											}
										}
										else
										{
											// Changing the currency always clears the deducted
											// service, since that service's lookup is filtered by
											// currency.
											this.Entity.ServizioDetratto = string.Empty;
										}
									}
									else if (!string.IsNullOrWhiteSpace(this.Entity.ServizioDetratto))
									{
										// Picking a deducted service copies that service's
										// currency onto the card. Clearing the service clears the
										// currency too.
										ProdottiServizi prodottiServizi = AlbeTorCommon.GetProdottiServizi((EstroAF.Factories.EDIAbstractFactoryBase)this.mServerCommand.AlbeTor, this.Entity.ServizioDetratto);
										this.Entity.CodDivisa = prodottiServizi.CodDivisa;
									}
									else
									{
										this.Entity.CodDivisa = string.Empty;
									}
								}
								else
								{
									// Switching the prepaid type resets fields to match the new
									// type. RinnovoAutomatico clears currency, deducted service
									// and prepaid account. Detratto and Prepagato both empty the
									// linked-services rows, and Prepagato also clears the deducted
									// service. Any other value changes nothing.
									TipoServizioPrepagato tipoServizioPrepagato = this.Entity.TipoServizioPrepagato;
									if (tipoServizioPrepagato != TipoServizioPrepagato.RinnovoAutomatico)
									{
										if (tipoServizioPrepagato != TipoServizioPrepagato.Detratto)
										{
											if (tipoServizioPrepagato == TipoServizioPrepagato.Prepagato)
											{
												this.LegamiServizi.IsReadOnly = true;
												this.CodDivisa.IsReadOnly = false;
												this.CodContoPrepagati.IsReadOnly = true;
												this.ServizioDetratto.IsReadOnly = true;
												this.Entity.ServizioDetratto = string.Empty;
												this.Entity.RigheLegamiServizi.Clear();
											}
										}
										else
										{
											this.LegamiServizi.IsReadOnly = true;
											this.CodDivisa.IsReadOnly = false;
											this.CodContoPrepagati.IsReadOnly = false;
											this.ServizioDetratto.IsReadOnly = false;
											this.Entity.RigheLegamiServizi.Clear();
										}
									}
									else
									{
										this.LegamiServizi.IsReadOnly = false;
										this.CodDivisa.IsReadOnly = true;
										this.CodContoPrepagati.IsReadOnly = true;
										this.ServizioDetratto.IsReadOnly = true;
										this.Entity.CodDivisa = string.Empty;
										this.Entity.ServizioDetratto = string.Empty;
										this.Entity.CodContoPrepagati = string.Empty;
									}
								}
							}
							else
							{
								// A new base unit fills the sales and purchase units only when
								// they are blank, so units already chosen are kept. It is then
								// copied onto every conversion row, because the example and the
								// factor are read against it.
								if (string.IsNullOrWhiteSpace(this.Entity.UnitaMisuraVendite))
								{
									this.Entity.UnitaMisuraVendite = this.Entity.UnitaMisuraBase;
								}
								if (string.IsNullOrWhiteSpace(this.Entity.UnitaMisuraAcquisti))
								{
									this.Entity.UnitaMisuraAcquisti = this.Entity.UnitaMisuraBase;
								}
								foreach (RigaUnitaMisura rigaUnitaMisura in this.Entity.RigheUnitaMisura)
								{
									rigaUnitaMisura.UnitaMisuraBase = this.Entity.UnitaMisuraBase;
								}
							}
						}
						else
						{
							this.OnDataChanged_CentroDiCostoVendite();
						}
					}
					else
					{
						this.OnDataChanged_CentroDiCosto();
					}
				}
				else
				{
					this.CheckEsplodiNoteInAutomatico();
				}
			}
		}
        
		/// <summary>
		/// Handles edits inside the card's grids, identified by the DataSlave name. Any other grid
		/// name is ignored.
		/// </summary>
		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			string dataSlave = e.DataSlave;
			if (dataSlave == "RigheLingue")
			{
				if (e.Property == "Lingua")
				{
					RigaLingueProdotto rigaLingueProdotto = e.CurrentItem as RigaLingueProdotto;
					if (string.IsNullOrWhiteSpace(rigaLingueProdotto.Lingua))
					{
						rigaLingueProdotto.DescrizioneCodLingua = string.Empty;
					}
					else
					{
						// The language description is taken from the last browser result of the
						// language column, so it reflects the most recent lookup made on that
						// column.
						rigaLingueProdotto.DescrizioneCodLingua = this.DescrizioniLingua_Lingua.LastBrowserResult.Description;
					}
				}
			}
			else if (dataSlave == "RigheUnitaMisura")
			{
				RigaUnitaMisura rigaUnitaMisura = e.CurrentItem as RigaUnitaMisura;
				// Blank values get defaults on any edit except to that same column: the base unit
				// is inherited from the card, and zero quantities become one. So a quantity the
				// user has just set to zero stays zero until a later edit of another column.
				if (e.Property != "UnitaMisuraBase" && string.IsNullOrWhiteSpace(rigaUnitaMisura.UnitaMisuraBase))
				{
					rigaUnitaMisura.UnitaMisuraBase = this.Entity.UnitaMisuraBase;
				}
				if (e.Property != "QuantitaUnitaMisuraBase" && rigaUnitaMisura.QuantitaUnitaMisuraBase == decimal.Zero)
				{
					rigaUnitaMisura.QuantitaUnitaMisuraBase = decimal.One;
				}
				if (e.Property != "QuantitaUnitaMisuraSecondaria" && rigaUnitaMisura.QuantitaUnitaMisuraSecondaria == decimal.Zero)
				{
					rigaUnitaMisura.QuantitaUnitaMisuraSecondaria = decimal.One;
				}
				// The factor is base quantity over secondary quantity. For example, 12 base per 1
				// secondary gives 12, and 1 base per 4 secondary gives 0.25. A secondary quantity
				// of zero or less sets the factor to 1, which avoids dividing by zero.
				if (e.Property == "QuantitaUnitaMisuraBase" || e.Property == "QuantitaUnitaMisuraSecondaria" || e.Property == "UnitaMisuraSecondaria")
				{
					if (rigaUnitaMisura.QuantitaUnitaMisuraSecondaria > decimal.Zero)
					{
						rigaUnitaMisura.FattoreConversione = rigaUnitaMisura.QuantitaUnitaMisuraBase / rigaUnitaMisura.QuantitaUnitaMisuraSecondaria;
					}
					else
					{
						rigaUnitaMisura.FattoreConversione = decimal.One;
					}
				}
				// The example is refreshed after every row edit, including edits that do not
				// change the factor.
				this.VisualizzaEsempioConversioneUnita(rigaUnitaMisura);
			}
			else if (dataSlave == "RigheLegamiServizi")
			{
				if (e.Property == "ServizioPrepagato")
				{
					// A linked service's description and currency are read from the server for the
					// chosen code. Clearing the code empties both.
					RigaLegamiServizi rigaLegamiServizi = e.CurrentItem as RigaLegamiServizi;
					if (string.IsNullOrWhiteSpace(rigaLegamiServizi.ServizioPrepagato))
					{
						rigaLegamiServizi.Descrizione = string.Empty;
						rigaLegamiServizi.CodDivisa = string.Empty;
					}
					else
					{
						ProdottiServizi prodottiServizi = AlbeTorCommon.GetProdottiServizi((EstroAF.Factories.EDIAbstractFactoryBase)this.mServerCommand.AlbeTor, rigaLegamiServizi.ServizioPrepagato);
						rigaLegamiServizi.Descrizione = prodottiServizi.Descrizione;
						rigaLegamiServizi.CodDivisa = prodottiServizi.CodDivisa;
					}
				}
			}
		}
        
		private void RigheUnitaMisura_CurrentPositionChanged(CurrentPositionArg arg)
		{
			RigaUnitaMisura current = (RigaUnitaMisura)arg.CurrentItem;
			this.VisualizzaEsempioConversioneUnita(current);
		}
        
		/// <summary>
		/// Description and currency on linked-services rows are filled from the chosen service, so
		/// direct edits to them are cancelled with a message.
		/// </summary>
		private void LegamiServizi_BeforeDataEdit(BeforeDataEditArg args)
		{
			RigaLegamiServizi rigaLegamiServizi = args.CurrentItem as RigaLegamiServizi;
			if (args.Property == "Descrizione" || args.Property == "CodDivisa")
			{
				args.CancelMessage = new TextItem("Campo non editabile ", -1);
			}
		}
        
		/// <summary>
		/// The base action runs first. The article-specific actions are then routed: clients and
		/// suppliers share one method chosen by a flag, and unknown actions return with no effect.
		/// </summary>
		protected override void OnAction(string action)
		{
			base.OnAction(action);
			if (action != null)
			{
				if (!(action == "ProdottiClienti"))
				{
					if (!(action == "ProdottiFornitori"))
					{
						if (action == "CMDescrizioneLingua")
						{
							this.DescrizioneLingua();
							return;
						}
						if (!(action == "ArticoloListini"))
						{
							return;
						}
						this.ApriProdottiListini();
					}
					else
					{
						this.ApriProdottiClientiFornitori(false);
					}
				}
				else
				{
					this.ApriProdottiClientiFornitori(true);
				}
			}
		}
        
		/// <summary>
		/// The question about duplicating price lists comes only after a Duplicate and only when
		/// the product has price lists, because the condition short-circuits. On Yes, the entity is
		/// flagged and records the current article code in ProdottoDuplicato.
		/// </summary>
		protected override void OnAfterAction(string action)
		{
			base.OnAfterAction(action);
			if (action == "Duplicate" && this.Entity.ListiniPresenti && base.ClientCommand.ShowUserMessage(new TextItem("Vuoi duplicare anche i listini?", -1), UserMessageButton.YesNo) == UserMessageResult.Yes)
			{
				this.Entity.DuplicaListini = true;
				this.Entity.ProdottoDuplicato = this.Entity.Articolo;
			}
		}
        
		/// <summary>
		/// Enabling margin VAT opens the expense flag and both margin VAT codes. Disabling it locks
		/// them and clears both codes, but leaves Spesa at its current value.
		/// </summary>
		private void OnDataChanged_IvaAlMargine()
		{
			if (this.Entity.IvaAlMargine)
			{
				this.Spesa.IsReadOnly = false;
				this.CodIvaAlMargineAcq.IsReadOnly = false;
				this.CodIvaAlMargineVen.IsReadOnly = false;
				return;
			}
			this.Spesa.IsReadOnly = true;
			this.CodIvaAlMargineAcq.IsReadOnly = true;
			this.CodIvaAlMargineVen.IsReadOnly = true;
			this.Entity.CodIvaAlMargineAcq = string.Empty;
			this.Entity.CodIvaAlMargineVen = string.Empty;
		}
        
		/// <summary>
		/// Each change of the purchase cost centre replaces the sub-centre: with the centre's
		/// default sub-centre if it has one, otherwise with empty. A blank centre also empties it
		/// and locks the field.
		/// </summary>
		private void OnDataChanged_CentroDiCosto()
		{
			this.CodSottoCDCAcq.IsReadOnly = string.IsNullOrWhiteSpace(this.Entity.CentroCostoAcquisti);
			if (!string.IsNullOrWhiteSpace(this.Entity.CentroCostoAcquisti))
			{
				CentroDiCosto centroDiCosto = AlbeTorAnalitica.GetCentroDiCosto((EstroAF.Factories.EDIAbstractFactoryBase)this.mServerCommand.AlbeTor, this.Entity.CentroCostoAcquisti);
				if (!string.IsNullOrWhiteSpace(centroDiCosto.SottoCentroDefault))
				{
					this.Entity.SottocentroCostoAcquisti = centroDiCosto.SottoCentroDefault;
					return;
				}
				this.Entity.SottocentroCostoAcquisti = string.Empty;
				return;
			}
			else
			{
				this.Entity.SottocentroCostoAcquisti = string.Empty;
			}
		}
        
		/// <summary>
		/// Sales mirror of OnDataChanged_CentroDiCosto, working on CentroCostoVendite and
		/// SottocentroCostoVendite.
		/// </summary>
		private void OnDataChanged_CentroDiCostoVendite()
		{
			this.CodSottoCDCVen.IsReadOnly = string.IsNullOrWhiteSpace(this.Entity.CentroCostoVendite);
			if (!string.IsNullOrWhiteSpace(this.Entity.CentroCostoVendite))
			{
				CentroDiCosto centroDiCosto = AlbeTorAnalitica.GetCentroDiCosto((EstroAF.Factories.EDIAbstractFactoryBase)this.mServerCommand.AlbeTor, this.Entity.CentroCostoVendite);
				if (!string.IsNullOrWhiteSpace(centroDiCosto.SottoCentroDefault))
				{
					this.Entity.SottocentroCostoVendite = centroDiCosto.SottoCentroDefault;
					return;
				}
				this.Entity.SottocentroCostoVendite = string.Empty;
				return;
			}
			else
			{
				this.Entity.SottocentroCostoVendite = string.Empty;
			}
		}
        
		/// <summary>
		/// Edits the extended description of the language row selected in the grid through a modal.
		/// The modal gets a copy of the current text and a flag that is true when the card entity
		/// is in None state. A null result leaves the row unchanged.
		/// </summary>
		private void DescrizioneLingua()
		{
			RigaLingueProdotto rigaLingueProdotto = this.DescrizioniLingua.CurrentItem as RigaLingueProdotto;
			DescrizioneLinguaEntity entity = this.mServerCommand.GetEntity<DescrizioneLinguaEntity>("DescrizioneLingua");
			entity.DescrizioneEstesa = rigaLingueProdotto.DescrizioneEstesa;
			DescrizioneLinguaEntity descrizioneLinguaEntity = base.ClientCommand.ShowModal<DescrizioneLinguaEntity>("DescrizioneLingua", entity, this.Entity.EntityState == CardEntityState.None, null, false);
			if (descrizioneLinguaEntity != null)
			{
				rigaLingueProdotto.DescrizioneEstesa = descrizioneLinguaEntity.DescrizioneEstesa;
			}
		}
        
		/// <summary>
		/// Sales and purchase discount fields are enabled separately, each from its own configured
		/// count.
		/// </summary>
		protected void AbilitaSconti()
		{
			this.AbilitaScontiVendite();
			this.AbilitaScontiAcquisti();
		}
        
		/// <summary>
		/// A count N from 1 to 4 makes the first N discount fields editable and locks the rest. For
		/// example, 2 opens PercSconto1 and PercSconto2. Any other count, such as 0 or 5, leaves
		/// all four flags as they were.
		/// </summary>
		protected void AbilitaScontiVendite()
		{
			switch (this.Entity.NumeroScontiVendite)
			{
			case 1:
				this.PercSconto1.IsReadOnly = false;
				this.PercSconto2.IsReadOnly = true;
				this.PercSconto3.IsReadOnly = true;
				this.PercSconto4.IsReadOnly = true;
				return;
			case 2:
				this.PercSconto1.IsReadOnly = false;
				this.PercSconto2.IsReadOnly = false;
				this.PercSconto3.IsReadOnly = true;
				this.PercSconto4.IsReadOnly = true;
				return;
			case 3:
				this.PercSconto1.IsReadOnly = false;
				this.PercSconto2.IsReadOnly = false;
				this.PercSconto3.IsReadOnly = false;
				this.PercSconto4.IsReadOnly = true;
				return;
			case 4:
				this.PercSconto1.IsReadOnly = false;
				this.PercSconto2.IsReadOnly = false;
				this.PercSconto3.IsReadOnly = false;
				this.PercSconto4.IsReadOnly = false;
				return;
			default:
				return;
			}
		}
        
		/// <summary>
		/// Same rule as the sales version, applied to the four purchase discount fields.
		/// </summary>
		protected void AbilitaScontiAcquisti()
		{
			switch (this.Entity.NumeroScontiAcquisti)
			{
			case 1:
				this.PercSconto1Acq.IsReadOnly = false;
				this.PercSconto2Acq.IsReadOnly = true;
				this.PercSconto3Acq.IsReadOnly = true;
				this.PercSconto4Acq.IsReadOnly = true;
				return;
			case 2:
				this.PercSconto1Acq.IsReadOnly = false;
				this.PercSconto2Acq.IsReadOnly = false;
				this.PercSconto3Acq.IsReadOnly = true;
				this.PercSconto4Acq.IsReadOnly = true;
				return;
			case 3:
				this.PercSconto1Acq.IsReadOnly = false;
				this.PercSconto2Acq.IsReadOnly = false;
				this.PercSconto3Acq.IsReadOnly = false;
				this.PercSconto4Acq.IsReadOnly = true;
				return;
			case 4:
				this.PercSconto1Acq.IsReadOnly = false;
				this.PercSconto2Acq.IsReadOnly = false;
				this.PercSconto3Acq.IsReadOnly = false;
				this.PercSconto4Acq.IsReadOnly = false;
				return;
			default:
				return;
			}
		}
        
        
		/// <summary>
		/// Locks the no-print flag unless notes are exploded automatically. Any change to the
		/// explode setting, in either direction, also resets the flag to false.
		/// </summary>
		private void CheckEsplodiNoteInAutomatico()
		{
			this.NonStampareNoteEsplose.IsReadOnly = !this.Entity.EsplodiNoteInAutomatico;
			if (this.Entity.NonStampareNoteEsplose)
			{
				this.Entity.NonStampareNoteEsplose = false;
			}
		}
        
		/// <summary>
		/// Every discount, scrap and waste percentage is limited to the range 0 to 100.
		/// </summary>
		private void ImpostaLimitiPercentuali()
		{
			this.PercSconto1.MinValue = decimal.Zero;
			this.PercSconto1.MaxValue = 100m;
			this.PercSconto2.MinValue = decimal.Zero;
			this.PercSconto2.MaxValue = 100m;
			this.PercSconto3.MinValue = decimal.Zero;
			this.PercSconto3.MaxValue = 100m;
			this.PercSconto4.MinValue = decimal.Zero;
			this.PercSconto4.MaxValue = 100m;
			this.PercSconto1Acq.MinValue = decimal.Zero;
			this.PercSconto1Acq.MaxValue = 100m;
			this.PercSconto2Acq.MinValue = decimal.Zero;
			this.PercSconto2Acq.MaxValue = 100m;
			this.PercSconto3Acq.MinValue = decimal.Zero;
			this.PercSconto3Acq.MaxValue = 100m;
			this.PercSconto4Acq.MinValue = decimal.Zero;
			this.PercSconto4Acq.MaxValue = 100m;
			this.PercScarto.MinValue = decimal.Zero;
			this.PercScarto.MaxValue = 100m;
			this.PercSfrido.MinValue = decimal.Zero;
			this.PercSfrido.MaxValue = 100m;
		}
        
		/// <summary>
		/// Builds the text "{0} {1} = {2} {3}" from the row's two quantities, formatted with the
		/// user's unit-quantity format. For example, quantities 12 and 1 read as "12 &lt;base
		/// unit&gt; = 1 &lt;secondary unit&gt;". The base unit comes from the card, not from the
		/// row.
		/// </summary>
		private void VisualizzaEsempioConversioneUnita(RigaUnitaMisura riga)
		{
			FormatInfo formatInfo = CurrentUserContext.QuantitaUnitaMisura(UserContext.Current);
			string quantitaBase = TypeExtensions.ToString(riga.QuantitaUnitaMisuraBase, formatInfo);
			string quantitaSecondaria = TypeExtensions.ToString(riga.QuantitaUnitaMisuraSecondaria, formatInfo);
			string unitaMisuraBase = this.Entity.UnitaMisuraBase;
			string unitaMisuraSecondaria = riga.UnitaMisuraSecondaria;
			TextItem esempioConversione = new TextItem("{0} {1} = {2} {3}", -1, new string[]
			{
				quantitaBase,
				unitaMisuraBase,
				quantitaSecondaria,
				unitaMisuraSecondaria
			});
			this.Entity.EsempioConversione = esempioConversione;
		}
        
		/// <summary>
		/// Rebuilds the unbound quantity pair of each row from its stored factor, but only when
		/// both quantities are zero. A factor of 12 gives 12 base to 1 secondary. A factor of 0.25
		/// gives 1 base to 4 secondary. A factor of zero or less gives 1 to 1. Every row then gets
		/// the card's base unit.
		/// </summary>
		private void LeggiColonneUnbound()
		{
			foreach (RigaUnitaMisura rigaUnitaMisura in this.Entity.RigheUnitaMisura)
			{
				if (rigaUnitaMisura.QuantitaUnitaMisuraBase == decimal.Zero && rigaUnitaMisura.QuantitaUnitaMisuraSecondaria == decimal.Zero)
				{
					if (rigaUnitaMisura.FattoreConversione >= decimal.One)
					{
						rigaUnitaMisura.QuantitaUnitaMisuraBase = rigaUnitaMisura.FattoreConversione;
						rigaUnitaMisura.QuantitaUnitaMisuraSecondaria = decimal.One;
					}
					else
					{
						rigaUnitaMisura.QuantitaUnitaMisuraBase = decimal.One;
						if (rigaUnitaMisura.FattoreConversione > decimal.Zero)
						{
							rigaUnitaMisura.QuantitaUnitaMisuraSecondaria = decimal.One / rigaUnitaMisura.FattoreConversione;
						}
						else
						{
							rigaUnitaMisura.QuantitaUnitaMisuraSecondaria = decimal.One;
						}
					}
				}
				rigaUnitaMisura.UnitaMisuraBase = this.Entity.UnitaMisuraBase;
			}
		}
        
		/// <summary>
		/// The flag picks which related card opens; both are opened for the current article code.
		/// </summary>
		private void ApriProdottiClientiFornitori(bool clienti)
		{
			if (clienti)
			{
				base.ClientCommand.ShowActiveCard("ProdottiClienti", this.Entity.Articolo);
				return;
			}
			base.ClientCommand.ShowActiveCard("ProdottiFornitori", this.Entity.Articolo);
		}
        
		/// <summary>
		/// Virtual, so a derived manager can open the price lists in another way.
		/// </summary>
		protected virtual void ApriProdottiListini()
		{
			base.ClientCommand.ShowActiveCard("ArticoloListini", this.Entity.Articolo);
		}
	}
}
