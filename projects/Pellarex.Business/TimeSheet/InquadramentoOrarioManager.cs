using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.TimeSheet
{
  /// <summary>
  /// Classe manager per la gestione della business logic della entità InquadramentoOrarioEntity.
  /// InquadramentoOrarioManager definisce e personalizza il comportamento delle maschere, aggiungendo ulteriori controlli alle procedure di accesso al database o proponendo un comportamento personalizzato nelle maschere.
  /// </summary>
  public class InquadramentoOrarioManager : UIManagerBase
  {
    #region Proprietà

    /// <summary>
    /// Entity
    /// </summary>
    public new InquadramentoOrarioEntity Entity => (InquadramentoOrarioEntity)this.mEntity;

    /// <summary>
    /// Grid of the hour-scheme assignment rows.
    /// </summary>
    public GridControlDescriptor RigheInquadramentoOrario { get; protected set; }

    /// <summary>
    /// Scheme code column of the rows. Its last browser result supplies the row description.
    /// </summary>
    public CodeControlDescriptor RigheInquadramentoOrario_RegimeOrario { get; protected set; }

    #endregion

    #region Commands
    /// <summary>
    /// Comando relativo agli elementi manager remoti
    /// </summary>
    protected CardCommand mServerCommand;
    #endregion

    #region Metodi ereditati da UIManagerBase
    /// <summary>
    /// Esegue le operazioni di inizializzazione del manager della maschera di gestione della scheda descrittiva di InquadramentoOrarioEntity
    /// </summary>
    public override void OnInit()
    {
      // Chiama il costruttore base
      base.OnInit();

      #region Costruzione Commands

      this.mServerCommand = this.CreateCommand<CardCommand>();

      #endregion

      // The scheme column looks up codes in the RegimeOrario view.
      this.RigheInquadramentoOrario_RegimeOrario.ViewName = "RegimeOrario";
    }

    /// <summary>
    /// Viene eseguito quando i dati della Entity sono stati letti e caricati
    /// </summary>
    protected override void OnDataLoaded()
    {
      // Chiama l'implementazione base
      base.OnDataLoaded();
    }

    /// <summary>
    /// E' il metodo invocato prima di eseguire le azioni di Create, Duplicate, Modify e Delete e chiama eventualmente le azioni di validazione.
    /// Fornisce la scala di risultato o l'elenco dei risultati di validazione.
    /// </summary>
    /// <param name="action">Stringa corrispondente all'azione da eseguire</param>
    /// <returns>0 se è riuscito altrimenti il codice corrispondente all'errore occorso. Viene tornato anche l'elenco degli errori</returns>
    protected override MessageList OnBeforeAction(string action)
    {
      // Every action gets an empty list, so nothing is blocked here.
      MessageList ml = new MessageList();

      switch (action)
      {
        case ActionCommandName.Modify:

          break;
      }

      return ml;
    }

    /// <summary>
    /// Questo evento si scatena quando la proprietà di un oggetto della scheda descrittiva è cambiato
    /// </summary>
    protected override void OnDataChanged(DataChangedEventArgs e)
    {
      base.OnDataChanged(e);

      switch (e.Property)
      {
        case "Property":

          break;
      }
    }

    /// <summary>
    /// Questo evento si scatena quando la proprietà di un oggetto della scheda descrittiva è cambiato
    /// </summary>
    protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
    {
      base.OnDataSlaveChanged(e);

      // Only a change to a row's RegimeOrario is handled. Clearing the code leaves the old
      // description in place.
      if (e.DataSlave == "RigheInquadramentoOrario")
      {
        RigaInquadramentoOrario righaInquadramentoOrario = e.CurrentItem as RigaInquadramentoOrario;

        if (e.Property == "RegimeOrario" && !string.IsNullOrEmpty(righaInquadramentoOrario.RegimeOrario))
        {
          // The description comes from the last browser pick, not from a fresh read of the scheme.
          righaInquadramentoOrario.DescrizioneRegimeOrario = this.RigheInquadramentoOrario_RegimeOrario.LastBrowserResult.Description;
        }
      }
    }
    #endregion
  }
}
