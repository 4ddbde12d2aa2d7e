/*
 * Produces F24 payment forms as PDF files in a folder the user chooses. Execute checks that the
 * folder exists, gets a zip from mServerCommand and writes it to a temporary file. It lists the
 * PDF entries and asks before overwriting any that already exist. Then it deletes those, extracts
 * the archive into the folder and removes the temporary zip. The period browser is filtered to
 * quarterly or bimonthly VAT periods according to the selected year's setting, and changing the
 * year clears the chosen period.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Servizi;
using System;
using System.Linq;
using System.IO;
using System.Windows.Forms;

namespace Pellarex.Contabilita
{
  public class StampaF24Manager : UIManagerBase
  {

    protected ActionViewCommand mServerCommand;
    public CodeControlDescriptor PeriodoTabellato { get; protected set; }
    /// <summary>
    /// Set after the first data load so the browser filter is attached only once.
    /// </summary>
    private bool RipristinaFiltri = false;
    public new StampaF24Entity Entity
    {
      get
      {
        return (StampaF24Entity)mEntity;
      }
    }


    public override void OnInit()
    {
      base.OnInit();
      mServerCommand = CreateCommand<ActionViewCommand>();
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();
      // ViewName is reassigned on every load, while the filter handler is attached only on the
      // first.
      PeriodoTabellato.ViewName = "IvaPeriodi";
      if (!RipristinaFiltri)
      {
        PeriodoTabellato.BrowserFilter = PeriodoTabellato_BrowserFilter;
        RipristinaFiltri = true;
      }
    }

    protected override void OnDataChanged(DataChangedEventArgs e)
    {
      base.OnDataChanged(e);
      switch(e.Property)
      {
        case "Anno":
          // The available periods depend on the year's quarterly or bimonthly setting, so a year
          // change resets the selected period to 0.
          Entity.PeriodoTabellato = 0;
          break;
      }



    }

    private void PeriodoTabellato_BrowserFilter(BrowserFilterArg arg)
    {

      bool ParametriIvaTrimestrali;
      // A year missing from the dictionary leaves the flag false, so the browser falls back to
      // bimonthly periods.
      Entity.ParametriIvaTrimestrali.TryGetValue(Entity.Anno, out ParametriIvaTrimestrali);
      if (ParametriIvaTrimestrali)
      {
        arg.Filters.Add(new DataParameter("TipoLiquidazione", "TipoLiquidazione", null, Pellarex.EstroAF.DataType.Int, EstroAF.Operator.Equal, TipoPeriodoLiquidazioneIva.Trimestrale));
      }
      else
      {
        arg.Filters.Add(new DataParameter("TipoLiquidazione", "TipoLiquidazione", null, Pellarex.EstroAF.DataType.Int, EstroAF.Operator.Equal, TipoPeriodoLiquidazioneIva.Bimestrale));
      }

    }

    protected override MessageList OnBeforeAction(string action)
    {
      // The base may return null, so a fresh list is created to keep any base messages and still
      // add the tax-code check.
      MessageList ret = base.OnBeforeAction(action);
      if(ret == null)
        ret = new MessageList();

      // Execute is refused with an error when the company tax code is empty.
      if(action == "Execute" && string.IsNullOrEmpty(Entity.DatiAnagrafici.CodiceFiscale))
      {
        ret.Add(new MessageItem("Non è possibile stampare l'F24 in assenza del Codice Fiscale. E' necessario valorizzarlo nei Parametri Azienda.", -1, MessageType.Error));
      }

      return ret;
    }

    protected override void OnAction(string action)
    {
      DataParameters parameters = new DataParameters();
      switch(action)
      {
        case "Folder":
          FolderBrowserDialog f = new FolderBrowserDialog();
          // Only an OK result from the folder dialog changes PercorsoSalvataggio; cancelling keeps
          // the previous path.
          DialogResult r = new Servizi.Invoker(f).Invoke();
          if(DialogResult.OK == r)
          {
            Entity.PercorsoSalvataggio = f.SelectedPath;
          }
          break;
        case "Execute":
          if(Directory.Exists(Entity.PercorsoSalvataggio))
          {
            
              // The temporary zip name combines the temp folder, "F24_" and the current tick
              // count, so successive runs use different names.
              string tempNameZip = Path.GetTempPath() + "F24_" + DateTime.Now.Ticks.ToString(); 
              BinaryResultEntity ret = (BinaryResultEntity)mServerCommand.ExecuteAction("Execute", Entity);
            if(!ret.HasMessages)
            {
              MessageList messaggi = new MessageList();
              // The server's bytes are written to the temp file before the zip is read; only
              // entries ending in ".pdf" are considered for the overwrite check.
              ret.BytesToFile(tempNameZip);
              
              string[] filesFrom = ZipHelper.List(tempNameZip).Where(nomeFile =>nomeFile.EndsWith(".pdf")).ToArray();
              
              if (CheckFilesPath(filesFrom))
              {
                bool MessaggioMostrato = false;
                // Any exception while clearing old files, unzipping or deleting the temp zip is
                // reported as a file left open, and the success message is then suppressed.
                try
                {
                  CancellaFilePercorsoDestinazione(tempNameZip);
                  ZipHelper.Unzip(tempNameZip, Entity.PercorsoSalvataggio);
                  File.Delete(tempNameZip);
                }
                catch
                {
                  messaggi.Add(new MessageItem("Impossibile salvare, file aperto.", -1, MessageType.Info));
                  ClientCommand.ShowUserMessage(new TextItem("Esito:"), messaggi);
                  MessaggioMostrato = true;
                }
                if (!MessaggioMostrato)
                {
                  messaggi.Add(new MessageItem("Salvataggio riuscito.", -1, MessageType.Info));
                  ClientCommand.ShowUserMessage(new TextItem("Esito:"), messaggi);
                }
              }

            }
            else
            {
              // When the server returns messages, they are shown and no file is written.
              ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), ret.MessageList);

            }
          }
          else
          {
            MessageList messaggi = new MessageList();
            messaggi.Add(new MessageItem("Il percorso di salvataggio non è valido.", -1, MessageType.Info));
            ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messaggi);
          }
          break;
      }
    }

    private void CancellaFilePercorsoDestinazione(string zipFileName)
    {
      // Only PDF entries already present in the destination are deleted, so other files in the
      // folder are left alone.
      foreach (string zipFile in ZipHelper.List(zipFileName))
      {
        // Slashes are stripped from the entry name before it is joined to the destination path;
        // CheckFilesPath uses the same transformation.
        string nomeFile = zipFile.Replace("/", "");
        if (zipFile.EndsWith(".pdf") && File.Exists(Path.Combine(Entity.PercorsoSalvataggio, nomeFile)))
        {
          File.Delete(Path.Combine(Entity.PercorsoSalvataggio, nomeFile));
        }
      }
    }

    /// <summary>
    /// Counts the listed PDFs that already exist in the destination and asks once, with plural
    /// wording for two or more and singular for exactly one. With none it returns true without
    /// asking. A "No" shows an interruption message and returns false.
    /// </summary>
    private bool CheckFilesPath(string[] pdfFileNameList)
    {
      MessageList messaggi = new MessageList();
      int counter = 0;
      foreach (string pdfFile in pdfFileNameList)
      {
        if (File.Exists(Path.Combine(Entity.PercorsoSalvataggio, pdfFile.Replace("/", ""))))
        {
          counter++;
        }
      }
      if (counter > 1)
      {
        if(ClientCommand.ShowUserMessage(new TextItem("Esistono già dei modelli F24 per il periodo selezionato, sovrascriverli?"), UserMessageButton.YesNo) != UserMessageResult.Yes)
        {
          messaggi.Add(new MessageItem("Operazione interrotta dall'utente."));
          ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messaggi);
          return false;
        }
      }
      else if(counter == 1)
      {
        if (ClientCommand.ShowUserMessage(new TextItem("Esiste già un modello F24 per il periodo selezionato, sovrascriverlo?"), UserMessageButton.YesNo) != UserMessageResult.Yes)
        {
          messaggi.Add(new MessageItem("Operazione interrotta dall'utente."));
          ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messaggi);
          return false;
        }
      }
      return true;
    }
  }
}
