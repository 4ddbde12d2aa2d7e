/*
 * Screen manager that exports selected data sets to a file in the entity's interchange folder. On
 * Execute the server builds the content. If the server reports that it generated a log, the user
 * may write and open that log instead. Checkbox changes switch which start-date and record-option
 * controls are editable. Each start date defaults to the day after that stream's last export. If
 * writing the export file throws, the server's RollBackUpdate action runs with the same entity.
 */
using System.IO;
namespace Pellarex.Servizi
{
  using EstroAF;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Text;

  public partial class FlussiAGOManager : UIManagerBase
  {
    #region Variabili
    protected ActionViewCommand mServerCommand;
    #endregion

    #region Proprietà
    public FlussiAGOManager() : base() { }

    public CodeControlDescriptor InformazioniAnagrafiche { get; protected set; }

    public ControlDescriptor SoloValide { get; protected set; }

    public DateControlDescriptor DataInizioFatt { get; protected set; }

    public DateControlDescriptor DataInizioCorr { get; protected set; }

    public DateControlDescriptor DataInizioPNC { get; protected set; }

    //Entity cast
    public FlussiAGOEntity Entity => this.mEntity as FlussiAGOEntity;
    #endregion

    #region Eventi
    public override void OnInit()
    {
      base.OnInit();
      mServerCommand = CreateCommand<ActionViewCommand>();
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();
      // Read-only states are set once after loading, from the current checkbox values. Later
      // changes go through OnDataChanged.
      SetReadOnly_Init();
    }

    protected override void OnDataChanged(DataChangedEventArgs e)
    {
      switch (e.Property)
      {
        case "AnagraficaClienti":
        case "AnagraficaFornitori":
          SetReadOnly_InformazioniAnagrafiche();
          AbilitaDataInizio(e.Property);
          break;

        case "Fatture":
        case "Corrispettivi":
        case "PrimeNoteContabili":
          AbilitaDataInizio(e.Property);
          break;
      }
    }

    protected override void OnAction(string action)
    {
      if (action == "Execute")
      {
        ResultEntity res = new ResultEntity();
        res = mServerCommand.ExecuteAction("Execute", Entity);
        if (res is not null)
        {
          // The GeneratoLog flag in the result data selects the branch. Log lines come from
          // "MessageList" and export text from "ContenutoEsportazione".
          if (res.Data.Get<bool>("GeneratoLog"))
          {
            if (this.ClientCommand.ShowUserMessage(new TextItem("Esportazione fallita. Si vuole aprire il log?"), UserMessageButton.YesNo) == UserMessageResult.Yes)
            {
              // The log is written only if the user answers Yes. It is then passed to
              // Process.Start by its path.
              string fileLog = Path.Combine(Entity.PathInterscambio, Entity.GetNomeFileLog());
              StreamWriter swLog = new StreamWriter(fileLog, false, Encoding.ASCII);
              Scrivi_LogSuFile(swLog, res.Data.Get<List<string>>("MessageList"));
              swLog.Close();
              swLog.Dispose();
              Process.Start(fileLog);
            }
          }
          else
          {
            try
            {
              // The target file is overwritten, not appended to, and is written as ASCII.
              StreamWriter sw = new StreamWriter(Path.Combine(Entity.PathInterscambio, Entity.NomeFile), false, Encoding.ASCII);
              Scrivi_ContenutoSuFile(sw, res.Data.Get<List<string>>("ContenutoEsportazione"));
              sw.Close();
              sw.Dispose();
              this.ClientCommand.ShowUserMessage(new TextItem("Esportazione completata"));
            }
            catch
            {
              // Any exception while writing, including a bad path, leads here. The server is asked
              // to roll back, and the user sees a failure message.
              this.mServerCommand.ExecuteAction("RollBackUpdate", Entity);
              this.ClientCommand.ShowUserMessage(new TextItem("Esportazione fallita"));
            }
          }
        }
        else
          this.ClientCommand.ShowUserMessage(new TextItem("Esportazione fallita"));
      }
    }

    /// <summary>
    /// Strings are written back to back with no separator, so any line breaks must already be in
    /// the server's content.
    /// </summary>
    private static void Scrivi_ContenutoSuFile(StreamWriter sw, List<string> testi)
    {
      StringBuilder testo = new StringBuilder();
      foreach (var t in testi)
      {
        testo.Clear();
        testo.Append(t);
        sw.Write(testo);
      }
    }

    private static void Scrivi_LogSuFile(StreamWriter sw, List<string> testi)
    {
      StringBuilder testo = new StringBuilder();
      foreach (var t in testi)
      {
        testo.Clear();
        testo.Append(t);
        // Unlike the export writer, the log writer puts each entry on its own line.
        sw.WriteLine(testo);
      }
    }

    private void SetReadOnly_Init()
    {
      // Both record-option controls start locked whatever the loaded values are. Only a checkbox
      // change in OnDataChanged can unlock them.
      InformazioniAnagrafiche.IsReadOnly = true;
      SoloValide.IsReadOnly = true;
      DataInizioFatt.IsReadOnly = !Entity.Fatture;
      DataInizioCorr.IsReadOnly = !Entity.Corrispettivi;
      DataInizioPNC.IsReadOnly = !Entity.PrimeNoteContabili;
    }

    private void SetReadOnly_InformazioniAnagrafiche()
    {
      InformazioniAnagrafiche.IsReadOnly = !Entity.AnagraficaClienti && !Entity.AnagraficaFornitori;
      // With neither record checkbox ticked, both controls are locked. Otherwise the options
      // control is unlocked, and SoloValide follows AbilitaDateFineValidita.
      if (!(Entity.AnagraficaClienti || Entity.AnagraficaFornitori))
      {
        this.SoloValide.IsReadOnly = true;
        this.InformazioniAnagrafiche.IsReadOnly = true;
      }
      else
      {
        this.InformazioniAnagrafiche.IsReadOnly = false;
        if (Entity.AbilitaDateFineValidita)
          this.SoloValide.IsReadOnly = false;
        else
          this.SoloValide.IsReadOnly = true;
      }

      // Locking the options also clears both export flags, so an option that can't be edited
      // cannot stay switched on.
      if (InformazioniAnagrafiche.IsReadOnly)
      {
        Entity.EsportaUltimeModifiche = false;
        Entity.EsportaValide = false;
      }
    }

    /// <summary>
    /// Each stream's start date is editable only while its checkbox is ticked. Example: if invoices
    /// were last exported on day D, ticking Fatture sets the start to D plus one day. Unticking it,
    /// or having no previous export, sets the null date.
    /// </summary>
    private void AbilitaDataInizio(string property)
    {
      switch (property)
      {
        case "Fatture":
          this.DataInizioFatt.IsReadOnly = !Entity.Fatture;
          if (Entity.DataUltimaEsportazioneFatt.IsNullDate())
            Entity.DataInizioEsportazioneFatt = DBHelper.NullDateValue;
          else
            Entity.DataInizioEsportazioneFatt = Entity.Fatture ? Entity.DataUltimaEsportazioneFatt.AddDays(1) : DBHelper.NullDateValue;
          break;

        case "Corrispettivi":
          this.DataInizioCorr.IsReadOnly = !Entity.Corrispettivi;
          if (Entity.DataUltimaEsportazioneCorr.IsNullDate())
            Entity.DataInizioEsportazioneCorr = DBHelper.NullDateValue;
          else
            Entity.DataInizioEsportazioneCorr = Entity.Corrispettivi ? Entity.DataUltimaEsportazioneCorr.AddDays(1) : DBHelper.NullDateValue;
          break;

        case "PrimeNoteContabili":
          this.DataInizioPNC.IsReadOnly = !Entity.PrimeNoteContabili;
          if (Entity.DataUltimaEsportazionePNC.IsNullDate())
            Entity.DataInizioEsportazionePNC = DBHelper.NullDateValue;
          else
            Entity.DataInizioEsportazionePNC = Entity.PrimeNoteContabili ? Entity.DataUltimaEsportazionePNC.AddDays(1) : DBHelper.NullDateValue;
          break;
      }
    }
    #endregion
  }
}
