/*
 * Drives a dialog that edits many document rows at once. The caller passes the rows through
 * ClientParam. OnDataLoaded then sets the lookup views, masks and browser filters for the header
 * fields and the grid columns, and decides which discount, commessa and cost-centre fields are
 * editable or visible from flags on the entity. OnDataChanged reacts afterwards to the "azzera"
 * flags and to commessa or centro changes, reading defaults through the command created in OnInit.
 * The browser filter callbacks build DataParameter lists, sometimes combined through a
 * ForceWherePattern that refers to parameters by their first name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Analitica;
using Pellarex.Common;

namespace Pellarex.Operativi
{
  /// <summary>
  /// UI manager bound to a ModificaMassivaRigheDocumentoEntity. Its descriptors are configured only
  /// in OnDataLoaded, so each one must be set up before the filters or visibility helpers that use
  /// it run.
  /// </summary>
  public class ModificaMassivaRigheDocumentoManager : UIManagerBase
  {
    #region DataProperties

    /// <summary>
    /// Header fields. They hold the values applied to the rows, and their read-only state is driven
    /// by the entity flags and the "azzera" checkboxes.
    /// </summary>
    public CodeControlDescriptor CodCausale { get; protected set; }
    public CodeControlDescriptor CodDep { get; protected set; }
    public CodeControlDescriptor Iva { get; protected set; }
    public CodeControlDescriptor ContoContabile { get; protected set; }
    public CodeControlDescriptor Sconto1 { get; protected set; }    
    public CodeControlDescriptor Sconto2 { get; protected set; }    
    public CodeControlDescriptor Sconto3 { get; protected set; }    
    public CodeControlDescriptor Sconto4 { get; protected set; }
    public CodeControlDescriptor ScontoAValore { get; protected set; }
    public CodeControlDescriptor AzzeraSconto1 { get; protected set; }
    public CodeControlDescriptor AzzeraSconto2 { get; protected set; }
    public CodeControlDescriptor AzzeraSconto3 { get; protected set; }
    public CodeControlDescriptor AzzeraSconto4 { get; protected set; }
    public CodeControlDescriptor AzzeraScontoAValore { get; protected set; }
    public CodeControlDescriptor Commessa { get; protected set; }
    public CodeControlDescriptor Sottocommessa { get; protected set; }
    public CodeControlDescriptor CentroDiCosto { get; protected set; }
    public CodeControlDescriptor SottocentroDiCosto { get; protected set; }

    #region Righe

    /// <summary>
    /// The grid of rows and its column descriptors. Columns are shown or hidden by name through
    /// RigheDocumento.HiddenColumns.
    /// </summary>
    public GridControlDescriptor RigheDocumento { get; protected set; }
    public GraphicComboControlDescriptor RigheDocumento_TipoRiga { get; protected set; }
    public CodeControlDescriptor RigheDocumento_Articolo { get; protected set; }
    public CodeControlDescriptor RigheDocumento_CausaleMagazzino { get; protected set; }
    public CodeControlDescriptor RigheDocumento_ContoContabile { get; protected set; }
    public CodeControlDescriptor RigheDocumento_Iva { get; protected set; }
    public CodeControlDescriptor RigheDocumento_Commessa { get; protected set; }
    public CodeControlDescriptor RigheDocumento_Sottocommessa { get; protected set; }
    public CodeControlDescriptor RigheDocumento_Cdc { get; protected set; }
    public CodeControlDescriptor RigheDocumento_Sottocentro { get; protected set; }
    public ControlDescriptor ForzaChiusuraManuale { get; protected set; }
    public CodeControlDescriptor CausaleAnalitica { get; protected set; }
    public CodeControlDescriptor ContoAnaliticoCOM { get; protected set; }
    public CodeControlDescriptor ContoAnaliticoCDC { get; protected set; }
    public CodeControlDescriptor RigheDocumento_CausaleAnalitica { get; protected set; }
    public CodeControlDescriptor RigheDocumento_ContoAnaliticoCOM { get; protected set; }
    public CodeControlDescriptor RigheDocumento_ContoAnaliticoCDC { get; protected set; }
    #endregion

    #endregion


    #region Infrastructure
    /// <summary>
    /// Shared with OnDataChanged, which passes its AlbeTor to the AlbeTorAnalitica lookups for
    /// commessa and centro di costo.
    /// </summary>
    protected ModalCommand mServerCommand;    

    #endregion
    /// <summary>
    /// Hides the base Entity with a typed view. The explicit cast throws InvalidCastException if
    /// mEntity holds any other entity type.
    /// </summary>
    public new ModificaMassivaRigheDocumentoEntity Entity
    {
      get { return (ModificaMassivaRigheDocumentoEntity)mEntity; }
    }

    public override void OnInit()
    {      
      // The command is created at init because OnDataChanged uses its AlbeTor to read the
      // commessa and the cost centre. It must exist before any field changes.
      mServerCommand = CreateCommand<ModalCommand>();
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();

      // When ClientParam is set, the rows come from the caller. The 'as' cast yields null if
      // ClientParam is not an ObservableList<RigaDocumentoModifica>, and the grid is then left
      // without rows.
      if (ClientParam != null)
      {
        Entity.RigheDocumento = ClientParam as ObservableList<RigaDocumentoModifica>;
      }

      CodCausale.ViewName = "CausaliMagazzino";      
      CodCausale.BrowserFilter = CodCausale_BrowserFilter;

      CodDep.ViewName = "Depositi";

      // è bloccato il campo causale se non si può variare il tipo di movimento
      CodCausale.IsReadOnly = !Entity.ModificaCausale;
      // The deposit follows the same flag as the causale, so both are locked or unlocked together.
      CodDep.IsReadOnly = !Entity.ModificaCausale;

      // The row set is fixed by the caller: rows can be edited but not added or removed. Moving to
      // another row changes which registry the article column browses.
      RigheDocumento.AllowAddNew = false;
      RigheDocumento.AllowDelete = false;
      RigheDocumento.CurrentPositionChanged = RigheDocumento_CurrentPositionChanged;

      RigheDocumento_Articolo.ViewName = "AnagraficaArticoliServiziLav";
      RigheDocumento_CausaleMagazzino.ViewName = "CausaliMagazzino";

      // In the passive cycle both the header VAT and the row VAT browse only non-deductible rates;
      // every other family browses the full list.
      if(UtilityGestionale.TipoFamiglia(Entity.TipologiaDocumento) == TipoFamigliaDocumento.CicloPassivo)
      {
        RigheDocumento_Iva.ViewName = "AliquoteIvaNonIndetraibili";
        Iva.ViewName = "AliquoteIvaNonIndetraibili";
      }
      else
      {
        RigheDocumento_Iva.ViewName = "AliquoteIva";
        Iva.ViewName = "AliquoteIva";
      }

      Iva.BrowserFilter = Iva_BrowserFilter;

      ContoContabile.ViewName = "PianoDeiContiSoloSottoconti";
      // The account mask comes from the "$MaskConto" formula of the current user context, cast to
      // string.
      ContoContabile.Mask = (string)UserContext.Current.ResolveFormula("$MaskConto");
      ContoContabile.BrowserStart = UIUtility.BrowserStartPDC;
      ContoContabile.BrowserFilter = ContoContabile_BrowserFilter;

      Commessa.ViewName = "Commesse";      
      Commessa.BrowserFilter = Commessa_BrowserFilter;

      Sottocommessa.ViewName = "SottoCommesse";      
      Sottocommessa.BrowserFilter = Sottocommessa_BrowserFilter;

      CentroDiCosto.ViewName = "CentriCosto";
      SottocentroDiCosto.ViewName = "SottoCentriDiCosto";
      CentroDiCosto.BrowserFilter = CentroDiCosto_BrowserFilter;
      SottocentroDiCosto.BrowserFilter = SottocentroDiCosto_BrowserFilter;
      
      // The row-level account column gets no browser filter or mask, unlike the header
      // ContoContabile.
      RigheDocumento_ContoContabile.ViewName = "PianoDeiContiSoloSottoconti";
      RigheDocumento_Commessa.ViewName = "Commesse";      
      RigheDocumento_Commessa.BrowserFilter = RigheDocumento_Commessa_BrowserFilter;

      RigheDocumento_Sottocommessa.ViewName = "SottoCommesse";      
      RigheDocumento_Sottocommessa.BrowserFilter = RigheDocumento_Sottocommessa_BrowserFilter;

      RigheDocumento_Cdc.ViewName = "CentriCosto";      
      RigheDocumento_Cdc.BrowserFilter = RigheDocumento_Cdc_BrowserFilter;

      RigheDocumento_Sottocentro.ViewName = "SottoCentriDiCosto";      
      RigheDocumento_Sottocentro.BrowserFilter = RigheDocumento_Sottocentro_BrowserFilter;

      // The four analytic-account descriptors (header and row, CDC and COM) share the same view,
      // mask, browser start and validity filter.
      ContoAnaliticoCDC.ViewName          = "PianoContiAnaliticoSott";
      ContoAnaliticoCDC.Mask              = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
      ContoAnaliticoCDC.BrowserStart      = UIUtility.BrowserStartPDCA;
      ContoAnaliticoCDC.BrowserFilter     = ContoAnalitico_BrowserFilter;
              
      ContoAnaliticoCOM.ViewName          = "PianoContiAnaliticoSott";
      ContoAnaliticoCOM.Mask              = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
      ContoAnaliticoCOM.BrowserStart      = UIUtility.BrowserStartPDCA;
      ContoAnaliticoCOM.BrowserFilter     = ContoAnalitico_BrowserFilter;

      // Header and row analytic causale share one filter, so both are restricted by the entity's
      // TipoRipartoCausaleAnalitica.
      CausaleAnalitica.ViewName					  = "CausaliAnaMovCommesse";
      CausaleAnalitica.BrowserFilter			= CausaleAnalitica_BrowserFilter;

      RigheDocumento_CausaleAnalitica.ViewName			= "CausaliAnaMovCommesse";
      RigheDocumento_CausaleAnalitica.BrowserFilter = CausaleAnalitica_BrowserFilter;

      RigheDocumento_ContoAnaliticoCDC.ViewName				    = "PianoContiAnaliticoSott";
      RigheDocumento_ContoAnaliticoCDC.Mask			          = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
      RigheDocumento_ContoAnaliticoCDC.BrowserStart				= UIUtility.BrowserStartPDCA;
      RigheDocumento_ContoAnaliticoCDC.BrowserFilter      = ContoAnalitico_BrowserFilter;
     
      RigheDocumento_ContoAnaliticoCOM.ViewName             = "PianoContiAnaliticoSott";
      RigheDocumento_ContoAnaliticoCOM.Mask                 = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
      RigheDocumento_ContoAnaliticoCOM.BrowserStart				  = UIUtility.BrowserStartPDCA;
      RigheDocumento_ContoAnaliticoCOM.BrowserFilter        = ContoAnalitico_BrowserFilter;

      // These run last because they read entity flags and change the descriptors configured above.
      // ImpostaVisibilitaSconti also starts by hiding all four discount columns.
      ImpostaVisibilitaSconti();
      ImpostaAbilitazioneCommessa();
      ImpostaAbilitazioneCentriDiCosto();
      ImpostaVisibilitaColonneCommessa();
      ImpostaVisibilitaColonneCDC();
    }
    
    /// <summary>
    /// Only "Ok" produces a result. "Cancel" and any other action do nothing here.
    /// </summary>
    protected override void OnAction(string action)
    {
      switch (action)
      {
        case "Ok":
          // The entity itself becomes the Result, so the caller reads the edited header values and
          // the row list from the same object.
          Entity.Result = Entity;
          break;
        case "Cancel":
          break;
        default:
          break;
      }
    }
    /// <summary>
    /// Runs after the base handling for every property change and only acts on the "azzera" flags
    /// and on the header commessa and centro.
    /// </summary>
    protected override void OnDataChanged(DataChangedEventArgs e)
    {
      base.OnDataChanged(e);     

      switch (e.Property)
      {
        // Each "azzera" case works the same way. Checking it zeroes the discount and locks the
        // field; unchecking unlocks it but does not restore the previous value. Example: Sconto1 =
        // 10, check AzzeraSconto1 and it becomes 0 and read-only; uncheck it and the field is
        // editable but stays 0.
        case "AzzeraSconto1":
          if (Entity.AzzeraSconto1)
          {
            Sconto1.IsReadOnly = true;
            Entity.Sconto1 = 0;
          }
          else
            Sconto1.IsReadOnly = false;
          break;

          case "AzzeraSconto2":
          if (Entity.AzzeraSconto2)
          {
            Sconto2.IsReadOnly = true;
            Entity.Sconto2 = 0;
          }
          else
            Sconto2.IsReadOnly = false;
          break;

          case "AzzeraSconto3":
          if (Entity.AzzeraSconto3)
          {
            Sconto3.IsReadOnly = true;
            Entity.Sconto3 = 0;
          }
          else
            Sconto3.IsReadOnly = false;
          break;

          case "AzzeraSconto4":
          if (Entity.AzzeraSconto4)
          {
            Sconto4.IsReadOnly = true;
            Entity.Sconto4 = 0;
          }
          else
            Sconto4.IsReadOnly = false;
          break;

          case "AzzeraScontoAValore":
          if (Entity.AzzeraScontoAValore)
          {
            ScontoAValore.IsReadOnly = true;
            Entity.ScontoAValore = 0;
          }
          else
            ScontoAValore.IsReadOnly = false;
          break;

          case "Commessa":
          // The sottocommessa can be edited only while a commessa is set.
          Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);

          // imposta la sottocommessa a default, se definita
          if (!string.IsNullOrWhiteSpace(Entity.Commessa))
          {
            // Looks up the commessa on the server command. If the lookup is not valid, neither
            // branch runs and the current sottocommessa is kept.
            Pellarex.Analitica.Commessa commessa = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, Entity.Commessa);

            if (commessa.IsValid)
            {
              if (!string.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
              {
                // forza la sottocommessa default della commessa selezionata
                Entity.Sottocommessa = commessa.SottoCommessaDefault;
              }
              else
              {
                Entity.Sottocommessa = string.Empty;
              }
            }
          }
          else
          {
            Entity.Sottocommessa = string.Empty;
          }

          break;

          case "CentroDiCosto":
          // Mirrors the commessa case: the sottocentro can be edited only with a centro set, and
          // it takes the centro's default or is cleared.
          SottocentroDiCosto.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CentroDiCosto);

          // imposta il sottocentro a default, se definito
          if (!string.IsNullOrWhiteSpace(Entity.CentroDiCosto))
          {
            // An invalid lookup leaves SottocentroDiCosto unchanged; only a valid centro replaces
            // it with its default or an empty string.
            Pellarex.Analitica.CentroDiCosto cdc = AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, Entity.CentroDiCosto);

            if (cdc.IsValid)
            {
              if (!string.IsNullOrWhiteSpace(cdc.SottoCentroDefault))
              {
                // forza il sottocentro default del centro di costo selezionato
                Entity.SottocentroDiCosto = cdc.SottoCentroDefault;
              }
              else
              {
                Entity.SottocentroDiCosto = string.Empty;
              }
            }
          }
          else
          {
            Entity.SottocentroDiCosto = string.Empty;
          }

          break;
      }      
    }
    #region Virtual

    /// <summary>
    /// Virtual so derived managers can react to the grid's current row. The 'as' cast gives null
    /// when the current item is not a RigaDocumentoModifica, and that selects the generic article
    /// view.
    /// </summary>
    protected virtual void RigheDocumento_CurrentPositionChanged(CurrentPositionArg arg)
    {
      RigaDocumentoModifica riga = arg.CurrentItem as RigaDocumentoModifica;
      ImpostaViewNameProdotto(riga);
    }


    /// <summary>
    /// Chooses the registry the article column browses from the row type. Example: a Servizio row
    /// browses "AnagraficaServizi", Articolo and NotaAccredito rows both browse
    /// "AnagraficaArticoli", and a null row or an unlisted type browses
    /// "AnagraficaArticoliServiziLav".
    /// </summary>
    protected virtual void ImpostaViewNameProdotto(RigaDocumentoModifica riga)
    {
      if (riga == null)
      {
        RigheDocumento_Articolo.ViewName = "AnagraficaArticoliServiziLav";
        return;
      }

      switch (riga.TipoRiga)
      {
        case TipoRigaDocumento.Servizio:
          RigheDocumento_Articolo.ViewName = "AnagraficaServizi";
          break;
        case TipoRigaDocumento.Articolo:
        case TipoRigaDocumento.NotaAccredito:
          RigheDocumento_Articolo.ViewName = "AnagraficaArticoli";
          break;
        case TipoRigaDocumento.Cespite:
          RigheDocumento_Articolo.ViewName = "AnagraficaCespiti";
          break;
        case TipoRigaDocumento.Fase:
          RigheDocumento_Articolo.ViewName = "AnagraficaFasi";
          break;
        default:
          RigheDocumento_Articolo.ViewName = "AnagraficaArticoliServiziLav";
          break;
      }
    }

    /// <summary>
    /// Shows the CentroDiCosto column only when DettagliCdc and GeneraMovimentoCentroDiCosto are
    /// both true, and hides it otherwise. The Contains checks keep HiddenColumns free of duplicate
    /// entries.
    /// </summary>
    protected void ImpostaVisibilitaColonneCDC()
    {
      // imposta la visibilita della colonna CDC
      if (!LicenseHelper.IsEnabled(ModuliGestionali.CentriDiCosto))
        return;

      // Without the CentriDiCosto module the method has already returned above, so the column
      // keeps whatever state it had.
      if (!Entity.DettagliCdc)
      {
        if (!RigheDocumento.HiddenColumns.Contains("CentroDiCosto"))
        {
          RigheDocumento.HiddenColumns.Add("CentroDiCosto");
        }
      }
      else
      {
        if (!Entity.GeneraMovimentoCentroDiCosto)
        {
          if (!RigheDocumento.HiddenColumns.Contains("CentroDiCosto"))
          {
            RigheDocumento.HiddenColumns.Add("CentroDiCosto");
          }
        }
        else
        {
          if (RigheDocumento.HiddenColumns.Contains("CentroDiCosto"))
          {
            RigheDocumento.HiddenColumns.Remove("CentroDiCosto");
          }
        }

      }
    }

    /// <summary>
    /// Shows the Commessa column exactly when GeneraMovimentoCommessa is true. It is gated by the
    /// same CentriDiCosto module check as the CDC column.
    /// </summary>
    protected void ImpostaVisibilitaColonneCommessa()
    {
      // imposta la visibilita della colonna COM
      if (!LicenseHelper.IsEnabled(ModuliGestionali.CentriDiCosto))
        return;

      if (Entity.GeneraMovimentoCommessa)
      {
        if (RigheDocumento.HiddenColumns.Contains("Commessa"))
        {
          RigheDocumento.HiddenColumns.Remove("Commessa");
        }
      }
      else
      {
        if (!RigheDocumento.HiddenColumns.Contains("Commessa"))
        {
          RigheDocumento.HiddenColumns.Add("Commessa");
        }
      }

    }
    #endregion

    /// <summary>
    /// Hides the four row discount columns, then shows the first NumeroSconti of them and locks the
    /// unused header discounts. Example: NumeroSconti = 2 shows Sconto1 and Sconto2, and Sconto3
    /// and Sconto4 plus their azzera flags become read-only. With 0 or 4 no header field is locked,
    /// and ScontoAValore is never affected.
    /// </summary>
    private void ImpostaVisibilitaSconti()
    {
      for (int i = 1; i <= 4; i++)
      {
        RigheDocumento.HiddenColumns.Add("Sconto" + i);
      }

      for (int i = 1; i <= Entity.NumeroSconti; i++)
      {
        RigheDocumento.HiddenColumns.Remove("Sconto" + i);
      }

      if(Entity.NumeroSconti == 1)
      {
        AbilitazioneSconto2(false);
        AbilitazioneSconto3(false);
        AbilitazioneSconto4(false);
      }

      if(Entity.NumeroSconti == 2)
      { 
        AbilitazioneSconto3(false);
        AbilitazioneSconto4(false);
      }

      if (Entity.NumeroSconti == 3)
      {
        AbilitazioneSconto4(false);
      }

    }
    /// <summary>
    /// Locks or unlocks a discount together with its "azzera" flag, so a discount that cannot be
    /// edited cannot be zeroed either.
    /// </summary>
    private void AbilitazioneSconto2(bool abilita)
    {
      Sconto2.IsReadOnly = !abilita;
      AzzeraSconto2.IsReadOnly = !abilita;
    }

    private void AbilitazioneSconto3(bool abilita)
    {
      Sconto3.IsReadOnly = !abilita;
      AzzeraSconto3.IsReadOnly = !abilita;
    }

    private void AbilitazioneSconto4(bool abilita)
    {
      Sconto4.IsReadOnly = !abilita;
      AzzeraSconto4.IsReadOnly = !abilita;
    }
    /// <summary>
    /// Restricts analytic causali to the entity's distribution type. With Nessuno no filter is
    /// added and every causale is listed.
    /// </summary>
    private void FiltraCausalePerTipoRipartizione(BrowserFilterArg arg)
    {
      TipoRipartoAnalitico tipo = Entity.TipoRipartoCausaleAnalitica;

      if (tipo != TipoRipartoAnalitico.Nessuno)
      {
        arg.Filters.Add(new DataParameter("TipoRipartizione", "TipoRipartizione", "ANACausaliMovimenti", DataType.Int, Operator.Equal, Entity.TipoRipartoCausaleAnalitica));
      }
    }
    /// <summary>
    /// Shows commesse of the matching side or of both sides. Costo maps to Costi, and any other
    /// type except Nessuno maps to Ricavi. The pattern is assigned, not appended, so it replaces
    /// any earlier ForceWherePattern on the argument.
    /// </summary>
    private void FiltraCommessaPerTipoRipartizione(BrowserFilterArg arg)
    {
      TipoRipartoAnalitico tipo = Entity.TipoRipartoCausaleAnalitica;

      if (tipo != TipoRipartoAnalitico.Nessuno)
      {
        
        // TipoRipartoCdcCom.Costi = 1,
        // TipoRipartoCdcCom.Ricavi = 2
        var tipoRiparto = tipo == TipoRipartoAnalitico.Costo ? TipoRipartoCdcCom.Costi : TipoRipartoCdcCom.Ricavi;		

        // forza il filtro (TipoCDC==2 OR TipoCDC==0)
        arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";
        // aggiunge il filtro
        arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, tipoRiparto));
        // aggiunge il filtro di default
        arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
      }
    }
    /// <summary>
    /// Same logic as the commessa filter, but applied to the ANACentriCosto table; shared by the
    /// header and row centro filters.
    /// </summary>
    private void FiltraCdcPerTipoRipartizione(BrowserFilterArg arg)
    {
      TipoRipartoAnalitico tipo = Entity.TipoRipartoCausaleAnalitica;

      if (tipo != TipoRipartoAnalitico.Nessuno)
      {
				// TipoRipartoCdcCom.Costi = 1,
				// TipoRipartoCdcCom.Ricavi = 2
				var tipoRiparto = tipo == TipoRipartoAnalitico.Costo ? TipoRipartoCdcCom.Costi : TipoRipartoCdcCom.Ricavi;

				// forza il filtro (TipoCDC==2 OR TipoCDC==0)
				arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";
        // aggiunge il filtro
				arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, tipoRiparto));
				// aggiunge il filtro di default
				arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
      }
    }
    private void ImpostaAbilitazioneCentriDiCosto()
    {
      // Read-only unless both GeneraMovimentoCentroDiCosto and DettagliCdc are true. Example:
      // generating with DettagliCdc false still locks the field, because the second operand is
      // true.
      ContoAnaliticoCDC.IsReadOnly = !Entity.GeneraMovimentoCentroDiCosto ||
                                    (Entity.GeneraMovimentoCentroDiCosto && Entity.DettagliCdc == false);

      CentroDiCosto.IsReadOnly = !Entity.GeneraMovimentoCentroDiCosto ||
                                    (Entity.GeneraMovimentoCentroDiCosto && Entity.DettagliCdc == false);

      // Depends on the state just computed for CentroDiCosto, so it must come after that line.
      SottocentroDiCosto.IsReadOnly = CentroDiCosto.IsReadOnly || string.IsNullOrWhiteSpace(Entity.CentroDiCosto);
    }

    private void ImpostaAbilitazioneCommessa()
    {
      // Commessa and its analytic account are editable only when commessa movements are generated.
      // The sottocommessa follows only whether a commessa is set.
      ContoAnaliticoCOM.IsReadOnly = !Entity.GeneraMovimentoCommessa;

      Commessa.IsReadOnly = !Entity.GeneraMovimentoCommessa;

      Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);

    }

    #region Browser Filter

    /// <summary>
    /// Used by all four analytic-account descriptors. When validity dates are managed, it lists
    /// accounts with no end date or an end date on or after the application date of the current
    /// user context, not the document's registration date.
    /// </summary>
    private void ContoAnalitico_BrowserFilter(BrowserFilterArg arg)
    {
      if (Entity.AbilitaGestioneDateValidita)
      {
        // forza il filtra sulla FineValidita
        arg.Filters.ForceWherePattern = "(DataFineValidita OR DataFineValiditaNulla)";

        // aggiunge i filtri per visualizzare sia che siano impostati a null la FinValidita che la maggiore della data di registrazione
        arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
        arg.Filters.Add(new DataParameter("DataFineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
      }
    }

    private void RigheDocumento_Cdc_BrowserFilter(BrowserFilterArg arg)
    {
      FiltraCdcPerTipoRipartizione(arg);
    }

    private void RigheDocumento_Commessa_BrowserFilter(BrowserFilterArg arg)
    {
      FiltraCommessaPerTipoRipartizione(arg);
    }

    /// <summary>
    /// Narrows the row sottocentro list to the current grid row's centro through
    /// ANAMatriceCentriCosto. With an empty centro, all sottocentri are listed.
    /// </summary>
    private void RigheDocumento_Sottocentro_BrowserFilter(BrowserFilterArg arg)
    {
      RigaDocumentoOperativo riga = RigheDocumento.CurrentItem as RigaDocumentoOperativo;

      if (!string.IsNullOrWhiteSpace(riga.CentroDiCosto))
      {
        arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, riga.CentroDiCosto));
      }
    }
    /// <summary>
    /// Same as the row sottocentro filter, but for sottocommesse of the current row's commessa
    /// through ANAMatriceCommesse.
    /// </summary>
    private void RigheDocumento_Sottocommessa_BrowserFilter(BrowserFilterArg arg)
    {
      RigaDocumentoOperativo riga = RigheDocumento.CurrentItem as RigaDocumentoOperativo;

      if (!string.IsNullOrWhiteSpace(riga.Commessa))
      {
        arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, riga.Commessa));
      }
    }

    /// <summary>
    /// Virtual so derived managers can change how analytic causali are restricted; by default it
    /// uses the distribution-type filter.
    /// </summary>
    protected virtual void CausaleAnalitica_BrowserFilter(BrowserFilterArg arg)
    {
      FiltraCausalePerTipoRipartizione(arg);
    }

    protected virtual void CentroDiCosto_BrowserFilter(BrowserFilterArg arg)
    {
      FiltraCdcPerTipoRipartizione(arg);
    }

    /// <summary>
    /// Header counterpart of the row sottocentro filter, keyed on the entity's CentroDiCosto
    /// instead of the grid row.
    /// </summary>
    private void SottocentroDiCosto_BrowserFilter(BrowserFilterArg arg)
    {
      if (!string.IsNullOrWhiteSpace(Entity.CentroDiCosto))
      {
        arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, Entity.CentroDiCosto));
      }
    }
    private void Commessa_BrowserFilter(BrowserFilterArg arg)
    {
      FiltraCommessaPerTipoRipartizione(arg);
    }
    private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
    {
      if (!string.IsNullOrWhiteSpace(Entity.Commessa))
      {
        arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
      }
    }
    /// <summary>
    /// Always restricts the list to accounts whose TipoCliFor is Nessuno. With validity dates, the
    /// pattern adds an OR on end dates. Example: starting from an empty pattern it becomes
    /// "TipoCliFor AND (FineValiditaData OR FineValiditaNulla) "; an existing pattern gets "AND
    /// TipoCliFor ..." appended instead.
    /// </summary>
    protected virtual void ContoContabile_BrowserFilter(BrowserFilterArg arg)
    {
      arg.Filters.Add(new DataParameter("TipoCliFor", "TipoCliFor", null, DataType.Int, Operator.Equal, TipoControparte.Nessuno));

      if (Entity.AbilitaGestioneDateValidita)
      {
        if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
        {
          arg.Filters.ForceWherePattern += "AND TipoCliFor " +
          "AND (FineValiditaData OR FineValiditaNulla) ";
        }
        else
        {
          arg.Filters.ForceWherePattern += "TipoCliFor " +
          "AND (FineValiditaData OR FineValiditaNulla) ";
        }

        // The end-date bound is the document registration date, so accounts closed before that
        // date are excluded.
        arg.Filters.Add(new DataParameter("FineValiditaData",
                                            "FineValidita",
                                            "STDPianoDeiConti",
                                            DataType.Date,
                                            Operator.GreatEqual,
                                            Entity.DataRegistrazione));

        arg.Filters.Add(new DataParameter("FineValiditaNulla",
                                            "FineValidita",
                                            "STDPianoDeiConti",
                                            DataType.Date,
                                            Operator.Equal,
                                            null));
      }

    }

    /// <summary>
    /// Lists VAT rates still valid at the registration date or with no end date. The pattern is
    /// assigned, replacing any previous one.
    /// </summary>
    protected virtual void Iva_BrowserFilter(BrowserFilterArg arg)
    {
      if (Entity.AbilitaGestioneDateValidita)
      {
        // forza il filtra sulla FineValidita
        arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";

        arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDIva", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
        arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDIva", DataType.Date, Operator.Equal, null));
      }
    }

    /// <summary>
    /// Narrows movement causali by document type. Initial situations and supplier remainders add
    /// filters with the active family, while loading and unloading add filters with the passive
    /// family. Inventory adds FlagQtaDisponibile and TipoControparte set to Nessuno.
    /// </summary>
    protected virtual void CodCausale_BrowserFilter(BrowserFilterArg arg)
    {
      if (Entity.TipologiaDocumento == TipologiaDocumento.SituazioneInizialeDepositi ||
          Entity.TipologiaDocumento == TipologiaDocumento.RimanenzaInizialeFornitore)
      {
        arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, Entity.TipologiaControparte));
        arg.Filters.Add(new DataParameter("IncrementaBollettario", "IncDDT", null, DataType.Int, Operator.Equal, TipoFamigliaDocumento.CicloAttivo));
      }
      else if (Entity.TipologiaDocumento == TipologiaDocumento.ScaricoMagazzino ||
                Entity.TipologiaDocumento == TipologiaDocumento.CaricoMagazzino)
      {
        arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, Entity.TipologiaControparte));
        arg.Filters.Add(new DataParameter("IncrementaBollettario", "IncDDT", null, DataType.Int, Operator.Equal, TipoFamigliaDocumento.CicloPassivo));
      }
      else if (Entity.TipologiaDocumento == TipologiaDocumento.InventarioDiMagazzino)
      {
        arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Segno.Nessuno));
        arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, TipoControparte.Nessuno));
      }

      // These run for every document type after the branch above. They add the entity's
      // counterparty type and the family derived from TipologiaDocumento on the IncDDT column.
      arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, Entity.TipologiaControparte));
      arg.Filters.Add(new DataParameter("IncrementaBollettario", "IncDDT", null, DataType.Int, Operator.Equal, UtilityGestionale.TipoFamiglia(Entity.TipologiaDocumento)));

      // non visualizzare i movimenti a valore
      arg.Filters.Add(new DataParameter("MovimentoAValore", "MovimentoAValore", null, DataType.Boolean, Operator.Equal, false));
    }
      
    #endregion
  }
}
