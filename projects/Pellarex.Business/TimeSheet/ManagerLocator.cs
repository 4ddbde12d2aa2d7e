namespace Pellarex.TimeSheet
{
  /// <summary>
  /// Classe che contiene i manager delle maschere dell'applicazione
  /// </summary>
  public class ManagerLocator
  {
    /// <summary>
    /// Manager della maschera dell'inquadramento orario
    /// </summary>
    public InquadramentoOrarioManager InquadramentoOrario { get; set; }

    /// <summary>
    /// Manager della maschera delle trasferte
    /// </summary>
    public TrasferteManager Trasferte { get; set; }

    /// <summary>
    /// Manager della maschera del regime orario
    /// </summary>
    public RegimeOrarioManager RegimeOrario { get; set; }

    /// <summary>
    /// Manager della maschera dei time sheet
    /// </summary>
    public TimeSheetManager TimeSheet { get; set; }

    /// <summary>
    /// Manager della maschera delle note spese
    /// </summary>
    public NoteSpeseManager NoteSpese { get; set; }

    /// <summary>
    /// Manager della maschera della stampa dei regimi
    /// </summary>
    public RegimeOrarioReportManager RegimiReport { get; set; }

    /// <summary>
    /// Manager della maschera della stampa degli inquadramenti
    /// </summary>
    public InquadramentoOrarioReportManager InquadramentiReport { get; set; }

    /// <summary>
    /// Manager della maschera della stampa dei time sheet
    /// </summary>
    public StampaTimeSheetManager StampaTimeSheet { get; set; }

    /// <summary>
    /// Manager della maschera dell'importazione delle trasferte dai timesheet
    /// </summary>
    public ImportazioneTrasfertaTimeSheetManager ImportazioneTrasfertaTimeSheet { get; set;}

    /// <summary>
    /// Manager della maschera della stampa delle note spese
    /// </summary>
    public NotaSpeseReportManager NotaSpeseReportManager { get; set; }
  }
}
