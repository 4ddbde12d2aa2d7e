/*
 * Runs the dialog where the user picks the file for an analysis export. On load, the export type
 * chooses the file filter and, for Excel and PDF, a starting folder; the Ok action then copies the
 * chosen path into Entity.Result for the caller.
 */
namespace Pellarex.Statistiche
{
  /// <summary>
  /// Gestisce la finestra dove viene indicato l'eventuale nome file nel quale esportare il contenuto di analisi dinamiche
  /// </summary> 	
  public class SelezioneFileAnalisiDinamicheManager : Pellarex.EstroAF.UIManagerBase
  {
    protected Pellarex.EstroAF.ModalCommand mServerCommand;

    public new SelezioneFileAnalisiDinamicheEntity Entity
    {
      // Casting through object throws if mEntity holds another type, unlike an as cast, while a
      // null mEntity still yields null.
      get { return (Pellarex.Statistiche.SelezioneFileAnalisiDinamicheEntity)(object)this.mEntity; }
    }

    /// <summary>
    /// Costruttore della entita 
    /// </summary>
    public SelezioneFileAnalisiDinamicheManager() { }

    public Pellarex.EstroAF.SelectFileControlDescriptor SelezioneFile { get; protected set; }

    /// <summary>
    /// Inizializza la entity
    /// </summary>	
    public override void OnInit()
    {
      base.OnInit();
      this.SelezioneFile.ShowFullPath = true;
    }
    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();
      switch (Entity.TipoEsportazione)
      {
        case Pellarex.Enum.TipoEstensioneEsportazioneAnalisiDinamiche.Xls:
          this.SelezioneFile.Filter = "File excel (*.xlsx) | *.xlsx";
          // The trailing backslash leaves NomeFile as a folder with no file name yet; the Xml case
          // sets no path, so NomeFile keeps its loaded value.
          Entity.NomeFile = Pellarex.EstroAF.Core.EstroHelper.GetRepositoryExcelPath() + "\\";
          break;
        case Pellarex.Enum.TipoEstensioneEsportazioneAnalisiDinamiche.Report:
          this.SelezioneFile.Filter = "File pdf (*.pdf) | *.pdf";
          Entity.NomeFile = Pellarex.EstroAF.Core.EstroHelper.GetRepositoryReportPath() + "\\";
          break;
        case Pellarex.Enum.TipoEstensioneEsportazioneAnalisiDinamiche.Xml:
          this.SelezioneFile.Filter = "File xml (*.xml) | *.xml";
          break;
      }

      if (Entity.TipoOperazione == Pellarex.Enum.TipoOperazioneEsportazioneAnalisiDinamiche.Salvataggio)
        this.SelezioneFile.DialogType = Pellarex.EstroAF.DialogType.SaveFile;
      else
        this.SelezioneFile.DialogType = Pellarex.EstroAF.DialogType.SaveFile;
    }

    protected override void OnAction(string action)
    {
      base.OnAction(action);
      switch (action)
      {
        case "Ok":

          // Only Ok fills Result; other actions are left to the base class.
          Entity.Result = this.Entity.NomeFile;
          break;
      }
    }
  }
}
