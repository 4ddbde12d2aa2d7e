/*
 * Edits the extra-accounting entries for a date range in a grid. Refresh, Save and
 * CancellaScritture pass the entity to mServerCommand, while generation, Excel import and template
 * export open modal views. Entity.Scritture holds the loaded rows, and OnAllowAction disables
 * generate, delete and import while it is null. Grid edits mark each row Added or Modified, stamp
 * its last-change time, and restore the old value of a required field that is cleared. Entrata and
 * Uscita exclude each other.
 */
using Pellarex.EstroAF;
using System;

namespace Pellarex.Contabilita
{
  
  public class ScrittureExtraContabiliManager : UIManagerBase
  {
    protected ActionViewCommand mServerCommand;

    public GridControlDescriptor Scritture { get; protected set; }
    public CodeControlDescriptor BancaDitta { get; protected set; }
    public CodeControlDescriptor RigheScritture_CodScritturaExtra { get; protected set; }

    public new ScrittureExtraContabiliEntity Entity
    {
      get
      {
        return (ScrittureExtraContabiliEntity)mEntity;
      }
    }

    public override void OnInit()
    {
      mServerCommand = CreateCommand<ActionViewCommand>();

      BancaDitta.ViewName = "BancheDittaLinked";
      // The bank browser shows only company banks whose NonConsiderareInCashFlow flag equals
      // false.
      BancaDitta.BrowserFilter = BancaDitta_BrowserFilter;

      RigheScritture_CodScritturaExtra.ViewName = "TipoScrittureExtraContabili";
    }

    private void BancaDitta_BrowserFilter(BrowserFilterArg arg)
    {
      arg.Filters.Add(new DataParameter("NonConsiderareInCashFlow", "NonConsiderareInCashFlow", "STDBancheDitta", EstroAF.DataType.Boolean, EstroAF.Operator.Equal, false));
    }

    protected override void OnAction(string action)
    {
      switch(action)
      {
        case "Refresh":
          // Both DataDa and DataA must be set; if either is null the user is told and no refresh
          // is sent.
          if(DBHelper.IsNullDate(Entity.DataDa) || DBHelper.IsNullDate(Entity.DataA))
          {
            ClientCommand.ShowUserMessage(new TextItem("Impostare le date di filtro"));
            return;
          }
          Refresh();
          break;
        case "Save":
          Save();
          break;
        case "Cancel":
          // Clearing Scritture discards the loaded rows and, through OnAllowAction, disables
          // generate, delete and import until the next load.
          Entity.Scritture = null;
          break;
        case "GeneraScrittureExtraContabili":
          GeneraScrittureExtraContabili();
          break;
        case "CancellaScritture":
          if(ClientCommand.ShowUserMessage(new TextItem("Attenzione: la cancellazione delle righe non è reversibile. Si vuole procedere?"), UserMessageButton.YesNo) == UserMessageResult.Yes)
          {
            CancellaScritture();
          }
          break;
        case "ImportaDaXls":
          ImportaDaFileXls();
          break;
        case "EsportaTemplateSuXls":
          EsportaTemplateSuXls();
          break;

      }

    }

    private void GeneraScrittureExtraContabili()
    {
      GeneraScrittureExtraContabiliParamEntity param = new GeneraScrittureExtraContabiliParamEntity();
      param.DataInizio = Entity.DataDa;
      param.DataFine = Entity.DataA;
      param.Scritture = Entity.Scritture;
      // The modal gets the date range and the current rows; a null result means nothing to apply,
      // so the existing rows stay.
      ResultEntity result = ClientCommand.ShowModal<ResultEntity>("GeneraScrittureExtraContabili", null, null, param);
      if(result == null)
        return;
      Entity.Scritture = result.Data.Get<TempTable>("Scritture");

    }

    protected override bool OnAllowAction(string action)
    {
      // && binds tighter than ||, so this is true for any action other than the three listed, and
      // for those three only when Scritture is loaded; e.g. "ImportaDaXls" with no rows returns
      // false.
      return action != "GeneraScrittureExtraContabili" && action != "CancellaScritture" && action != "ImportaDaXls" || Entity.Scritture != null;
    }


    /// <summary>
    /// Missing dates default to the application date for DataDa and to the same date plus five
    /// years for DataA.
    /// </summary>
    protected override void OnDataLoaded()
    {
      if(DBHelper.IsNullDate(Entity.DataDa))
      {
        Entity.DataDa = UserContext.Current.DataApplicazione;
      }
      if(DBHelper.IsNullDate(Entity.DataA))
      {
        Entity.DataA = UserContext.Current.DataApplicazione.AddYears(5);
      }
    }

    protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
    {
      base.OnDataSlaveChanged(e);

      RigheScrittureExtraContabili row = (RigheScrittureExtraContabili)e.CurrentItem;
      // A new row stays Added so it is still inserted; any other row becomes Modified, and
      // UltimaModifica is stamped on every edit.
      row.State = row.State == EstroAF.EntityState.Added ? EstroAF.EntityState.Added : EstroAF.EntityState.Modified;
      row.UltimaModifica = DateTime.Now;
      switch(e.Property)
      {

        case "DataOperazione":
          // Operation date, scritture code and bank are required: clearing one shows a message and
          // puts back e.OldValue.
          if(DBHelper.IsNullDate(row.DataOperazione))
          {
            ClientCommand.ShowUserMessage(new TextItem("Impostare la data operazione"));
            row.DataOperazione = (DateTime)e.OldValue;
          }
          break;
        case "CodScritturaExtra":
          if(String.IsNullOrWhiteSpace(row.CodScritturaExtra))
          {
            ClientCommand.ShowUserMessage(new TextItem("Impostare il codice scrittura"));
            row.CodScritturaExtra = (string)e.OldValue;
          }
          else
          {
            // The description is taken from the last result of the code browser, so it follows the
            // code the user just picked.
            row.DescrizioneScrittura = RigheScritture_CodScritturaExtra.LastBrowserResult.Description;
          }
          break;
        case "IdBancaDitta":
          // An IdBancaDitta of 0 counts as no bank selected.
          if(row.IdBancaDitta == 0)
          {
            ClientCommand.ShowUserMessage(new TextItem("Impostare la banca ditta "));
            row.IdBancaDitta = (int)e.OldValue;
          }
          break;
        case "Entrata":
          // Entering a non-zero Entrata zeroes Uscita and vice versa; e.g. typing 100 in Entrata
          // sets Uscita to 0, while entering 0 leaves the other side alone.
          if(row.Entrata != 0)
            row.Uscita = 0;
          break;
        case "Uscita":
          if(row.Uscita != 0)
            row.Entrata = 0;
          break;
      }

    }

    private void EsportaTemplateSuXls()
    {
      EsportaXlsScrittureExtraContabiliParamEntity paramEsportazioneXlsScrittureExtraContabili = new EsportaXlsScrittureExtraContabiliParamEntity();
      // The sheet name is passed to the export view in the parameter entity; a null result is
      // reported as the file not being saved.
      paramEsportazioneXlsScrittureExtraContabili.NomeSchedaXls = "Scritture ExtraContabili";
      Pellarex.EstroAF.ResultEntity result = ClientCommand.ShowModal<ResultEntity>("EsportazioneXlsScrittureExtraContabili", null, null, paramEsportazioneXlsScrittureExtraContabili);
      if(result == null)
      {
        ClientCommand.ShowUserMessage(new TextItem("Il file Excel non è stato salvato"));
        return;
      }
    }

    private void ImportaDaFileXls()
    {
      ImportaXlsScrittureExtraContabiliParamEntity paramImportaXlsScrittureExtraContabili = new ImportaXlsScrittureExtraContabiliParamEntity();
      // Reads Scritture.TableName without a null check; OnAllowAction keeps "ImportaDaXls"
      // disabled while Scritture is null.
      paramImportaXlsScrittureExtraContabili.NomeTabella = Entity.Scritture.TableName;
      Pellarex.EstroAF.ResultEntity result = ClientCommand.ShowModal<ResultEntity>("ImportazioneXlsScrittureExtraContabili", null, null, paramImportaXlsScrittureExtraContabili);
      // A null result reloads the rows via Refresh; otherwise the current table, if any, is
      // refreshed through mServerCommand.
      if(result == null)
      {
        Refresh();
      }
      else
      {
        if (Entity.Scritture != null)
          mServerCommand.Refresh(Entity.Scritture);
      }
    }

    void Save()
    {
      ResultEntity ret = mServerCommand.ExecuteAction("Save", Entity);
      // If the server returns messages the edited rows are kept so the user can correct them; only
      // a clean save clears Scritture.
      if(ret.HasMessages)
        return;
      Entity.Scritture = null;
    }

    private void Refresh()
    {
      mServerCommand.ExecuteAction("Refresh", Entity);
    }

    private void CancellaScritture()
    {
      mServerCommand.ExecuteAction("CancellaScritture", Entity);
    }

  }
}
