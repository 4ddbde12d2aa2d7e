/*
 * Drives the editing screen for an allocation card whose grid rows carry one amount per month and
 * a yearly total. OnInit creates the server command and sets up the lookup fields: view names,
 * masks, browser filters, hidden combo values and the grid's edit check. Later handlers use that
 * command, so OnInit must run before them. Field changes drive the rest: the registry type picks
 * the lookup view, the account decides which analytic fields are editable, and the allocation type
 * resets and redistributes the months. Within a row, editing a month recomputes the yearly total,
 * while editing the total resets and redistributes the months.
 */
using System;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
  public class GestioneStanziamentoManager : UIManagerBase
  {
    /// <summary>
    /// Created in OnInit and used later by GetPianoDeiConti, GetValuta and GetNumerazioneDocumento.
    /// </summary>
    CardCommand mServerCommand;

    public CodeControlDescriptor ContoContabile { get; protected set; }
    public ComboControlDescriptor TipoAnagrafica { get; protected set; }
    public CodeControlDescriptor IdAnagrafica { get; protected set; }
    public CodeControlDescriptor CentroDiCosto { get; protected set; }
    public CodeControlDescriptor SottocentroDiCosto { get; protected set; }
    public CodeControlDescriptor ContoAnalitico { get; protected set; }
    public ControlDescriptor Mese { get; protected set; }
    public CodeControlDescriptor CodClasse { get; protected set; }
    public ControlDescriptor NumeroDocumento { get; protected set; }
    public GridControlDescriptor RigheStanziamento { get; protected set; }

    public GestioneStanziamentoManager()
    {
    }

    /// <summary>
    /// Hides the base Entity with a typed view; it is null when mEntity holds another type.
    /// </summary>
    new public GestioneStanziamentoEntity Entity
    {
      get { return mEntity as GestioneStanziamentoEntity; }
    }

    public override void OnInit()
    {
      base.OnInit();

      // The descriptor properties are never assigned in this class, so they must already be set
      // when the lines below dereference them.
      mServerCommand = CreateCommand<CardCommand>();

      ContoContabile.Mask = CurrentUserContext.MaskConto(UserContext.Current);
      ContoContabile.BrowserStart = UIUtility.BrowserStartPDC;
      ContoContabile.BrowserFilter = ContoContabile_BrowserFilter;
      ContoContabile.ViewName = "PianoDeiContiSoloSottoconti";

      ContoAnalitico.ViewName = "PianoContiAnaliticoSottCDC";
      ContoAnalitico.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
      ContoAnalitico.BrowserStart = UIUtility.BrowserStartPDCA;
      ContoAnalitico.BrowserFilter = ContoAnalitico_BrowserFilter;
      CentroDiCosto.ViewName = "CentriCosto";
      CentroDiCosto.BrowserFilter = CentroDiCosto_BrowserFilter;
      SottocentroDiCosto.ViewName = "SottoCentriDiCosto";
      SottocentroDiCosto.BrowserFilter = SottocentroDiCosto_BrowserFilter;

      // With these three values hidden, SetViewNameAnagrafica gives a lookup view only to Cliente
      // and Fornitore.
      TipoAnagrafica.HiddenValues.Add(TipoAnagraficaClienteFornitoreLeads.ClientiFornitori);
      TipoAnagrafica.HiddenValues.Add(TipoAnagraficaClienteFornitoreLeads.Lead);
      TipoAnagrafica.HiddenValues.Add(TipoAnagraficaClienteFornitoreLeads.Nessuno);

      CodClasse.ViewName = "NumerazioneGestStanziamento";
      CodClasse.BrowserFilter = CodClasse_BrowserFilter;

      RigheStanziamento.BeforeDataEdit = RigheStanziamento_BeforeDataEdit;
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();
      // Applies to a freshly loaded record the lookup view and analytic read-only states that
      // otherwise change only in OnDataChanged.
      SetViewNameAnagrafica();
      SetCampiAnalitica();

    }

    protected override bool OnAllowAction(string action)
    {
      switch (action)
      {
        case "CMDuplicaRiga":
          RigaGestioneStanziamento riga = RigheStanziamento.CurrentItem as RigaGestioneStanziamento;
          // The row duplication is enabled only when the card has a state other than None and the
          // grid has a current row.
          return (Entity.EntityState != CardEntityState.None && riga != null);
        default:
          return base.OnAllowAction(action);
      }
    }

    protected override void OnAction(string action)
    {
      switch (action)
      {
        case "CMDuplicaRiga":
          RigaGestioneStanziamento oldRiga = RigheStanziamento.CurrentItem as RigaGestioneStanziamento;
          RigaGestioneStanziamento newRiga = Entity.RigheStanziamento.CreateRow();
          // Anno is excluded so the incremented value set before the copy survives. State, IdRiga
          // and NrRiga are not copied from the source row either. For example, a row with Anno 10
          // is duplicated as a row with Anno 11 and the same copied amounts.
          var fieldToExclude = new System.Collections.Generic.List<string> { "State", "IdRiga", "NrRiga" ,"Anno" };
          newRiga.Anno = (short)(oldRiga.Anno + 1);
          EntityMapper.Copy(oldRiga, newRiga, fieldToExclude);
          Entity.RigheStanziamento.Add(newRiga);
          break;

        default:
          base.OnAction(action);
          break;
      }
    }


    protected override void OnAfterAction(string action)
    {
      base.OnAfterAction(action);
      switch (action)
      {
        // After insert, duplicate or template selection, both the number and its numbering class
        // stay editable.
        case "Insert":
        case "Duplicate":
        case "SelectTemplate":
          NumeroDocumento.IsReadOnly = false;
          CodClasse.IsReadOnly = false;
          break;

        case "Modify":

          // After Modify, a blank number takes the proposed one, and both fields are then locked.
          if (String.IsNullOrWhiteSpace(Entity.NumeroDocumento))
          {
            Entity.NumeroDocumento = Entity.NumeroDocumentoProposto;
          }
          NumeroDocumento.IsReadOnly = true;
          CodClasse.IsReadOnly = true;
          break;
      }
    }

    protected override void OnDataChanged(DataChangedEventArgs e)
    {
      base.OnDataChanged(e);

      switch (e.Property)
      {
        case "CodClasse":
          // The number is regenerated from the new class only while the card is in the Modified
          // state. In other states a class change leaves the number as it was.
          if (Entity.EntityState == CardEntityState.Modified)
          {
            Entity.NumeroDocumento = GetNumeroDocumento();
          }
          break;
        case "TipoAnagrafica":
          // The old id is cleared because it referred to a record of the previous registry type.
          Entity.IdAnagrafica = 0;
          SetViewNameAnagrafica();
          break;
        case "ContoContabile":
          // Reloads the chart-of-accounts data for the new account first, because
          // SetCampiAnalitica reads its GeneraMovimentoAnaliticoCDC flag.
          Entity.SetPianoDeiContiEDI(Common.AlbeTorCommon.GetPianoDeiConti(mServerCommand.AlbeTor, Entity.ContoContabile));
          SetCampiAnalitica();
          break;
        case "TipoRipartizione":
          // Months are cleared before SetTipoRipartizione. Only the Annuale branch refills them;
          // Mensile and Libero leave them empty.
          Entity.ResetMesi();
          SetTipoRipartizione();
          break;
      }

    }

    protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
    {
      base.OnDataSlaveChanged(e);

      if (e.DataSlave == "RigheStanziamento")
      {
        RigaGestioneStanziamento riga = e.CurrentItem as RigaGestioneStanziamento;

        switch (e.Property)
        {
          case "TotaleAnno":
            // Editing the yearly total resets the months and, under Annuale, spreads the total
            // again. RunWithoutNotification wraps these month writes.
            RunWithoutNotification(() =>
            {
              Entity.ResetMesi();
              SetTipoRipartizione();
            });
            break;
          case "Gennaio":
          case "Ottobre":
          case "Febbraio":
          case "Novembre":
          case "Dicembre":
          case "Marzo":
          case "Aprile":
          case "Maggio":
          case "Giugno":
          case "Luglio":
          case "Agosto":
          case "Settembre":
            // A month edit makes TotaleAnno equal to the sum of that row's months. The cast above
            // yields null if the current item is not a RigaGestioneStanziamento.
            riga.TotaleAnno = Entity.SommaMesi(riga);
            break;
        }
      }

    }

    #region private
    private void ContoAnalitico_BrowserFilter(BrowserFilterArg arg)
    {
      if (Entity.AbilitaGestioneDateValidita)
      {
        // Only when validity dates are enabled: the OR pattern combines the two named parameters.
        // Analytic accounts are kept if FineValidita is on or after the application date or is
        // null.
        arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
        arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
        arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));

      }

    }

    private void ContoContabile_BrowserFilter(BrowserFilterArg arg)
    {
      if (Entity.AbilitaGestioneDateValidita)
      {
        // This is the same validity rule as the analytic filter, applied to the general chart of
        // accounts.
        arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
        arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDPianoDeiConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
        arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDPianoDeiConti", DataType.Date, Operator.Equal, null));

      }

    }

    private void CentroDiCosto_BrowserFilter(BrowserFilterArg arg)
    {
      // Cost centres are always limited to those with TipoRiparto Costi or Entrambi.
      arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";
      arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Costi));
      arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
    }

    private void SottocentroDiCosto_BrowserFilter(BrowserFilterArg arg)
    {
      // Sub-centres are restricted to the selected centre; with no centre chosen, every sub-centre
      // is listed.
      if (!String.IsNullOrWhiteSpace(Entity.CodCdc))
      {
        arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, Entity.CodCdc));
      }
    }

    private void Esercizio_BrowserFilter(BrowserFilterArg par)
    {
      par.Filters.Add(new DataParameter("EsercizioChiuso", "EsercizioChiuso", null, DataType.Boolean, Operator.Equal, false));
      par.Filters.Add(new DataParameter("MagazzinoChiuso", "MagazzinoChiuso", null, DataType.Boolean, Operator.Equal, false));
    }


    private void CodClasse_BrowserFilter(BrowserFilterArg arg)
    {
      // Only numbering classes whose Anno equals the year of the application date are offered.
      arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, UserContext.Current.DataApplicazione.Year));
    }

    private void SetViewNameAnagrafica()
    {
      // Any other type leaves IdAnagrafica's view name unchanged.
      switch (Entity.TipoAnagrafica)
      {
        case TipoAnagraficaClienteFornitoreLeads.Cliente:
          IdAnagrafica.ViewName = "AnagraficaClienti";
          break;
        case TipoAnagraficaClienteFornitoreLeads.Fornitore:
          IdAnagrafica.ViewName = "AnagraficaFornitori";
          break;
        default:
          break;
      }
    }

    private void SetCampiAnalitica()
    {
      // All three analytic fields start editable and are then locked according to the display
      // mode. With Libero nothing is locked.
      CentroDiCosto.IsReadOnly = false;
      ContoAnalitico.IsReadOnly = false;
      SottocentroDiCosto.IsReadOnly = false;

      if (Entity.PianoDeiContiEDI.GeneraMovimentoAnaliticoCDC)
      {
        switch (Entity.ParametriBDGEconomico.TipoVisualizzazioneAnalitica)
        {
          case TipoVisualizzazioneAnalitica.Libero:
            break;
          case TipoVisualizzazioneAnalitica.CdCPiuScPiuCA:
            CentroDiCosto.IsReadOnly = true;
            ContoAnalitico.IsReadOnly = true;
            SottocentroDiCosto.IsReadOnly = true;
            break;
          case TipoVisualizzazioneAnalitica.Standard:
            ContoAnalitico.IsReadOnly = true;
            SottocentroDiCosto.IsReadOnly = true;
            break;
          case TipoVisualizzazioneAnalitica.CCSSCPC:
            CentroDiCosto.IsReadOnly = true;
            SottocentroDiCosto.IsReadOnly = true;
            break;
          case TipoVisualizzazioneAnalitica.Esclusa:
            SottocentroDiCosto.IsReadOnly = true;
            break;
          case TipoVisualizzazioneAnalitica.CCSC:
            ContoAnalitico.IsReadOnly = true;
            break;
          default:
            break;
        }
      }
      else
      {
        // If the account does not generate analytic cost-centre movements, all three fields are
        // locked whatever the display mode.
        CentroDiCosto.IsReadOnly = true;
        ContoAnalitico.IsReadOnly = true;
        SottocentroDiCosto.IsReadOnly = true;
      }
    }

    private void SetTipoRipartizione()
    {
      switch (Entity.TipoRipartizione)
      {
        case TipoRipartizioneGestioneStanziamento.Annuale:
          // Annuale locks the month field and spreads the amounts across the months using the base
          // currency fetched from the server.
          Mese.IsReadOnly = true;
          Common.Valuta divisa = Common.AlbeTorCommon.GetValuta(mServerCommand.AlbeTor, CurrentUserContext.DivisaBase(UserContext.Current));
          Entity.ImpostaRipartizioneMensile(divisa);
          break;
        case TipoRipartizioneGestioneStanziamento.Mensile:
          Mese.IsReadOnly = false;
          break;
        case TipoRipartizioneGestioneStanziamento.Libero:
          Mese.IsReadOnly = false;
          break;
        // Other values, such as Nessuno, leave Mese's read-only state as it was.
        default:
          break;
      }

    }

    private string GetNumeroDocumento()
    {
      // Fetches the numbering for this document type, application date and the card's CodClasse.
      // It stores the result on the entity with the flag set to true and returns the full number.
      NumerazioneDocumento numDoc = Common.AlbeTorCommon.GetNumerazioneDocumento(mServerCommand.AlbeTor, TipologiaDocumento.GestioneStanziamento, UserContext.Current.DataApplicazione, TipoFamigliaDocumento.Tutti, TipoRegistro.Nessuno, Entity.CodClasse);
      Entity.SetNumerazioneDocumento(numDoc, true);

      return numDoc.NumeroCompleto;
    }
    private void RigheStanziamento_BeforeDataEdit(BeforeDataEditArg arg)
    {
      // Items that are not allocation rows pass through unchecked. Mensile falls to the default
      // case, so every cell stays editable.
      if (arg.CurrentItem is RigaGestioneStanziamento)
      {
        // Nessuna blocks every cell until a type is chosen. Annuale allows only Anno and
        // TotaleAnno. Libero allows everything except TotaleAnno, which follows from the months.
        switch (Entity.TipoRipartizione)
        {
          case TipoRipartizioneGestioneStanziamento.Nessuno:
            // Setting CancelMessage carries the text shown for the refused edit.
            arg.CancelMessage = new TextItem("Impostare il Tipo Ripartizione", -1);
            break;
          case TipoRipartizioneGestioneStanziamento.Annuale:
            if (arg.Property != "Anno" && arg.Property != "TotaleAnno")
            {
              arg.CancelMessage = new TextItem("Tipo Ripartizione Annuale, è consentita l'impostazione del solo Totale Annuo", -1);
            }
            break;
          case TipoRipartizioneGestioneStanziamento.Libero:
            if (arg.Property == "TotaleAnno")
            {
              arg.CancelMessage = new TextItem("Tipo Ripartizione Libera, è consentita l'impostazione dei soli mesi", -1);

            }
            break;
          default:
            break;
        }
      }
    }
    #endregion private
  }

}
