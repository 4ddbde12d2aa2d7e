/*
 * Screen manager that builds an export file, saves it in a local folder and sends it to the
 * server. OnBeforeAction blocks Execute when the save path or VAT number is missing, or the date
 * range is inverted. OnAction first runs a server pre-check. If that check produces a log, the log
 * is written and Execute stops. Otherwise the server returns the file lines, which are written,
 * read back, Base64-encoded and sent with the InvioFileScadenze action. The resulting messages are
 * then shown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Pellarex.Servizi
{
  using System.Collections.Generic;
  using EstroAF;

  public partial class FlussiAnticipayManager : UIManagerBase
  {
    #region Variabili
    protected ActionViewCommand mServerCommand;
    #endregion

    #region Proprietà

    public FlussiAnticipayManager() : base() { }

    //Entity cast
    public FlussiAnticipayEntity Entity => this.mEntity as FlussiAnticipayEntity;

    #endregion

    #region Eventi
    public override void OnInit()
    {
      base.OnInit();
      mServerCommand = CreateCommand<ActionViewCommand>();
    }

    protected override void OnDataChanged(DataChangedEventArgs e)
    {
      // The end date must fall before the application date. An invalid value is reverted to the
      // old value carried by the change event.
      if (e.Property == "DataFine" && Entity.DataFine >= UserContext.Current.DataApplicazione)
      {
        Entity.DataFine = (DateTime)e.OldValue;
        MessageList ml = new MessageList();
        ml.Add(new MessageItem("Non è possibile impostare una data di fine elaborazione uguale o superiore alla data odierna", MessageType.Warning, "DataFine"));
        ClientCommand.ShowUserMessage(new TextItem("Attenzione"), ml);
      }
    }

    protected override MessageList OnBeforeAction(string action)
    {
      // Base messages are kept, and a null result is replaced so errors can still be added.
      MessageList ml = base.OnBeforeAction(action) ?? new MessageList();

      if (action == "Execute")
      {
        if (string.IsNullOrEmpty(Entity.PathSalvataggioFile))
        {
          ml.Add(new MessageItem("Per procedere è necessario indicare il percorso di salvataggio del file.", MessageType.Error));
        }

        if (string.IsNullOrEmpty(Entity.PartitaIva))
        {
          ml.Add(new MessageItem("Non è possibile creare il file senza impostare la Partita IVA dell'azienda sulla maschera Parametri Azienda.", MessageType.Error));

        }

        if (Entity.DataFine < Entity.DataInizio)
        {
          ml.Add(new MessageItem("La data fine non può essere inferiore alla data inizio", MessageType.Error, "DataFine"));
        }

      }

      return ml;
    }

    protected override void OnAction(string action)
    {
      if (action == "Execute")
      {
        if (ExecuteCheck())
        {
          ResultEntity res = this.mServerCommand.ExecuteAction("Execute", Entity);

          if (res is not null)
          {
            Entity.RigheFileEsportazione = res.Data.Get<List<string>>("RigheFileEsportazione");

            string path = ImpostaFilePath(false);

            //Creazione e lettura del file
            File.WriteAllLines(path, Entity.RigheFileEsportazione, Encoding.UTF8);
            // The saved file is read back as raw bytes, so the server gets exactly what was
            // written, including the byte order mark that Encoding.UTF8 emits.
            byte[] fileBase64 = File.ReadAllBytes(path);

            //invio file al server
            Entity.FileScadenzeBase64 = Convert.ToBase64String(fileBase64);
            ResultEntity res1 = this.mServerCommand.ExecuteAction("InvioFileScadenze", Entity);
            // A null send result ends the action without any message.
            if (res1 is null)
              return;

            MessageList ml = new MessageList();
            if (res1.HasMessages is false)
              ml.Add(new MessageItem("Operazione eseguita con successo", MessageType.Info));
            else
            {
              // Every server message is shown as info, whatever its original type.
              foreach (MessageItem mi in res1.MessageList)
                ml.Add(new MessageItem(mi.Text, MessageType.Info));
            }

            ClientCommand.ShowUserMessage(new TextItem("Operazione terminata"), ml);
          }
        }
      }
    }

    private bool ExecuteCheck()
    {
      ResultEntity resCheck = this.mServerCommand.ExecuteAction("CheckPreImportazione", Entity);

      // Execute stops only when the check returns a result and GeneraFileLog is set. The log lines
      // are taken from Entity.RigheFileLog.
      if (resCheck is not null && Entity.GeneraFileLog)
      {
        string path = ImpostaFilePath(true);

        File.WriteAllLines(path, Entity.RigheFileLog, Encoding.UTF8);

        if (ClientCommand.ShowUserMessage(new TextItem("Si sono verificati degli errori. Aprire il file di log?"), UserMessageButton.YesNo) == UserMessageResult.Yes)
          Process.Start(path);

        return false;
      }

      return true;
    }

    private string ImpostaFilePath(bool log)
    {
      // The name is the VAT number, the application date with its slashes removed, and the last
      // file number plus one. Example: UltimoNrFile 5 gives a suffix of _6.csv, or _6_Log.txt for
      // the log. Separators other than "/" in the culture's short date stay in the name.
      string NomeFile = Entity.PartitaIva + "_" + UserContext.Current.DataApplicazione.ToShortDateString().Replace("/", string.Empty) + "_" + (Entity.UltimoNrFile + 1).ToString();

      if (log)
        NomeFile += "_Log.txt";
      else
        NomeFile += ".csv";

      return Path.Combine(Entity.PathSalvataggioFile, NomeFile);
    }
    #endregion
  }
}
