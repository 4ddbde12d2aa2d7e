using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

namespace Pellarex.TimeSheet
{
  /// <summary>
  /// Classe manager per la gestione della business logic della entità TrasferteEntity.
  /// TrasferteManager definisce e personalizza il comportamento delle maschere, aggiungendo ulteriori controlli alle procedure di accesso al database o proponendo un comportamento personalizzato nelle maschere.
  /// </summary>
  public class TrasferteManager : UIManagerBase
  {
    #region Proprietà

    /// <summary>
    /// Entity
    /// </summary>
    public new TrasferteEntity Entity => (TrasferteEntity)this.mEntity;

    // Main card controls
    /// <summary>
    /// Descrittore del controllo RigheTrasferte
    /// </summary>
    public GridControlDescriptor RigheTrasferte { get; protected set; }

    /// <summary>
    /// Descrittore del controllo IdAnagrafica
    /// </summary>
    public CodeControlDescriptor IdAnagrafica { get; protected set; }

    /// <summary>
    /// Descrittore del controllo IdCommittente
    /// </summary>
    public CodeControlDescriptor IdCommittente { get; protected set; }

    #region HeaderSlave controls

    /// <summary>
    /// Descrittore del controllo Operaio
    /// </summary>
    public CodeControlDescriptor RigheTrasferta_Operaio { get; protected set; }

    /// <summary>
    /// Descrittore del controllo Commessa
    /// </summary>
    public CodeControlDescriptor Commessa { get; protected set; }

    /// <summary>
    /// Descrittore del controllo SottoCommessa
    /// </summary>
    public CodeControlDescriptor SottoCommessa { get; protected set; }

    /// <summary>
    /// Descrittore del controllo CentroDiCosto
    /// </summary>
    public CodeControlDescriptor CentroDiCosto { get; protected set; }

    /// <summary>
    /// Descrittore del controllo SottocentroDiCosto
    /// </summary>
    public CodeControlDescriptor SottocentroDiCosto { get; protected set; }

    /// <summary>
    /// Descrittore del controllo LineaProdotto
    /// </summary>
    public CodeControlDescriptor LineaProdotto { get; protected set; }

    /// <summary>
    /// Descrittore del controllo UnitaBusiness
    /// </summary>
    public CodeControlDescriptor UnitaBusiness { get; protected set; }

    #endregion

    #region HeaderViaggio controls
    /// <summary>
    /// Numbering class of the trip. Its browser lists NumerazioneTrasferte entries for the year of
    /// the document date only.
    /// </summary>
    public CodeControlDescriptor CodClasse { get; protected set; }
    #endregion

    /// <summary>
    /// Descrittore del controllo RigheTrasferta
    /// </summary>
    public GridControlDescriptor RigheTrasferta { get; protected set; }

    /// <summary>
    /// Descrittore del controllo IdIndirizzo
    /// </summary>
    public CodeControlDescriptor IdIndirizzo { get; protected set; }

    /// <summary>
    /// Descrittore del controllo NumeroDocumento
    /// </summary>
    public ControlDescriptor NumeroDocumento { get; protected set; }

    /// <summary>
    /// Descrittore del controllo DataFineAndata
    /// </summary>
    public ControlDescriptor DataFineAndata { get; protected set; }

    /// <summary>
    /// Descrittore del controllo DataFineRitorno
    /// </summary>
    public ControlDescriptor DataFineRitorno { get; protected set; }

    /// <summary>
    /// Descrittore del controllo OraPartenzaAndata
    /// </summary>
    public ControlDescriptor OraPartenzaAndata { get; protected set; }

    /// <summary>
    /// Descrittore del controllo OraArrivoAndata
    /// </summary>
    public ControlDescriptor OraArrivoAndata { get; protected set; }

    /// <summary>
    /// Descrittore del controllo OraPartenzaRitorno
    /// </summary>
    public ControlDescriptor OraPartenzaRitorno { get; protected set; }

    /// <summary>
    /// Descrittore del controllo OraArrivoRitorno
    /// </summary>
    public ControlDescriptor OraArrivoRitorno { get; protected set; }

    /// <summary>
    /// Descrittore del controllo OreDaFatturare
    /// </summary>
    public ControlDescriptor OreDaFatturare { get; protected set; }

    /// <summary>
    /// Descrittore del controllo KmDaFatturare
    /// </summary>
    public ControlDescriptor KmDaFatturare { get; protected set; }

    /// <summary>
    /// Descrittore del controllo DataInizio
    /// </summary>
    public ControlDescriptor DataInizio { get; protected set; }

    #endregion

    #region Commands
    /// <summary>
    /// Comando relativo agli elementi manager remoti
    /// </summary>
    protected CardCommand mServerCommand;
    #endregion

    #region Metodi ereditati da UIManagerBase
    /// <summary>
    /// Esegue le operazioni di inizializzazione del manager della maschera di gestione della scheda descrittiva di TrasferteEntity
    /// </summary>
    public override void OnInit()
    {
      // Chiama il costruttore base
      base.OnInit();

      #region Costruzione Commands

      // Every factory lookup in this class (job, cost centre, worker, numbering) goes through this
      // command's AlbeTor, so those handlers depend on OnInit having run first.
      this.mServerCommand = this.CreateCommand<CardCommand>();

      #endregion

      // Only workers whose Disattivo flag is false are offered in the row browser.
      this.RigheTrasferta_Operaio.ViewName = "Operai";
      this.RigheTrasferta_Operaio.BrowserFilter = this.RigheTrasferta_Operaio_BrowserFilter;
      // The principal browser applies the validity-date filter only when
      // AbilitaGestioneDateValidita is set on the entity.
      this.IdCommittente.ViewName = "AnagraficaClienti";
      this.IdCommittente.BrowserStart = UIUtility.BrowserStartAnagrafiche;
      this.IdCommittente.BrowserFilter = this.IdCommittente_BrowserFilter;

      // The sub-job browser is narrowed to the job currently on the entity, and the job browser is
      // narrowed to the analytic split type.
      this.Commessa.ViewName = "Commesse";
      this.Commessa.BrowserFilter = this.Commessa_BrowserFilter;
      this.SottoCommessa.ViewName = "SottoCommesse";
      this.SottoCommessa.BrowserFilter = this.Sottocommessa_BrowserFilter;

      // Cost centres follow the same pattern as jobs. The sub-centre list depends on the current
      // centre.
      this.CentroDiCosto.ViewName = "CentriCosto";
      this.SottocentroDiCosto.ViewName = "SottoCentriDiCosto";
      this.CentroDiCosto.BrowserFilter = this.CentroDiCosto_BrowserFilter;
      this.SottocentroDiCosto.BrowserFilter = this.SottocentroDiCosto_BrowserFilter;
      this.LineaProdotto.ViewName = "LineeProdotto";
      this.UnitaBusiness.ViewName = "UnitaBusiness";
      this.CodClasse.ViewName = "NumerazioneTrasferte";
      this.CodClasse.BrowserFilter = this.CodClasse_BrowserFilter;
      // Addresses are limited to the IdAnagrafica currently selected on the entity.
      this.IdIndirizzo.ViewName = "AnagraficaIndirizziClienti";
      this.IdIndirizzo.BrowserFilter = this.IdIndirizzo_BrowserFilter;

      // Only the browser start is set here. The view depends on TipologiaAnagrafica and is chosen
      // on load and on the LeadsCliente action.
      this.IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
    }

    /// <summary>
    /// Viene eseguito quando i dati della Entity sono stati letti e caricati
    /// </summary>
    protected override void OnDataLoaded()
    {
      // Chiama l'implementazione base
      base.OnDataLoaded();

      // The view is chosen first so the loaded IdAnagrafica is bound to the list that matches its
      // type. Editable states are then derived from the loaded values.
      this.ImpostaTrasfertaLeads();
      this.NumeroDocumentoReadOnly();
      // These two checks act only for TipoSpeseViaggio.Parziali. They may zero times and hours
      // when a date is missing.
      this.CheckOreAndataReadOnly();
      this.CheckOreRitornoReadOnly();
      this.AbilitaControlliViaggio();
    }

    /// <summary>
    /// E' il metodo invocato prima di eseguire le azioni di Create, Duplicate, Modify e Delete e chiama eventualmente le azioni di validazione.
    /// Fornisce la scala di risultato o l'elenco dei risultati di validazione.
    /// </summary>
    /// <param name="action">Stringa corrispondente all'azione da eseguire</param>
    /// <returns>0 se è riuscito altrimenti il codice corrispondente all'errore occorso. Viene tornato anche l'elenco degli errori</returns>
    protected override MessageList OnBeforeAction(string action)
    {
      // Every action, Modify included, gets an empty list, so this manager never blocks an action.
      MessageList ml = new MessageList();

      switch (action)
      {

        case ActionCommandName.Modify:

          break;
      }

      return ml;
    }

    /// <summary>
    /// Indica se l'azione eseguita si può autorizzare oppure no.
    /// </summary>
    /// <param name="action">Azione che deve essere verificata. Esempio Modify, Delete, Maximize,...o un altra azione custom</param>
    /// <returns>Restituisce un booleano che determina se l'azione può essere consentita oppure no</returns>
    protected override bool OnAllowAction(string action)
    {
      switch (action)
      {
        case "LeadsCliente":
          // Switching between leads and customers is refused on a new, unsaved entity. In any
          // other state the decision passes to the base.
          if (this.Entity.EntityState == CardEntityState.Added)
          {
            return false;
          }
          break;
        default:
          break;
      }
      return base.OnAllowAction(action);
    }

    /// <summary>
    /// Delegate chiamata alla fine di ogni azione eseguita dall'oggetto manager
    /// </summary>
    protected override void OnAction(string action)
    {
      // Chiama la base
      base.OnAction(action);

      switch (action)
      {
        case "LeadsCliente":

          // Each LeadsCliente action flips the type between Leads and Anagrafica.
          if (this.Entity.TipologiaAnagrafica == TipoAnagrafica.Lead)
          {
            this.Entity.TipologiaAnagrafica = TipoAnagrafica.Anagrafica;
          }
          else
          {
            this.Entity.TipologiaAnagrafica = TipoAnagrafica.Lead;
          }

          // The selected id is cleared so an id picked from one list is not kept once the lookup
          // switches to the other.
          this.Entity.IdAnagrafica = 0;

          if (this.Entity.TipologiaAnagrafica == TipoAnagrafica.Lead)
          {
            this.IdAnagrafica.ViewName = "AnagraficaLeads";
          }
          else
          {
            this.IdAnagrafica.ViewName = "AnagraficaClienti";
          }

          break;

        default:
          break;
      }
    }

    /// <summary>
    /// Questo evento si scatena quando la proprietà di un oggetto della scheda descrittiva è cambiato
    /// </summary>
    protected override void OnDataChanged(DataChangedEventArgs e)
    {
      base.OnDataChanged(e);

      MessageList messageList = new MessageList();

      switch (e.Property)
      {
        case "Classe":

          this.OnDataChanged_Classe();

          break;

        case "DataInizioAndata":

          // The editable check runs before the recalculation. Any time it has just zeroed is then
          // already in place when SetOreFatturare("andata") runs.
          this.CheckOreAndataReadOnly();
          this.Entity.SetOreFatturare("andata");

          break;

        case "DataFineAndata":

          this.CheckOreAndataReadOnly();
          this.Entity.SetOreFatturare("andata");

          break;

        // A time change alone does not alter which fields are editable, because that depends only
        // on the dates.
        case "OraPartenzaAndata":
        case "OraArrivoAndata":

          this.Entity.SetOreFatturare("andata");

          break;

        case "DataInizioRitorno":

          // Same order as the outbound leg: check editability, then recalculate the return hours.
          this.CheckOreRitornoReadOnly();
          this.Entity.SetOreFatturare("ritorno");

          break;

        case "DataFineRitorno":

          this.CheckOreRitornoReadOnly();
          this.Entity.SetOreFatturare("ritorno");

          break;

        case "OraArrivoRitorno":
        case "OraPartenzaRitorno":

          this.Entity.SetOreFatturare("ritorno");

          break;

        case "Commessa":
          // Changing the job always replaces the sub-job. It takes the job's default sub-job, or
          // becomes empty if there is none or the job was cleared.
          if (!string.IsNullOrWhiteSpace(this.Entity.Commessa))
          {
            Commessa commessaloc = AlbeTorAnalitica.GetCommessa(this.mServerCommand.AlbeTor, this.Entity.Commessa);

            if (!string.IsNullOrWhiteSpace(commessaloc.SottoCommessaDefault))
            {
              this.Entity.SottoCommessa = commessaloc.SottoCommessaDefault;
            }
            else
            {
              this.Entity.SottoCommessa = string.Empty;
            }
          }
          else
          {
            this.Entity.SottoCommessa = string.Empty;
          }

          break;

        case "CentroDiCosto":
          // Same rule as the job: the sub-centre becomes the centre's default or empty, and the
          // previous value is never kept.
          if (!string.IsNullOrWhiteSpace(this.Entity.CentroDiCosto))
          {
            var centroDiCostoloc = AlbeTorAnalitica.GetCentroDiCosto(this.mServerCommand.AlbeTor, this.Entity.CentroDiCosto);

            if (!string.IsNullOrWhiteSpace(centroDiCostoloc.SottoCentroDefault))
            {
              this.Entity.SottoCentroDiCosto = centroDiCostoloc.SottoCentroDefault;
            }
            else
            {
              this.Entity.SottoCentroDiCosto = string.Empty;
            }
          }
          else
          {
            this.Entity.SottoCentroDiCosto = string.Empty;
          }

          break;

        case "TipoSpeseViaggio":
          // The hour and km totals are zeroed before the editable fields are set again, so no
          // total from the previous expense type survives.
          this.Entity.AzzeraOreKmViaggioDaFatturare();
          this.AbilitaControlliViaggio();
          break;

        default:
          break;
      }
    }

    /// <summary>
    /// Questo evento si scatena quando la proprietà di un oggetto della scheda descrittiva è cambiato
    /// </summary>
    protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
    {
      switch (e.DataSlave)
      {
        case "RigheTrasferta":
          RigaTrasferta righa = e.CurrentItem as RigaTrasferta;

          if (e.Property == "Operaio")
          {
            // The description is copied only for a non-empty code whose personnel record is valid.
            // Otherwise the row keeps its current description.
            if (!string.IsNullOrEmpty(righa.Operaio))
            {
              var oparioloc = Anagrafiche.AlbeTorAnagrafica.GetPersonale(this.mServerCommand.AlbeTor, righa.Operaio);

              if (oparioloc.IsValid)
              {
                righa.Descrizione = oparioloc.Descrizione;
              }
            }
          }
          break;
        default:
          break;
      }
    }
    #endregion

    #region funzioni private
    /// <summary>
    /// Imposta il controllo anagrafica se lo stato dell'entity è di tipo Leads
    /// </summary>
    private void ImpostaTrasfertaLeads()
    {
      // The id is cleared while the view changes and assigned again afterwards, so the value is
      // set once the lookup points at the view matching TipologiaAnagrafica.
      var cod = this.Entity.IdAnagrafica;
      this.Entity.IdAnagrafica = 0;
      if (this.Entity.TipologiaAnagrafica == TipoAnagrafica.Lead)
      {
        this.IdAnagrafica.ViewName = "AnagraficaLeads";
      }
      else
      {
        this.IdAnagrafica.ViewName = "AnagraficaClienti";
      }
      this.Entity.IdAnagrafica = cod;
    }

    /// <summary>
    /// Imposta i filtri del browser dell'operaio (stato Disattivo).
    /// </summary>
    /// <param name="arg"></param>
    private void RigheTrasferta_Operaio_BrowserFilter(BrowserFilterArg arg)
    {
      arg.Filters.Add(new DataParameter("NotDisattivo", "Disattivo", "PRDOperai", DataType.Boolean, Operator.Equal, false));
    }

    /// <summary>
    /// Imposta i filtri del browser del committente (controllo date validità).
    /// </summary>
    /// <param name="arg"></param>
    private void IdCommittente_BrowserFilter(BrowserFilterArg arg)
    {
      // Controllo Date Validità
      if (this.Entity.AbilitaGestioneDateValidita)
      {
        // The two parameters are joined with OR. The browser shows customers whose FineValidita is
        // on or after the document date, or who have none. A customer whose validity ended the day
        // before the document date is hidden.
        arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
        arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaClienti", DataType.Date, Operator.GreatEqual, this.Entity.DataDocumento));
        arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaClienti", DataType.Date, Operator.Equal, null));
      }
    }

    /// <summary>
    /// Imposta il filtro del Browser di commessa (tipo riparto).
    /// </summary>
    /// <param name="arg"></param>
    private void Commessa_BrowserFilter(BrowserFilterArg arg)
    {
      // With SelezioneNonAbilitata no filter is added. Otherwise the list shows jobs of the
      // matching split type plus jobs valid for every type. A Ricavi split selects revenue jobs,
      // and any other enabled value selects cost jobs.
      if (this.Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Nessuno)
      {
        arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";
        arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, this.Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Ricavo
                                                                                          ? TipoRipartoCdcCom.Ricavi
                                                                                          : TipoRipartoCdcCom.Costi));
        arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
      }
    }

    /// <summary>
    /// Imposta il filtro del Browse di sottocommessa (commessa).
    /// </summary>
    /// <param name="arg"></param>
    private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
    {
      // With no job set, the sub-job browser shows every sub-job.
      if (!string.IsNullOrWhiteSpace(this.Entity.Commessa))
      {
        arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, this.Entity.Commessa));
      }
    }

    /// <summary>
    /// Imposta il filtro del Browser di centro di costo (tipo riparto).
    /// </summary>
    /// <param name="arg"></param>
    private void CentroDiCosto_BrowserFilter(BrowserFilterArg arg)
    {
      // Same split-type rule as the job browser, applied to cost centres.
      if (this.Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Nessuno)
      {
        arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";
        arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, this.Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Ricavo
                                                                                          ? TipoRipartoCdcCom.Ricavi
                                                                                          : TipoRipartoCdcCom.Costi));
        arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
      }
    }

    /// <summary>
    /// Imposta il filtro del Browse di sottocentro di costo (centro di costo).
    /// </summary>
    /// <param name="arg"></param>
    private void SottocentroDiCosto_BrowserFilter(BrowserFilterArg arg)
    {
      // With no cost centre set, every sub-centre is listed.
      if (!string.IsNullOrWhiteSpace(this.Entity.CentroDiCosto))
      {
        arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, this.Entity.CentroDiCosto));
      }
    }

    /// <summary>
    /// Imposta il filtro del Browser di classe (anno).
    /// </summary>
    /// <param name="arg"></param>
    private void CodClasse_BrowserFilter(BrowserFilterArg arg)
    {
      if (this.Entity != null)
      {
        // Only numbering classes for the year of DataDocumento are offered.
        arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, this.Entity.DataDocumento.Year));
      }
    }

    /// <summary>
    /// Imposta il filtro del browser dell'indirizzo (anagrafica).
    /// </summary>
    /// <param name="arg"></param>
    private void IdIndirizzo_BrowserFilter(BrowserFilterArg arg)
    {
      if (this.Entity != null)
      {
        // The filter is added even when IdAnagrafica is 0, for example right after the
        // LeadsCliente switch.
        arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", null, DataType.Int, Operator.Equal, this.Entity.IdAnagrafica));
      }
    }

    /// <summary>
    /// Metodo da eseguire quando viene modificato il campo Classe nella scheda descrittiva.
    /// </summary>
    private void OnDataChanged_Classe()
    {
      // The numbering is looked up on the manual register for the entity's document type, date,
      // family and chosen class.
      NumerazioneDocumento numerazione = AlbeTorCommon.GetNumerazioneDocumento(this.mServerCommand.AlbeTor, this.Entity.TipoDocumento, this.Entity.DataDocumento, this.Entity.TipoFamiglia, TipoRegistro.Manuale, this.Entity.Classe);

      // SetNumerazioneDocumento is told whether the trip was loaded from storage or is being
      // created.
      bool isLoad = this.Entity.EntityState == CardEntityState.None;
      this.Entity.SetNumerazioneDocumento(numerazione, isLoad);

      // The document number is overwritten only when a valid numbering is found. Otherwise the
      // previous number stays.
      if (numerazione.IsValid)
      {
        this.Entity.NumeroDocumento = numerazione.NumeroCompleto;
      }

      // Runs last so the read-only state is taken from the entity after the numbering has been
      // applied.
      NumeroDocumentoReadOnly();
    }

    /// <summary>
    /// Verifica se il controllo NumeroDocumento è readonly in base alla numerazione documento.
    /// </summary>
    private void NumeroDocumentoReadOnly()
    {
      // The number is locked only when a numbering is set and it is not manual. With no numbering
      // it stays editable.
      NumeroDocumento.IsReadOnly = (this.Entity.NumerazioneDocumentoEDI != null && !this.Entity.NumerazioneDocumentoEDI.NumerazioneManuale);
    }

    /// <summary>
    /// Controllo Ore andata readonly
    /// </summary>
    private void CheckOreAndataReadOnly()
    {
      // With Completa or Personalizzate, the time fields keep both their editable state and their
      // values.
      if (this.Entity.TipoSpeseViaggio == TipoSpeseViaggio.Parziali)
      {
        // Without an outbound start date, the departure time and end date are locked, and the
        // departure time and outbound hours are zeroed.
        if (DBHelper.IsNullDate(this.Entity.DataInizioAndata))
        {
          this.OraPartenzaAndata.IsReadOnly = true;
          this.DataFineAndata.IsReadOnly = true;
          this.Entity.OraPartenzaAndata = 0;
          this.Entity.OreAndataDaFatturare = 0;
        }
        else
        {
          this.OraPartenzaAndata.IsReadOnly = false;
          this.DataFineAndata.IsReadOnly = false;
        }

        // This check is independent of the one above. A trip with an end date but no start date
        // keeps the arrival time editable.
        if (DBHelper.IsNullDate(this.Entity.DataFineAndata))
        {
          this.OraArrivoAndata.IsReadOnly = true;
          this.Entity.OraArrivoAndata = 0;
          this.Entity.OreAndataDaFatturare = 0;
        }
        else
        {
          this.OraArrivoAndata.IsReadOnly = false;
        }
      }
    }

    /// <summary>
    /// Controllo Ore ritorno readonly
    /// </summary>
    private void CheckOreRitornoReadOnly()
    {
      if (this.Entity.TipoSpeseViaggio == TipoSpeseViaggio.Parziali)
      {
        // Same rules as the outbound leg, applied to the return dates, times and hours.
        if (DBHelper.IsNullDate(this.Entity.DataInizioRitorno))
        {
          this.OraPartenzaRitorno.IsReadOnly = true;
          this.DataFineRitorno.IsReadOnly = true;
          this.Entity.OraPartenzaRitorno = 0;
          this.Entity.OreRitornoDaFatturare = 0;
        }
        else
        {
          this.OraPartenzaRitorno.IsReadOnly = false;
          this.DataFineRitorno.IsReadOnly = false;
        }

        if (DBHelper.IsNullDate(this.Entity.DataFineRitorno))
        {
          this.OraArrivoRitorno.IsReadOnly = true;
          this.Entity.OraArrivoRitorno = 0;
          this.Entity.OreRitornoDaFatturare = 0;
        }
        else
        {
          this.OraArrivoRitorno.IsReadOnly = false;
        }
      }

    }

    /// <summary>
    /// Metodo per il reset dei valori di uno specifico campo.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="oldValue"></param>
    /// <returns></returns>
    private T resetProperty<T>(object oldValue)
    {
      return (T)oldValue;
    }

    /// <summary>
    /// Messaggio di errore per i controlli dei campi.
    /// </summary>
    /// <param name="messageList"></param>
    /// <returns></returns>
    private bool CheckMessageListIsNotEmpty(MessageList messageList)
    {
      // Returns true when there were messages to show, after showing them in a warning dialog.
      if (!messageList.IsEmpty)
      {
        this.ClientCommand.ShowUserMessage(new TextItem("Attenzione", 1), messageList);
        return true;
      }

      return false;
    }

    /// <summary>
    /// Controlla il campo TipoSpeseViaggio e disabilita:
    /// - Ore e Km da fatturare se Completa;
    /// - Km da fatturare se Parziali;
    /// - Ore da fatturare se Personalizzate.
    /// </summary>
    private void AbilitaControlliViaggio()
    {
      // Other TipoSpeseViaggio values have no case, so they leave the read-only state unchanged.
      switch(this.Entity.TipoSpeseViaggio)
      {
        case TipoSpeseViaggio.Completa:
          this.OreDaFatturare.IsReadOnly = true;
          this.KmDaFatturare.IsReadOnly = true;
          break;

        case TipoSpeseViaggio.Personalizzate:
          this.OreDaFatturare.IsReadOnly = true;
          this.KmDaFatturare.IsReadOnly = false;
          break;

        case TipoSpeseViaggio.Parziali:
          this.OreDaFatturare.IsReadOnly = false;
          this.KmDaFatturare.IsReadOnly = true;
          break;
      }
    }

    #endregion
  }
}
