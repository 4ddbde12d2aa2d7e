using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.CRM
{
  /// <summary>
  /// Classe che gestisce i calendari
  /// </summary>
  public class CalendariEngine : CardEngineBase
  {
    #region constructor

    /// <summary>
    /// Costruttore interno
    /// </summary>
    /// <param name="item">id della configurazione</param>
    protected CalendariEngine(string item)
      : base(item)
    {

    }

    #endregion

    #region properties

    /// <summary>
    /// Restituisce la entita 
    /// </summary>
    protected CalendariEntity Entity
    {
      get { return (CalendariEntity)mBusinessEntity; }
    }

    #endregion

    #region element read

    protected override AbstractCardEntity Read()
    {
      return base.Read();
    }

    protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
    {
      return base.Read(pkValue, onlyBrowsing);
    }

    #endregion

    #region Update

    /// <summary>
    /// Metodo chiamato per controllare la correttezza dei dati durante l'aggiornamento
    /// </summary>
    /// <param name="messageList">Lista dei messaggi </param>
    protected override void CheckUpdate(MessageList messageList)
    {
      base.CheckUpdate(messageList);

      // Equal hours pass. A later start gives a warning only, not an error.
      if (Entity.OraInizio > Entity.OraFine)
      {
        messageList.Add(new MessageItem("L'ora di inizio è successiva all'ora di fine.\nL'operatore al quale sarà associato questo calendario non sarà utilizzabile nella pianificazione attività.", -1, MessageType.Warning));
      }

    }

    protected override void PrepareUpdate()
    {
      base.PrepareUpdate();
    }

    protected override void Update(DataDB db)
    {
      base.Update(db);
    }
    #endregion
  }
}
