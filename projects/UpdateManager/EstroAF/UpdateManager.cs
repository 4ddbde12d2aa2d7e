/*
 * Runs an update of an installed system on thread-pool threads and reports progress through the
 * shared Entity (Message, Percentage, PercentageIndeterminate, Action). GetFixInfo first picks a
 * fix: a single local zip, or one offered by the automatic update server. DoActionAsync then acts
 * on Entity.Action, one step per call, and the caller reads Action to decide what to run next. On
 * Execute the fix is downloaded if needed and extracted and checked by AnalizeFixFile, which fills
 * ArchiveDir and the file lists that every later step reads. UpdateInstallation then backs up,
 * stops services, copies files, updates the databases and restarts, and RollbackInstallation runs
 * if any step throws. If the fix carries a newer UpdateManager.exe, the process swaps its own
 * files, saves the database-source selection to XML and relaunches with /RESTART, and the new
 * process reads that selection back.
 */
using Pellarex.EstroAF.Core;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Linq;
using Model = UpdateManager.Model;

namespace Pellarex.EstroAF
{
  /// <summary>
  /// Coordinates the update steps. All state lives in Entity plus the async operation used to post
  /// callbacks back to the caller's context.
  /// </summary>
  public class UpdateManager
  {
    #region Properties
    /// <summary>
    /// Written from pool threads and read by whoever shows progress. Every step reports through its
    /// Message and Percentage fields, so it is the only channel for status.
    /// </summary>
    public UpdateEntity Entity { get; private set; }
    public ILogHelper Log
    {
      get { return mLogHelper; }
    }
    #endregion

    #region Ctor
    /// <summary>
    /// Init runs straight away and logs and reads from Entity, so logHelper must not be null and
    /// the paths and AppConfigDBInfo must already be filled in by the UpdateEntity constructor.
    /// </summary>
    public UpdateManager(ILogHelper logHelper)
    {
      mLogHelper = logHelper;
      Entity = new UpdateEntity();
      Init();
    }
    #endregion

    #region Methods
    /// <summary>
    /// Replaces the whole DBSources list on every call. The query marks every row IsSelected, so
    /// any earlier selection is lost unless LoadDBSourceList is applied afterwards.
    /// </summary>
    public void LoadDBSource()
    {
      // recupero la lista dei dbsources
      DataDB db = DataDBFactory.DBCreate(Entity.AppConfigDBInfo);
      Entity.DBSources = db.ExecuteRead<List<Model.DBSourceEntity>>(
                            "SELECT [IDTenant], [DBSource], [Description], [Server], [Db], [UserID], [Password], cast(1 as bit) as IsSelected " +
                            "FROM [DBSources]");
    }

    /// <summary>
    /// Installs the package at Entity.PackagePath on a pool thread. It posts callback when the
    /// install succeeds and exceptionCallback when it fails, through the operation captured below.
    /// </summary>
    public void InstallPackageAsync
    (
      CancellationToken cancellationToken,
      Action callback,
      Action<Exception> exceptionCallback
    )
    {
      // Created on the calling thread so that UISafePost later runs callbacks in that thread's
      // synchronization context. Each async call overwrites the field, so a second call made
      // before the first finishes makes both post through the newer operation.
      mAsyncOperation = AsyncOperationManager.CreateOperation(null);
      ThreadPoolHelper.QueueUserWorkItem(arg =>
      {
        try
        {
          var engine = new InstallPackageEngine();
          engine.Extension = this.Entity.ExtensionDir;

          ImportPackageDTO dto = PackagesHelper.ReadZipContent(Entity.PackagePath);
          dto.IDTenant = 1;
          dto.ZipFileOnServer = this.Entity.PackagePath;
          dto.AppConfigStringConnection = Entity.AppConfigDBInfo;
          dto.EnableTestPackage = true;

          ResultEntity resultEntity = engine.InstallPackage(dto);
          // The failure is logged first. All engine messages are then written, and only after that
          // does the code throw, so the log holds the full message list before the catch block
          // writes the failure again.
          if (resultEntity.MessageList.HasErrors)
          {
            mLogHelper.Write(string.Format("Aggiornamento package {0} fallito", this.Entity.PackagePath), LogLevel.Error);
          }

          foreach (MessageItem item in resultEntity.MessageList)
          {
            mLogHelper.Write(item.Text, LogLevel.Info);
          }

          if (resultEntity.MessageList.HasErrors)
            throw new Exception(string.Format("Aggiornamento package {0} fallito", this.Entity.PackagePath));

          UISafePost(callback);
        }
        catch (Exception ex)
        {
          mLogHelper.Write(string.Format("Aggiornamento package {0} fallito", this.Entity.PackagePath), LogLevel.Error);
          // The failure state shown is a determinate bar at 1, the failure message and Action set
          // to Noop, so the caller stops issuing further steps.
          Entity.Percentage = 1;
          Entity.PercentageIndeterminate = false;
          Entity.Message = string.Format("Aggiornamento package {0} fallito", this.Entity.PackagePath);
          this.Entity.Action = UpdateActionEnum.Noop;

          UISafePost(exceptionCallback, ex);
        }
      }, null);
    }
    /// <summary>
    /// Performs one step of the update state machine chosen by Entity.Action and reports through
    /// callback. The caller reads Entity.Action afterwards to learn the next step. Example: Update
    /// with no selection, not quiet, becomes SelectDBSources. Once the selection is done, Update
    /// falls into the default case and becomes Execute. Execute then runs the install.
    /// </summary>
    public void DoActionAsync
    (
      CancellationToken cancellationToken,
      Action callback,
      Action<Exception> exceptionCallback
    )
    {
      mAsyncOperation = AsyncOperationManager.CreateOperation(null);
      ThreadPoolHelper.QueueUserWorkItem(arg =>
      {
        try
        {
          // recupero la lista delle aziende
          if (Entity.Action == UpdateActionEnum.Update ||
              Entity.Action == UpdateActionEnum.Restart)
          {
            // Only Update and Restart need the source list. Every other action marks the selection
            // as done so that the selection branch below is skipped.
            LoadDBSource();
          }
          else
          {
            Entity.DBSourceSelected = true;
          }

          // After LoadDBSource every source is selected. LoadDBSourceList clears them all,
          // reapplies the selection saved before the self-restart and sets DBSourceSelected, so a
          // Restart never asks again.
          if (Entity.Action == UpdateActionEnum.Restart)
          {
            // aggiorno la selezione delle dbsource in funzione del file delle selezioni
            LoadDBSourceList();
          }

          if (Entity.Action == UpdateActionEnum.Update &&
              !Entity.DBSourceSelected)
          {
            // richiedo la selezione delle aziende
            if (!Entity.QuietMode)
            {
              Entity.Message = "Aggiornamento in corso, attendere...";
              this.Entity.Action = UpdateActionEnum.SelectDBSources;
              UISafePost(callback);
            }
            else
            {
              // With no user present, every source is selected unless SkipDB is set. GetFixInfo
              // then decides between Execute and Noop, depending on whether it found a fix file to
              // install.
              Entity.Message = "Aggiornamento in quiet mode..";
              if (!Entity.SkipDB)
                Entity.DBSources.ForEach(a => { a.IsSelected = true; });
              Entity.DBSourceSelected = true;
              // GetFixInfo calls its callbacks directly and not through UISafePost, so both are
              // wrapped here. A synchronous throw from GetFixInfo reaches the catch of this
              // method.
              this.GetFixInfo(() =>
              {
                if (!String.IsNullOrEmpty(this.Entity.FixFileName))
                {
                  this.Entity.Action = UpdateActionEnum.Execute;
                }
                else
                {
                  this.Entity.Action = UpdateActionEnum.Noop;
                }
                UISafePost(callback);
              },
              (ex) =>
              {
                UISafePost(exceptionCallback, ex);
              });
            }
          }
          else
          {
            this.Entity.PercentageIndeterminate = false;

            switch (this.Entity.Action)
            {
              case UpdateActionEnum.Execute:
                DownloadAndInstallFix(callback, exceptionCallback, cancellationToken);
                break;
              case UpdateActionEnum.RollbackLastFix:
                RollbackLastFix(callback);
                break;
              case UpdateActionEnum.LoadRollbackFixData:
                LoadRollbackFixData(callback);
                break;
              case UpdateActionEnum.Noop:
                UISafePost(callback);
                break;
              // Any action not listed, such as Update or Restart once sources are selected, or
              // SelectDBSources after the user chose, turns into Execute. The next DoActionAsync
              // call then runs DownloadAndInstallFix.
              default:
                Entity.Message = "Aggiornamento in corso, attendere...";
                this.Entity.Action = UpdateActionEnum.Execute;
                UISafePost(callback);
                break;
            }
          }

        }
        catch (Exception ex)
        {
          // Resets the state the same way as InstallPackageAsync. It also removes the saved
          // selection file and temporary files; errors from that cleanup are swallowed so the
          // original exception is the one reported.
          mLogHelper.Write("Aggiornamento fallito", LogLevel.Error);

          Entity.Percentage = 1;
          Entity.PercentageIndeterminate = false;
          Entity.Message = "Aggiornamento fallito";
          this.Entity.Action = UpdateActionEnum.Noop;
          try
          {
            this.RemoveDBSourceList();
            UpdateHelper.CleanUp(Entity);
          }
          catch (Exception) { }
          UISafePost(exceptionCallback, ex);
        }
      }, null);
    }

    /// <summary>
    /// Runs on the pool thread of DoActionAsync without its own catch, so any failing step aborts
    /// the rollback and lands in the DoActionAsync handler. The steps mirror UpdateInstallation,
    /// but use the restored rollback files as the source.
    /// </summary>
    private void RollbackLastFix(Action callback)
    {
      Entity.Message = "Ripristino fix in corso...";
      Entity.PercentageIndeterminate = true;
      Entity.TotalParts = 100;
      Entity.Percentage = 1;

      // copio i file di Rollback dentro ArchiveDir\Rollback
      UpdateHelper.RestoreRollbackFixFiles(Entity, mLogHelper);

      // analizzo l'archivio con la fix
      AnalizeFixFile();

      //recupero DBSources perchè potevano cambiare
      LoadDBSource();

      // stoppo servizi
      Entity.Message = "Stop dei servizi";
      // Services are stopped and executables killed before CopyFiles, so that the target files are
      // not held open while they are overwritten.
      UpdateHelper.StopServices(Entity, mLogHelper);
      UpdateHelper.KillExe(Entity, mLogHelper);

      // copio i file
      Entity.Message = "Copia dei file";
      UpdateHelper.CopyFiles(Entity, mLogHelper);

      // aggiorno AppConfig
      if (!this.Entity.IsMultiTenant)
      {
        Entity.Message = "Aggiornamento database di configurazione";
        UpdateHelper.RestoreAppConfigDBScript(Entity, mLogHelper);

        // aggiorno i database delle aziende
        Entity.Message = "Aggiornamento delle aziende";
        UpdateHelper.RestoreDBSourcesDBScript(Entity, mLogHelper);
      }

      // aggiorno la versione
      Entity.Message = "Aggiornamento della versione";
      UpdateHelper.UpdateVersion(Entity, mLogHelper);

      // pulisco la tabbella di XmlDeployment
      Entity.Message = "Pulizia XmlDeployment";

      // Only the XmlDeployment cleanup is allowed to fail, and that is logged at Info level. Every
      // other step here propagates its exception.
      try
      {
        UpdateHelper.ClearXmlDeployment(Entity, mLogHelper);
      }
      catch (Exception)
      {
        mLogHelper.Write("Pulizia XmlDeployment in errore, l'errore è stato soppresso", LogLevel.Info);
      }

      // chiudo le sessioni utente
      Entity.Message = "Chiusura sessioni utenti";
      UpdateHelper.ClearUserSession(Entity, mLogHelper);

      // riavvio dei servizi 
      Entity.Message = "Riavvio dei servizi";
      UpdateHelper.StartServices(Entity, mLogHelper);

      // clean-up
      Entity.Message = "Fine operazioni";
      UpdateHelper.CleanUp(Entity);

      Entity.Message = "Ripristino terminato";
      this.Entity.Action = UpdateActionEnum.Noop;
      Entity.PercentageIndeterminate = false;
      Entity.Percentage = 100;

      UISafePost(callback);
    }

    /// <summary>
    /// Entity.FixUrl is set by GetFixInfo only when the server offered a fix, and cleared when a
    /// local zip was found. Its presence alone decides whether to download first.
    /// </summary>
    private void DownloadAndInstallFix
    (
      Action callback,
      Action<Exception> exceptionCallback,
      CancellationToken cancellationToken
    )
    {
      // verifico se devo scaricare la fix 
      if (!String.IsNullOrEmpty(Entity.FixUrl))
      {
        //url valorizzato, scarico la fix
        Entity.Message = "Download della fix dal server degli aggiornamenti...";
        // When the download succeeds, InstallFix runs on the thread of the download callback. When
        // it fails, the error path below reports it, and nothing is installed.
        DownloadFile(cancellationToken,() =>
        {
          InstallFix(cancellationToken, callback, exceptionCallback);
        },
        (ex) =>
        {
          Entity.Percentage = 1;
          Entity.PercentageIndeterminate = false;
          Entity.Message = "Download fix fallito";
          mLogHelper.Write("Download fix fallito", LogLevel.Error);
          mLogHelper.Write(ExceptionHelper.ToString(ex), LogLevel.Error);
          UISafePost(exceptionCallback, ex);
        });
      }
      else
      {
        // url non valorizzato, leggo direttamente nella cartella locale
        InstallFix(cancellationToken, callback, exceptionCallback);
      }
    }

    /// <summary>
    /// Cancellation is checked only on entry. Once AnalizeFixFile starts, the token is not
    /// consulted again and the install runs to its end or to a rollback.
    /// </summary>
    private void InstallFix
    (
      CancellationToken cancellationToken,
      Action callback,
      Action<Exception> exceptionCallback
    )
    {
      if (!cancellationToken.IsCancellationRequested)
      {
        Entity.CanRollback = false;
        Entity.PercentageIndeterminate = false;

        mLogHelper.Write("Inizio aggiornamento", LogLevel.SectionTitle);

        // analizzo la fix
        AnalizeFixFile();


        // AnalizeFixFile clears IsFixValid when the fix version is not compatible. In that case no
        // files are touched and the caller gets the success callback with Action set to Noop.
        if (this.Entity.IsFixValid)
        {
          // A true result means a new UpdateManager process has already been launched with
          // /RESTART. This instance then posts no callback and leaves Action as it is.
          if (!RestartIfNeeded())
          {

            // l'update è partito veramente
            try
            {
              // elimino old UpdateManager
              RemoveOldUpdateManager();

              // Aggiorna installazione
              UpdateInstallation();

              // The version shown is composed from the Major, Minor and Fix numbers that
              // AnalizeFixFile read from versione.txt.
              TextItem notificationTextIt = new TextItem("Sistema aggiornato alla versione {0}", -1,
                UpdateHelper.ComposeVersion(Entity.MajorNumber, Entity.MinorNumber, Entity.FixNumber));
              Entity.Message = notificationTextIt.Text;
              Entity.PercentageIndeterminate = false;
              Entity.TotalParts = 100;
              Entity.Percentage = 100;

              if (Entity.IISRestartFailed)
              {
                Entity.Message = notificationTextIt.Text + Environment.NewLine +
                "ATTENZIONE: non è stato possibile riavviare IIS, procedere con un riavvio manuale.";
              }

              // recupero le release note
              string releaseNoteData = GetReleaseNote() ?? string.Empty;
              // A missing or unreadable release note becomes an empty string, so the notification
              // is always inserted with two text items.
              TextItem releaseNote = new TextItem("{0}", -1, releaseNoteData);

              // The notification insert is inside the try, so a database error here rolls the
              // installation back even though the files and version are already updated.
              AppConfig.InsertNotification
              (
                NotificationType.Info,
                NotificationCategory.Application,
                notificationTextIt,
                releaseNote
              );
            }
            catch (Exception ex)
            {
              // Restores the backed-up files and restarts the services, then reports the failure
              // with the IIS warning appended when IISRestartFailed is set.
              mLogHelper.Write(ExceptionHelper.ToString(ex), LogLevel.Error);

              // rollback installazione
              RollbackInstallation();
              mLogHelper.Write("Rollback dell'installazione eseguito");

              Entity.Percentage = 1;
              Entity.PercentageIndeterminate = false;
              Entity.Message = "Aggiornamento fallito, controllare il log degli errori";

              if (Entity.IISRestartFailed)
              {
                Entity.Message = Entity.Message + Environment.NewLine +
                  "ATTENZIONE: non è stato possibile riavviare IIS, procedere con un riavvio manuale.";
              }

              UISafePost(exceptionCallback, ex);
              return;
            }

            // These steps run outside the try. An exception from ArchiveFixFile therefore goes to
            // the catch of DoActionAsync and not to RollbackInstallation.
            this.Entity.Action = UpdateActionEnum.Noop;
            UpdateHelper.ArchiveFixFile(Entity, mLogHelper);
            mLogHelper.Write("Aggiornamento terminato correttamente", LogLevel.SectionTitle);
            UISafePost(callback);
          }
        }
        else
        {
          // Message keeps the incompatibility text set by AnalizeFixFile. Only the bar is reset.
          Entity.Percentage = 0;
          this.Entity.Action = UpdateActionEnum.Noop;
          UISafePost(callback);
        }

      }
      else
      {
        // Nothing has been extracted or copied at this point, so cleanup and a plain callback are
        // enough.
        mLogHelper.Write("Aggiornamento interrotto da utente, nessuno file è stato cambiato");
        Entity.Message = "Aggiornamento interrotto da utente, nessuno file è stato cambiato";
        this.Entity.Action = UpdateActionEnum.Noop;
        UpdateHelper.CleanUp(Entity);
        UISafePost(callback);
      }
    }

    /// <summary>
    /// Reads ServerFiles\Fix\Segnalazioni.txt. A missing file or any read error gives null, so the
    /// release note can never make the install fail.
    /// </summary>
    private string GetReleaseNote()
    {
      try
      {
        string releaseNoteFilePath = Path.Combine(this.Entity.ServerFilesDir, "Fix", "Segnalazioni.txt");
        if (File.Exists(releaseNoteFilePath))
        {
          return File.ReadAllText(releaseNoteFilePath);
        }
        else
        {
          return null;
        }
      }
      catch (Exception ex)
      {
        mLogHelper.Write("Non è stato possibile leggere il file delle segnalazioni a causa del seguente errore:");
        mLogHelper.Write(ExceptionHelper.ToString(ex));
        return null;
      }
    }

    /// <summary>
    /// The order matters. The backup comes before services stop so that RollbackInstallation has
    /// the originals. Files are copied before the databases and the version are updated. Services
    /// restart only after sessions are cleared. Any throw goes back to InstallFix, which rolls
    /// back.
    /// </summary>
    private void UpdateInstallation()
    {
      // backup dell'installazione (esclude Sql, AppConfig, Estensioni)
      Entity.Message = "Backup dei file da aggiornare";
      UpdateHelper.BackupFiles(Entity, mLogHelper);

      // backup dell'installazione (esclude Sql, AppConfig, Estensioni)
      Entity.Message = "Backup versione.txt";
      UpdateHelper.BackupVersionFile(Entity, mLogHelper);

      // stoppo servizi
      Entity.Message = "Stop dei servizi";
      // Stopping services and killing executables comes before the locked-file check and the
      // removal of obsolete files, which would otherwise find files still in use.
      UpdateHelper.StopServices(Entity, mLogHelper);
      UpdateHelper.KillExe(Entity, mLogHelper);

      // controllo se ci sono file lockati nella cartella temporanea dell'asp.net
      UpdateHelper.CheckLockedFiles(Entity, mLogHelper);
      // elimino i file obsoleti
      UpdateHelper.RemoveObsoleteFiles(Entity, mLogHelper);

      // copio i file
      Entity.Message = "Copia dei file";
      UpdateHelper.CopyFiles(Entity, mLogHelper);

      // With SkipDB set, the AppConfig and company databases are left alone, but files, version
      // and services are still processed.
      if (!this.Entity.SkipDB)
      {
        // aggiorno AppConfig
        Entity.Message = "Aggiornamento database di configurazione";
        UpdateHelper.UpdateAppConfig(Entity, mLogHelper);

        // aggiorno i database delle aziende
        Entity.Message = "Aggiornamento delle aziende";
        UpdateHelper.UpdateDBSources(Entity, mLogHelper);
      }
      else
      {
        mLogHelper.Write("Aggiornamento di AppConfig e delle aziende non è stato eseguito perchè l'opzione SkipDB è attiva");
      }

      // aggiorno la versione
      Entity.Message = "Aggiornamento della versione";
      UpdateHelper.UpdateVersion(Entity, mLogHelper);

      // Prova a pulire XmlDeployment
      SafeCleanXmlDeployment();

      // Prova a pulire WebReleasedToken
      SafeCleanWebReleasedToken();

      // chiudo le sessioni utente
      Entity.Message = "Chiusura sessioni utenti";
      UpdateHelper.ClearUserSession(Entity, mLogHelper);

      // Also catches its own errors, so a problem with the IIS binding never blocks the service
      // restart.
      AddIISBindingHTTPS();

      // riavvio dei servizi 
      Entity.Message = "Riavvio dei servizi";
      UpdateHelper.StartServices(Entity, mLogHelper);

      // copia i file di backup
      Entity.Message = "Copia dei file di backup";
      // The backup copies are saved after services restart. An exception here still goes to the
      // rollback in InstallFix.
      UpdateHelper.SaveBackupFiles(Entity, mLogHelper);

      // clean-up
      Entity.Message = "Fine operazioni";
      UpdateHelper.CleanUp(Entity);
    }

    /// <summary>
    /// Looks for the site named "default web site", compared case-insensitively. If it has exactly
    /// one https binding, that binding uses host name equal to this machine's DNS name and IP "*",
    /// a second binding with empty host is added through appcmd. Example: the only binding is
    /// *:443:SRV01 on machine SRV01, so *:443: is added. With zero bindings or two or more, nothing
    /// changes.
    /// </summary>
    private void AddIISBindingHTTPS()
    {
      mLogHelper.Write("Controllo del Binding HTTPS", LogLevel.SectionTitle);
      try
      {
        var deafulteWebSite = IISConfigHelper.GetSites().FirstOrDefault(x => x.Name.ToLower() == @"default web site");
        if (deafulteWebSite != null)
        {
          mLogHelper.Write("default web site trovato");
          var httpsSiteBindings = deafulteWebSite.Bindings.Where(x => x.Protocol == IISConfigHelper.ProtocolEnum.https);
          if (httpsSiteBindings.Count() > 1)
          {
            //Si presume che esista almeno un binding:
            //*:443:nomemacchina
            //Se esistono 2 bidings HTTPS non fa nulla
            return;
          }
          var httpsSiteBinding = httpsSiteBindings.FirstOrDefault();
          if (httpsSiteBinding != null && httpsSiteBinding.HostName.ToLower() == Dns.GetHostName().ToLower() && httpsSiteBinding.IpAddress == @"*")
          {
            mLogHelper.Write("Esiste HostName con lo stesso nome macchina e l'ipaddress impostato ad *");

            // protocol='{0}' takes the enum's ToString name. The host part of bindingInformation
            // is left empty, so the new binding answers on port 443 for any host name.
            string args = string.Format("set site /site.name:\"Default Web Site\" /+bindings.[protocol='{0}',bindingInformation='*:443:']"
            , IISConfigHelper.ProtocolEnum.https);

            // The trailing space after appcmd.exe is what separates the executable from args when
            // the two strings are joined on the next lines.
            var fileToExecute = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), @"inetsrv\appcmd.exe ");

            mLogHelper.Write("Lancio il commando per creare il nuovo binding");
            var result = ProcessHelper.ExecuteCmdWithOutputLog(fileToExecute + args);
            // A non-zero exit code is only logged as a warning, and the update goes on.
            if (result.ExitCode != 0)
            {
              mLogHelper.Write("Rimozione del Binding HTTPS fallita, l'esecuzione continua!", LogLevel.Warning);
              mLogHelper.Write(string.Format("exit code diverso da zero - {0}", result.ExitCode));
            }
          }
        }
      }
      catch (Exception ex)
      {
        mLogHelper.Write("Rimozione del Binding HTTPS fallita, l'esecuzione continua!", LogLevel.Warning);
        mLogHelper.Write("Errore: " + ExceptionHelper.ToString(ex));
      }
    }

    /// <summary>
    /// Runs after UpdateVersion. A failure is logged as a warning and does not cause a rollback.
    /// </summary>
    private void SafeCleanXmlDeployment()
    {
      Entity.Message = "Pulizia XmlDeployment";
      try
      {
        UpdateHelper.ClearXmlDeployment(Entity, mLogHelper);
      }
      catch (Exception ex)
      {
        mLogHelper.Write("Pulizia tabelle deployment fallita, l'esecuzione continua senza generare rollback!", LogLevel.Warning);
        mLogHelper.Write("Errore: " + ExceptionHelper.ToString(ex));
      }
    }

    /// <summary>
    /// Same contract as SafeCleanXmlDeployment, applied to the WebReleasedToken table.
    /// </summary>
    private void SafeCleanWebReleasedToken()
    {
      Entity.Message = "Pulizia WebReleasedToken";
      try
      {
        UpdateHelper.ClearWebReleasedToken(Entity, mLogHelper);
      }
      catch (Exception ex)
      {
        mLogHelper.Write("Pulizia tabella WebReleasedToken fallita, l'esecuzione continua senza generare rollback!", LogLevel.Warning);
        mLogHelper.Write("Errore: " + ExceptionHelper.ToString(ex));
      }
    }

    /// <summary>
    /// Checks whether the fix carries UpdateManager.exe or its config at its root. If either
    /// differs from the installed copy, the current files are swapped with the ones from
    /// ArchiveDir, the database-source selection is saved and a new process is launched, and the
    /// method returns true. Otherwise it returns false and the install goes on in this process.
    /// </summary>
    private bool RestartIfNeeded()
    {
      mLogHelper.Write("Assembly UpdateManager", LogLevel.SectionTitle);
      Entity.Message = "Ricerca aggiornamento UpdateManager...";
      Entity.PercentageIndeterminate = true;

      // cerco l'EXE/CONFIG old
      List<FileEntry> ufe =
        this.Entity.ApplicationFiles.Where(a => a.Name.ToLower() == "UpdateManager.exe".ToLower() ||
                      a.Name.ToLower() == "UpdateManager.exe.config".ToLower()).ToList();


      if (ufe.Count > 0)
      {
        // Lists the installed files while excluding ServerFiles, Extensions, Log and Fix, so that
        // only copies of UpdateManager in the installation tree are compared.
        List<FileEntry> entries =
          Pellarex.EstroAF.Core.SetupHelper.GetFileEntries(Entity.InstallationDir, new List<string>
        {
          this.Entity.ServerFilesDir,
          this.Entity.ExtensionDir,
          Path.Combine(this.Entity.ServerFilesDir, "Log"),
          Path.Combine(this.Entity.ServerFilesDir, "Fix")
        }, new List<string>());

        List<FileEntry> oldExeFiles = entries.Where(a => a.RelativeFileName.ToLower() == "UpdateManager.exe".ToLower()).ToList();
        List<FileEntry> oldConfigFiles = entries.Where(a => a.RelativeFileName.ToLower() == "UpdateManager.exe.config".ToLower()).ToList();

        List<FileEntry> newExeFiles = ufe.Where(a => a.Name.ToLower() == "UpdateManager.exe".ToLower()).ToList();
        List<FileEntry> newConfigFiles = ufe.Where(a => a.Name.ToLower() == "UpdateManager.exe.config".ToLower()).ToList();

        List<FileEntry> exeFilesToUpdate = new List<FileEntry>();
        // The comparison runs only when the fix holds exactly one exe, and the same holds for the
        // config below. With zero or several, that file counts as unchanged.
        if (newExeFiles.Count == 1)
        {
          exeFilesToUpdate = Pellarex.EstroAF.Core.SetupHelper.CompareFiles(newExeFiles, oldExeFiles);
        } 

        List<FileEntry> configFilesToUpdate = new List<FileEntry>();
        if (newConfigFiles.Count == 1)
        {
          configFilesToUpdate = Pellarex.EstroAF.Core.SetupHelper.CompareFiles(newConfigFiles, oldConfigFiles);
        }
        if (exeFilesToUpdate.Count > 0 ||
            configFilesToUpdate.Count > 0)
        {
          // aggiorno EXE/CONFIG

          // rirpistino lo stato della selezione dei dbsources
          SaveDBSourceList();

          Entity.PercentageIndeterminate = false;
          Entity.TotalParts = 100;
          Entity.Percentage = 100;

          string fileSource = null;
          string fileDest = null;

          // The running file is renamed to Name_OLD, after any previous _OLD file is deleted, and
          // the new file is moved into its place. Renaming instead of overwriting lets the swap go
          // through while this process runs from that exe. RemoveOldUpdateManager deletes the _OLD
          // files on the next run.
          if (exeFilesToUpdate.Count == 1)
          {
            fileSource = Path.Combine(this.Entity.InstallationDir, exeFilesToUpdate[0].Name);
            if (File.Exists(Path.Combine(this.Entity.ArchiveDir, exeFilesToUpdate[0].Name)))
            {
              fileDest = Path.Combine(this.Entity.InstallationDir, string.Format("{0}_OLD", exeFilesToUpdate[0].Name));

              // cancello il vecchio file se esiste
              if (File.Exists(fileDest))
                File.Delete(fileDest);

              Pellarex.EstroAF.Core.SetupHelper.FileMove(fileSource, fileDest);
              Pellarex.EstroAF.Core.SetupHelper.FileMove(Path.Combine(this.Entity.ArchiveDir, exeFilesToUpdate[0].Name), fileSource);
              mLogHelper.Write("UpdateManager assembly aggiornato");
            }
          }

          if (configFilesToUpdate.Count == 1)
          {
            fileSource = Path.Combine(this.Entity.InstallationDir, configFilesToUpdate[0].Name);

            if (File.Exists(Path.Combine(this.Entity.ArchiveDir, configFilesToUpdate[0].Name)))
            {
              fileDest = Path.Combine(this.Entity.InstallationDir, string.Format("{0}_OLD", configFilesToUpdate[0].Name));

              // cancello il vecchio file se esiste
              if (File.Exists(fileDest))
                File.Delete(fileDest);

              Pellarex.EstroAF.Core.SetupHelper.FileMove(fileSource, fileDest);
              Pellarex.EstroAF.Core.SetupHelper.FileMove(Path.Combine(this.Entity.ArchiveDir, configFilesToUpdate[0].Name), fileSource);
              mLogHelper.Write("UpdateManager config aggiornato");
            }
          }

          // rischedulo l'operazione
          fileSource = Path.Combine(this.Entity.InstallationDir, @"UpdateManager.exe");
          // elimino la cartella di Archivio
          Pellarex.EstroAF.Core.SetupHelper.FolderDelete(this.Entity.ArchiveDir);

          mLogHelper.Write("Riavvio UpdateManager...");
          // Example: FixFileName C:\SF\Fix\4.1.7.zip gives /RESTART "C:\SF\Fix\4.1.7.zip". Outside
          // quiet mode these are the only arguments passed on.
          string cmdArguments = String.Format("{0} \"{1}\"", "/RESTART", Entity.FixFileName);

          var args = Environment.GetCommandLineArgs();
          // Rebuilds the original command line. /INSTALLLASTFIX is dropped and /UPDATE is replaced
          // by the restart arguments. A /LOGPATH= value without quotes gets quoted, the entry
          // equal to the exe path is dropped, and anything else is kept. Example: [exe, /UPDATE,
          // /LOGPATH=C:\L] gives /RESTART "…zip" /LOGPATH="C:\L".
          if (this.Entity.QuietMode)
          {
            // devo ripristinare gli stessi argomenti usati per lanciare UpdateManager
            List<string> lstCmd = new List<string>();
            foreach (string arg in args)
            {
              mLogHelper.Write("arg: " + arg);
              switch (arg.ToUpper())
              {
                case "/INSTALLLASTFIX":
                  break;
                case "/UPDATE":
                  lstCmd.Add(cmdArguments); // questo già contiene il restart oltre al path della fix
                  break;
                default:
                  // Replace acts on every '=' in the argument, and StartsWith is case-sensitive
                  // here while the switch above compares upper case.
                  if (arg.StartsWith("/LOGPATH=") && !arg.Contains("\""))
                  {
                    lstCmd.Add(arg.Replace("=", "=\"") + "\"");
                  }
                  else
                  {
                    if (arg.ToLower() != fileSource.ToLower())
                    {
                      lstCmd.Add(arg);
                    }
                  }
                  break;
              }
            }
            cmdArguments = String.Join(" ", lstCmd.ToArray());
          }
          mLogHelper.Write("args: " + cmdArguments);
          // The new process is started with the installation folder as its working directory. This
          // instance then returns true and InstallFix does nothing further.
          ProcessHelper.RunProcess(fileSource, this.Entity.InstallationDir, cmdArguments);

          return true;
        }

        mLogHelper.Write("Exe/Config UpdateManager non necessita aggiornamento");
      }
      else
      {
        mLogHelper.Write("Exe/Config UpdateManager non presente nella fix");
      }

      Entity.PercentageIndeterminate = false;
      return false;
    }

    /// <summary>
    /// Deletes the Name_OLD exe and config left behind when RestartIfNeeded swapped in a newer
    /// UpdateManager. Missing files are skipped.
    /// </summary>
    private void RemoveOldUpdateManager()
    {
      // elimino eseguibile
      var updateManagerOldExeFilePath = Path.Combine(this.Entity.InstallationDir, string.Format("{0}_OLD", "UpdateManager.exe"));
      if (File.Exists(updateManagerOldExeFilePath))
      {
        mLogHelper.Write("Rimozione vecchio eseguibile di UpdateManager");
        File.Delete(updateManagerOldExeFilePath);
      }

      var updateManagerOldConfigFilePath = Path.Combine(this.Entity.InstallationDir, string.Format("{0}_OLD", "UpdateManager.exe.config"));
      if (File.Exists(updateManagerOldConfigFilePath))
      {
        mLogHelper.Write("Rimozione vecchio config di UpdateManagerfile");
        File.Delete(updateManagerOldConfigFilePath);
      }
    }

    /// <summary>
    /// Extracts the fix unless Action is Restart or RollbackLastFix, which reuse the
    /// Entity.ArchiveDir already set. It then reads the version and checks compatibility, and on
    /// success fills the file lists used by every later step. An invalid versione.txt throws. An
    /// incompatible version clears IsFixValid and deletes the extraction folder.
    /// </summary>
    private void AnalizeFixFile()
    {
      if (this.Entity.Action != UpdateActionEnum.Restart &&
        this.Entity.Action != UpdateActionEnum.RollbackLastFix)
      {
        Entity.Message = "Estrazione della fix...";
        Entity.PercentageIndeterminate = true;

        mLogHelper.Write("FixFileName: " + this.Entity.FixFileName, LogLevel.Info);

        // estrazione in Fix\Archivio\{FixFileName without extension}_yyyyMMddHHmmss
        string archiveDir = Path.Combine(Path.Combine(this.Entity.ServerFilesDir, @"Fix"), "Archivio");

        string nomePacco = Path.GetFileName(this.Entity.FixFileName);
        // The folder name is the zip name with ".zip" removed, matched case-sensitively and
        // anywhere in the name, plus a 14-digit local timestamp. Example: 4.1.7.zip gives
        // Archivio\4.1.7_ followed by the timestamp, so repeated extractions never collide.
        string arcDir = string.Format("{0}_{1}", nomePacco.Replace(".zip", string.Empty),
            DateTime.Now.ToString("yyyyMMddHHmmss"));
        archiveDir = Path.Combine(archiveDir, arcDir);
        mLogHelper.Write(string.Format("Estrazione del file di fix in {0}", archiveDir), LogLevel.Info);

        Directory.CreateDirectory(archiveDir);

        UnzipFixFile(archiveDir);

        // ArchiveDir is assigned only after the unzip succeeds. A failed extraction leaves the
        // previous value in place.
        this.Entity.ArchiveDir = archiveDir;
      }

      Entity.PercentageIndeterminate = false;
      Entity.TotalParts = 100;
      Entity.Percentage = 1;

      // leggo il file della versione
      string[] linee = File.ReadAllLines(Path.Combine(this.Entity.ArchiveDir, "versione.txt"));

      // raccolgo le informazioni sulla versione
      if (linee == null || linee.Length == 0 || String.IsNullOrEmpty(linee[0].Trim()))
      {
        // non è un file nel formato corretto
        throw new Exception("Il file di versione nella fix non è valido");
      }

      int major = int.MinValue;
      int minor = int.MinValue;
      int fix = int.MinValue;

      // Out parameters are always assigned by the call, so the int.MinValue test below catches a
      // bad version only as far as ExtractVersionFromText writes int.MinValue for a part it cannot
      // read.
      UpdateHelper.ExtractVersionFromText(linee[0].Trim(), out major, out minor, out fix);

      // controllo la validità dei numeri di versione
      if (major == int.MinValue || minor == int.MinValue || fix == int.MinValue)
      {
        // non è un file nel formato corretto
        throw new Exception("Il file di versione nella fix non è valido, numero versione non valido");
      }

      this.Entity.MajorNumber = major;
      this.Entity.MinorNumber = minor;
      this.Entity.FixNumber = fix;

      Entity.Percentage = 33;

      // A rollback skips the compatibility check. ApplicationFiles excludes the Extensions,
      // inetpub and Sql subfolders, and each of those gets its own list.
      if (UpdateHelper.CheckVersions(this.Entity) ||
          this.Entity.Action == UpdateActionEnum.RollbackLastFix)
      {
        Entity.Percentage = 66;
        this.Entity.ApplicationFiles = Pellarex.EstroAF.Core.SetupHelper.GetFileEntries(this.Entity.ArchiveDir, new List<string> { "Extensions", "inetpub", "Sql" }, new List<string>());
        this.Entity.ExtensionFiles = Pellarex.EstroAF.Core.SetupHelper.GetFileEntries(Path.Combine(this.Entity.ArchiveDir, "Extensions"));
        this.Entity.AppServerFiles = Pellarex.EstroAF.Core.SetupHelper.GetFileEntries(Path.Combine(this.Entity.ArchiveDir, "inetpub"));
        this.Entity.SqlFiles = Pellarex.EstroAF.Core.SetupHelper.GetFileEntries(Path.Combine(this.Entity.ArchiveDir, "Sql"));

        var appServerBin = Directory.GetFiles(Path.Combine(this.Entity.AppServerDir, "bin"))
        .Select(a => Path.GetFileName(a).ToLower()).ToList();

        // Root-level fix files whose name already exists in AppServerDir\bin, compared
        // case-insensitively. Example: Core.dll at the fix root and core.dll in bin, so Core.dll
        // is included.
        this.Entity.AppServerBinFiles =
          this.Entity.ApplicationFiles
          .Where(a => Path.GetDirectoryName(a.RelativeFileName) == "" && appServerBin.Contains(a.Name.ToLower())).ToList();
      }
      else
      {
        // Errors from deleting the unused folder are ignored, and Percentage still ends at 100
        // below.
        Entity.Message = "La versione della fix non è compatibile con la versione dell'applicativo";
        this.Entity.IsFixValid = false;

        // cancello la cartella di estrazione che non usa
        try
        {
          Pellarex.EstroAF.Core.SetupHelper.FolderDelete(this.Entity.ArchiveDir);
        }
        catch (Exception) { }
      }

      Entity.Percentage = 100;
    }

    /// <summary>
    /// Only a FileFormatException deletes the zip, so that a later GetLocalFixFile will not pick up
    /// the corrupted file again. The bare throw keeps the original stack trace. Other errors leave
    /// the zip in place.
    /// </summary>
    private void UnzipFixFile(string archiveDir)
    {
      try
      {
        ZipHelper.Unzip(this.Entity.FixFileName, archiveDir);
      }
      catch (FileFormatException)
      {
        SafeDeleteCorruptedZipFile();
        throw;
      }
    }

    /// <summary>
    /// Errors from logging or deleting are swallowed so that the format exception being rethrown is
    /// the one the caller sees.
    /// </summary>
    private void SafeDeleteCorruptedZipFile()
    {
      try
      {
        mLogHelper.Write(String.Format("Cancellazione file ZIP corrotto {0}", this.Entity.FixFileName), LogLevel.Warning);
        Pellarex.EstroAF.Core.SetupHelper.FileDelete(this.Entity.FixFileName);
      }
      catch { }
    }

    #region DBSources file Management
    /// <summary>
    /// Clears every selection, then marks the sources listed in the saved XML. Entries with
    /// idtenant match on tenant plus dbsource, and older entries match on their name attribute
    /// alone. With SkipDB nothing is selected. The file is deleted after reading, so it applies to
    /// one restart only. DBSourceSelected is set even when the file is missing.
    /// </summary>
    private void LoadDBSourceList()
    {
      string dbSourcesFilePath = GetDBSourcesFilePath();
      mLogHelper.Write(String.Format("Recupero lista dei DBSource da {0}", dbSourcesFilePath));
      Entity.DBSources.ForEach(a => { a.IsSelected = false; });
      if (File.Exists(dbSourcesFilePath))
      {
        //succede se non ho selezionato DBSource
        if (!Entity.SkipDB)
        {
          foreach (XElement dbElem in XElement.Load(dbSourcesFilePath).Elements("db"))
          {
            Model.DBSourceEntity dbsource =
             Entity.DBSources.FirstOrDefault(a => dbElem.Attribute("idtenant") != null ?
               a.IdTenant == dbElem.GetAttributeValue<int>("idtenant") && a.DBSource == dbElem.GetAttributeValue<string>("dbsource") :
               a.DBSource == dbElem.GetAttributeValue<string>("name"));
            if (dbsource != null)
              dbsource.IsSelected = true;
          }
        }

        RemoveDBSourceList();
      }
      else
      {
        mLogHelper.Write("File dei dbsources selezionati non presente", LogLevel.Warning);
      }
      Entity.DBSourceSelected = true;
    }

    /// <summary>
    /// Writes only the selected sources, each as &lt;db idtenant=… dbsource=…/&gt; under
    /// &lt;dbsources&gt;, which is the format LoadDBSourceList reads back in the restarted process.
    /// </summary>
    private void SaveDBSourceList()
    {
      XElement doc = XElement.Parse("<dbsources />");

      IEnumerable<Model.DBSourceEntity> selectedDbSources = Entity.DBSources.Where(a => a.IsSelected);
      foreach (Model.DBSourceEntity dbEntity in selectedDbSources)
        doc.Add(new XElement("db", new XAttribute("idtenant", dbEntity.IdTenant), new XAttribute("dbsource", dbEntity.DBSource)));

      string dbSourcesFile = GetDBSourcesFilePath();

      //cancello il file se esiste
      if (File.Exists(dbSourcesFile))
        File.Delete(dbSourcesFile);

      doc.Save(dbSourcesFile);

      mLogHelper.Write(String.Format("Lista DBSources salvata in {0}", dbSourcesFile), LogLevel.Info);
    }

    private void RemoveDBSourceList()
    {
      string dbSourcesFile = GetDBSourcesFilePath();
      mLogHelper.Write(String.Format("Rimozione della lista DBSources {0}", dbSourcesFile));
      if (File.Exists(dbSourcesFile))
        File.Delete(dbSourcesFile);
    }

    /// <summary>
    /// Save, load and remove all use this one fixed path under the application data folder, so the
    /// restarted process finds the file written before the relaunch. The folder is created if it is
    /// missing.
    /// </summary>
    private static string GetDBSourcesFilePath()
    {
      string appDataPath = SystemHelper.GetAppDataFolder();
      string programDataPath = Path.Combine(appDataPath, "PellaRex");

      Pellarex.EstroAF.Core.SetupHelper.FolderCreate(programDataPath, FolderCreateEnum.SkipIfExists);

      return Path.Combine(programDataPath, "UpdateManagerDBSources.xml");
      #endregion
    }


    /// <summary>
    /// Both select methods change whatever list LoadDBSource last loaded, in place. A later
    /// LoadDBSource call replaces that list.
    /// </summary>
    public void SelectAllDBSources()
    {
      Entity.DBSources.ForEach(a => { a.IsSelected = true; });
    }

    public void UnselectAllDBSources()
    {
      Entity.DBSources.ForEach(a => { a.IsSelected = false; });
    }

    /// <summary>
    /// Services are restarted after the restore, because UpdateInstallation stops them before
    /// copying.
    /// </summary>
    private void RollbackInstallation()
    {
      UpdateHelper.Rollback(Entity, mLogHelper);
      UpdateHelper.StartServices(Entity, mLogHelper);
    }

    private void LoadRollbackFixData(Action callback)
    {
      UpdateHelper.LoadRollbackFixData(Entity, mLogHelper);
      UISafePost(callback);
    }

    /// <summary>
    /// Sets the AppConfig connection string and the ServerFilesPath and SearchEstroDllPath
    /// overrides from Entity first. It then reads the application and AppConfig versions and the
    /// command timeout, so that calls afterwards which go through ConfigurationManager use those
    /// values.
    /// </summary>
    private void Init()
    {
      mLogHelper.Write("Inizializzazione", LogLevel.SectionTitle);

      mLogHelper.Write(String.Format("Installazione: {0}", Entity.InstallationDir));
      mLogHelper.Write(String.Format("ServerFiles: {0}", Entity.ServerFilesDir));
      mLogHelper.Write(String.Format("Extensions: {0}", Entity.ExtensionDir));
      mLogHelper.Write(String.Format("AppConfig DBInfo: {0}", Entity.AppConfigDBInfo != null ? "definito" : "non definito"));

      ConfigurationManager.ConnectionStrings.SetOverride("AppConfig", DataDBFactory.DBCreate(Entity.AppConfigDBInfo).ConnectionString);
      ConfigurationManager.AppSettings.SetOverride("ServerFilesPath", Entity.ServerFilesDir);
      ConfigurationManager.AppSettings.SetOverride("SearchEstroDllPath", Entity.SearchEstroDllPath);

      // Leggo le informazioni sulla versione corrente
      Entity.ApplicationVersion = VersionHelper.GetMajorMinorBuild(VersionHelper.ReadApplicationRelease());
      Entity.AppConfigVersion = VersionHelper.GetMajorMinorBuild(VersionHelper.ReadAppConfigReleaseDatabase(null));

      Entity.CommandTimeout = UpdateHelper.ReadCommadTimeout(Entity, mLogHelper);

      mLogHelper.Write(String.Format("Versione applicazione: {0}", this.Entity.ApplicationVersion));
      mLogHelper.Write(String.Format("Versione AppConfig: {0}", this.Entity.AppConfigVersion));
      mLogHelper.Write(String.Format("CommandTimeout: {0}", Entity.CommandTimeout));
    }

    /// <summary>
    /// A single zip in ServerFiles\Fix means an offline install: FixFileName is set, FixUrl is
    /// cleared and callback runs synchronously. Otherwise the tenant-1 parameters decide. With
    /// AutomaticUpdate off it reports that there is no fix. With it on, the server is queried
    /// asynchronously and FixFileName and FixUrl are set only when it returns a Fix version.
    /// </summary>
    public void GetFixInfo(Action callback, Action<Exception> exceptionCallback)
    {
      mLogHelper.Write("Recupero delle informazioni sulla fix", LogLevel.SectionTitle);

      string TextHyperlinkMessage = Environment.NewLine + "Visualizza la releasenote della fix";
      #region Versione Offline
      var fixFile = this.GetLocalFixFile();
      if (!String.IsNullOrEmpty(fixFile))
      {
        //sono in installazione offline
        //imposto HyperlinkMessage per far comparire link per aprire le releaseNote
        this.Entity.HyperlinkMessage = TextHyperlinkMessage;
        this.Entity.FixFileName = fixFile;
        this.Entity.Message = String.Format("La fix {0} è pronta per l'installazione", Path.GetFileNameWithoutExtension(fixFile));

        mLogHelper.Write(String.Format("Al path {0} è presente il file {1}", Path.GetDirectoryName(fixFile), Path.GetFileName(fixFile)));

        this.Entity.FixUrl = null;
        callback();
        return;
      }
      #endregion

      ParameterEntity parameterEntity = null;

      try
      {
        parameterEntity = AppConfig.GetParameter(1);
        // Only a quiet launch with InstallLastFix changes the parameters. With CloudAutoUpdate it
        // forces AutomaticUpdate on and IdTenant -666, and otherwise IdTenant is set to 1.
        if (this.Entity.QuietMode && this.Entity.InstallLastFix)
        {
          mLogHelper.Write("Lancio da TaskScheduler", LogLevel.Info);
          mLogHelper.Write("AutomaticUpdate = " + (parameterEntity.AutomaticUpdate ? "True" : "False"));
          if (Entity.CloudAutoUpdate)
          {
            mLogHelper.Write("Aggiornamento automatico dell'installazione Cloud, imposto AutomaticUpdate = True ed IdTenant = -666");
            parameterEntity.AutomaticUpdate = true;
            parameterEntity.IdTenant = -666;
          }
          else
          {
            parameterEntity.IdTenant = 1;
          }
        }
      }
      catch (Exception)
      {
        mLogHelper.Write("Lettura parametri da AppConfig fallita:", LogLevel.Error);
        throw;
      }

      #region Versione Automatic Update
      if (parameterEntity.AutomaticUpdate)
      {
        // abilitati gli automatic Update
        mLogHelper.Write("Lettura informazioni della fix dal server degli update automatici ");
        AutomaticUpdatesEngine engine = new AutomaticUpdatesEngine();

        // A configured timeout of 0 falls back to 300. The value is stored in Entity.Timeout, and
        // DownloadFile passes it to the download.
        int updateTimeout = parameterEntity.AutomaticUpdateTimeout == 0 ? 300 : parameterEntity.AutomaticUpdateTimeout;

        Exception exception = null;

        try
        {
          // recupero la release da scaricare
          this.Entity.Message = "Collegamento al server degli aggiornamenti...";
          engine.GetFixInfoEntityAsync(parameterEntity, updateTimeout,
            (fixInfoEntity) =>
            {
              // ho la risposta dal server

              this.Entity.Timeout = updateTimeout;
              VersionEnum versionType = VersionEnum.Nothing;

              if (fixInfoEntity != null)
              {
                versionType = engine.CheckFixInfoEntityVersion(fixInfoEntity);
              }

              // Anything other than VersionEnum.Fix, including a null reply, leaves FixFileName
              // and FixUrl unchanged. The caller still gets the success callback.
              if (versionType == VersionEnum.Fix)
              {
                this.Entity.HyperlinkMessage = TextHyperlinkMessage;
                mLogHelper.Write(String.Format("La fix {0} è disponibile per il download", fixInfoEntity.Version), LogLevel.Info);
                this.Entity.Message = String.Format("La fix {0} è disponibile per il download", fixInfoEntity.Version);
                this.Entity.FixFileName = GetLocalFileForDownloadFix(fixInfoEntity.Version);
                this.Entity.FixUrl = fixInfoEntity.Url;
              }
              else
              {
                mLogHelper.Write("Nessuna fix è disponibile per il download");
                this.Entity.Message = "Nessuna fix è disponibile per il download";
              }

              callback();
            },
            (ex) =>
            {
              this.Entity.Action = UpdateActionEnum.Noop;
              exceptionCallback(ex);
            });

        }
        catch (InvalidLicenseException ex)
        {
          this.Entity.Action = UpdateActionEnum.Noop;
          Entity.Message = "Recupero licenza fallito";
          mLogHelper.Write(String.Format("Recupero licenza fallito: {0}", ex.Message), LogLevel.Error);
          mLogHelper.Write(ExceptionHelper.ToString(ex), LogLevel.Error);
          throw;
        }
        catch (Exception ex)
        {
          this.Entity.Action = UpdateActionEnum.Noop;
          this.Entity.Message = "Operazione interrotta a causa di un errore inaspettato";
          mLogHelper.Write(string.Format("La ricerca dell'ultima fix online è andata in errore"), LogLevel.Error);
          mLogHelper.Write(ExceptionHelper.ToString(ex), LogLevel.Error);
          throw;
        }
        if (exception != null)
          throw exception;
      }
      #endregion
      #region Versione Automatic Update non abilitato
      else
      {
        mLogHelper.Write("Aggiornamenti automatici non abilitati");
        mLogHelper.Write("In locale non è presente una fix da installare");
        Entity.Message = "Nessuna fix da applicare";
        callback();
      }
      #endregion
    }

    /// <summary>
    /// Example: version 4.1.7 gives ServerFiles\Fix\4.1.7.zip. This is the download target, and
    /// once it is the only zip there a later GetFixInfo takes it as an offline fix.
    /// </summary>
    private string GetLocalFileForDownloadFix(string fixNumber)
    {
      string fixesDir = Path.Combine(this.Entity.ServerFilesDir, "Fix");
      return Path.Combine(fixesDir, fixNumber + ".zip");
    }

    #region Download file
    /// <summary>
    /// Downloads Entity.FixUrl into Entity.FixFileName with an indeterminate bar. If the token is
    /// already cancelled no download starts, and neither callback is invoked.
    /// </summary>
    public void DownloadFile(CancellationToken cancellationToken, Action callback, Action<Exception> exceptionCallback)
    {
      mLogHelper.Write("Download della fix", LogLevel.SectionTitle);
      global::UpdateManager.RestBinaryFileParams binaryParams = new global::UpdateManager.RestBinaryFileParams()
      {
        Url = this.Entity.FixUrl,
        Timeout = this.Entity.Timeout
      };

      Entity.TotalParts = 100;
      Entity.Percentage = 1;
      Entity.PercentageIndeterminate = true;

      global::UpdateManager.RestBinaryFileProxy proxy = new global::UpdateManager.RestBinaryFileProxy();

      if (!cancellationToken.IsCancellationRequested)
        BinaryFileEntity.DownloadAsync(this.Entity.FixFileName, proxy, binaryParams,
        () =>
        {
          mLogHelper.Write(String.Format("Fix scaricata in {0}", this.Entity.FixFileName));
          callback();
        },
        exceptionCallback);
    }
    #endregion


    /// <summary>
    /// Creates the Fix folder tree if it is missing. Zero zips or more than one return null, which
    /// sends GetFixInfo on to the server lookup.
    /// </summary>
    private string GetLocalFixFile()
    {
      string fixesDir = Path.Combine(this.Entity.ServerFilesDir, "Fix");

      Pellarex.EstroAF.Core.SetupHelper.FolderCreate(fixesDir, Pellarex.EstroAF.Core.FolderCreateEnum.CreateTree);
      string[] localfiles = Directory.GetFiles(fixesDir, "*.zip");

      if (localfiles.Length == 1)
        return localfiles.First();
      else
        return null;
    }

    /// <summary>
    /// Returns ServerFiles\Fix\&lt;fix&gt;.zip whether or not the file exists. Only the folder is
    /// created.
    /// </summary>
    public string GetSpecificLocalFixFile(string fix)
    {
      string fixesDir = Path.Combine(this.Entity.ServerFilesDir, "Fix");

      Pellarex.EstroAF.Core.SetupHelper.FolderCreate(fixesDir, Pellarex.EstroAF.Core.FolderCreateEnum.CreateTree);
      return Path.Combine(fixesDir, string.Format("{0}.zip", fix));
    }

    /// <summary>
    /// Posts through the operation captured by the last *Async call, so it must only be called
    /// after one of those methods has set mAsyncOperation.
    /// </summary>
    private void UISafePost(Action callback)
    {
      ThreadPoolHelper.SafePost(mAsyncOperation, new SendOrPostCallback(arg =>
      {
        callback();
      }), null);
    }

    /// <summary>
    /// Logs the exception before posting, so every error reported through this overload is in the
    /// log even if the handler ignores it.
    /// </summary>
    private void UISafePost(Action<Exception> exceptionCallback, Exception ex)
    {
      mLogHelper.Write(ExceptionHelper.ToString(ex), LogLevel.Error);

      ThreadPoolHelper.SafePost(mAsyncOperation, new SendOrPostCallback(arg =>
      {
        exceptionCallback(ex);
      }), null);
    }
    #endregion

    #region Private members
    /// <summary>
    /// Supplied by the constructor and shared by every step. Each write goes to the update log.
    /// </summary>
    private ILogHelper mLogHelper;
    /// <summary>
    /// Replaced on every InstallPackageAsync or DoActionAsync call. It is the context the
    /// UISafePost overloads post back to.
    /// </summary>
    private AsyncOperation mAsyncOperation;
    #endregion
  }
}
