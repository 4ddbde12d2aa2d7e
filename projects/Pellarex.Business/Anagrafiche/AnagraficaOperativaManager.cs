/*
 * Configures an operational registry form by wiring lookup views, input masks and browse filters
 * for its account and analytic fields. It also toggles the intercompany option and the carrier
 * fields according to licences and data. OnInit sets the views and filter callbacks. OnDataLoaded
 * applies the account mask, hides reference columns and sets read-only states. When
 * AltriDati.Vettore1 changes, the carrier is looked up and its category id is stored in
 * IdCategoriaVettore. That value is what the tariff and network filters, and the carrier-field
 * enabling, depend on.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Anagrafiche
{
  public class AnagraficaOperativaManager : AnagraficaManager
  {
    public CodeControlDescriptor CodContropartita { get; protected set; }
    public CodeControlDescriptor ContoAnaliticoCommessa { get; protected set; }
    public CodeControlDescriptor ContoAnaliticoCdc { get; protected set; }
    public ChecklistControlDescriptor Opzioni { get; protected set; }
    public CodeControlDescriptor DittaInfragruppo { get; protected set; }
    public CodeControlDescriptor TipologiaTariffario { get; protected set; }
    public CodeControlDescriptor Network { get; protected set; }
    
    public AnagraficaOperativaManager()
    {
    }
    public AnagraficaOperativaEntity Entity
    {
      get
      {
        return (AnagraficaOperativaEntity)mEntity;
      }
    }

    public override void OnInit()
    {
      base.OnInit();

      this.Riferimenti.BeforeDataEdit = Riferimenti_BeforeDataEdit;
      this.Riferimenti.BeforeDelete = Riferimenti_BeforeDelete;
      this.Riferimenti_TipoRiferimento.ViewName = "TipiRiferimenti";

      this.CodContropartita.ViewName = "PianoDeiContiSoloSottoconti";
      this.CodContropartita.BrowserStart = Common.UIUtility.BrowserStartPDC;
      this.CodContropartita.BrowserFilter = CodContropartita_BrowserFilter;
      this.ContoAnaliticoCommessa.ViewName = "PianoContiAnaliticoSottCom";
      // Both analytic fields take their mask from the current user context.
      this.ContoAnaliticoCommessa.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
      this.ContoAnaliticoCommessa.BrowserStart = Common.UIUtility.BrowserStartPDCA;
      this.ContoAnaliticoCommessa.BrowserFilter = ContoAnalitico_BrowserFilter;
      this.ContoAnaliticoCdc.ViewName = "PianoContiAnaliticoSottCdc";
      this.ContoAnaliticoCdc.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
      this.ContoAnaliticoCdc.BrowserStart = Common.UIUtility.BrowserStartPDCA;
      this.ContoAnaliticoCdc.BrowserFilter = ContoAnalitico_BrowserFilter;
      this.DittaInfragruppo.ViewName = "PerimetroConsolidamento";

      this.TipologiaTariffario.ViewName = "TariffarioVettore";
      this.TipologiaTariffario.BrowserFilter = TipologiaTariffario_BrowserFilter;
      this.Network.ViewName = "NetworkVettore";
      this.Network.BrowserFilter = Network_BrowserFilter;
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();

      CodContropartita.Mask = Entity.Impostazioni.MaskConto;

      this.AbilitaInfragruppo();

      // Unless the record is a carrier and that module is licensed, these two reference columns
      // are hidden.
      if (this.Entity.TipoAnagrafica != TipoAnagrafica.Vettore || !LicenseHelper.IsEnabled(ModuliGestionali.SignBook))
      {
        this.Riferimenti.HiddenColumns.Add("CodiceFiscale");
        this.Riferimenti.HiddenColumns.Add("TipoFirmatarioSignBook");
      }

      this.AbilitaCampiVettore();
    }

    protected override void OnAfterAction(string action)
    {
      base.OnAfterAction(action);
      if (action == "Save")
      {
        // After a save, the AltriDati slave receives the value held in AltriDatiConto.
        Entity.AltriDati.Conto = Entity.AltriDatiConto;
      }
    }

    private void AbilitaInfragruppo()
    {
      // Cleared on every call so a restriction from a previous record does not carry over. In the
      // licensed branch the option is therefore left editable.
      this.Opzioni.ReadonlyValues.Clear();
      if (LicenseHelper.IsEnabled(ModuliGestionali.Infragruppo) && Entity.Impostazioni.GestisciPrimeNoteInfragruppo)
      {
        this.Opzioni.ReadonlyValues.Remove("AltriDati.Infragruppo");

        // In both branches the company field is locked whenever the intercompany flag is off.
        this.DittaInfragruppo.IsReadOnly = !Entity.AltriDati.Infragruppo;
      }
      else
      {
        this.Opzioni.ReadonlyValues.Add("AltriDati.Infragruppo");

        this.DittaInfragruppo.IsReadOnly = !Entity.AltriDati.Infragruppo;
      }
    }

    private void TipologiaTariffario_BrowserFilter(BrowserFilterArg arg)
    {
      // With no carrier category (0), no filter is added and all tariff types are listed.
      if (Entity.IdCategoriaVettore != 0)
      {
        arg.Filters.Add(new DataParameter("IdCategoriaVettori", "IdCategoriaVettori", "TRATariffarioVettoriAssociati",
          DataType.Int, Operator.Equal, this.Entity.IdCategoriaVettore));
      }
    }

    private void Network_BrowserFilter(BrowserFilterArg arg)
    {
      // Same rule as the tariff filter: category 0 lists every network.
      if (Entity.IdCategoriaVettore != 0)
      {
        arg.Filters.Add(new DataParameter("IdCategoriaVettori", "IdCategoriaVettori", "TRANetworkVettoriAssociati", DataType.Int, Operator.Equal, this.Entity.IdCategoriaVettore));
      }
    }

    protected virtual void CodContropartita_BrowserFilter(BrowserFilterArg filter)
    {
      // Only accounts whose TipoCliFor equals TipoAnagraficaOperativa.Nessuna are listed.
      filter.Filters.Add(new DataParameter("TipoCliFor", "TipoCliFor", "STDPianoDeiConti",
        DataType.Int, Operator.Equal, TipoAnagraficaOperativa.Nessuna));

      // Gestione date validità
      if (this.Entity.Impostazioni.AbilitaGestioneDateValidita)
      {
        // The pattern groups the named parameters. An account passes if its end date is on or
        // after the application date, or it has no end date, and it also matches the TipoCliFor
        // condition added above.
        filter.Filters.ForceWherePattern = "((DataFineValidita OR FineValiditaNulla) AND TipoCliFor)";
        filter.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDPianoDeiConti",
          DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
        filter.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDPianoDeiConti",
          DataType.Date, Operator.Equal, null));
      }
    }

    private void ContoAnalitico_BrowserFilter(BrowserFilterArg arg)
    {
      if (this.Entity.Impostazioni.AbilitaGestioneDateValidita)
      {
        // Same validity rule as the counterpart account, without the TipoCliFor condition.
        arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
        arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti",
          DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
        arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "ANAPianoConti",
          DataType.Date, Operator.Equal, null));
      }
    }

    protected void Riferimenti_BeforeDelete(BeforeDeleteArg arg)
    {
    }

    protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
    {
      base.OnDataSlaveChanged(e);
      
      if (e.DataSlave == "AltriDati" && e.Property == "Vettore1")
      {
        AnagraficaVettore anagraficaVettore = Common.AlbeTorCommon.GetAnagraficaVettore(this.mServerCommand.AlbeTor, this.Entity.AltriDati.Vettore1);
        // An invalid lookup resets the category to 0, which later clears and locks the tariff and
        // network fields.
        if (anagraficaVettore.IsValid)
        {
          this.Entity.IdCategoriaVettore = anagraficaVettore.IdCategoriaVettore;
        }
        else
        {
          this.Entity.IdCategoriaVettore = 0;
        }

        this.ImpostaCampiVettore();
      }
    }

    /// <summary>
    /// The tariff and network values are cleared only with the Trasporti licence and no positive
    /// category. The enabling step runs in every case but does nothing without that licence.
    /// </summary>
    protected virtual void ImpostaCampiVettore()
    {
      if (LicenseHelper.IsEnabled(ModuliGestionali.Trasporti))
      {
        if (this.Entity.IdCategoriaVettore <= 0)
        {
          this.Entity.AltriDati.TipologiaTariffario = string.Empty;
          this.Entity.AltriDati.Network = string.Empty;
        }
      }
      AbilitaCampiVettore();
    }

    protected virtual void AbilitaCampiVettore()
    {
      // Without the Trasporti licence, the read-only states of these two fields are not touched
      // here.
      if (LicenseHelper.IsEnabled(ModuliGestionali.Trasporti))
      {
        // A positive category unlocks both fields; 0 or a negative value locks them.
        if (this.Entity.IdCategoriaVettore > 0)
        {
          this.TipologiaTariffario.IsReadOnly = false;
          this.Network.IsReadOnly = false;
        }
        else
        {
          this.TipologiaTariffario.IsReadOnly = true;
          this.Network.IsReadOnly = true;
        }
      }
    }
  }
}
