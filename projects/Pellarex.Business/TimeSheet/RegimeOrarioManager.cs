using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.TimeSheet
{
  /// <summary>
  /// Classe manager per la gestione della business logic della entità RegimeOrarioEntity.
  /// RegimeOrarioManager definisce e personalizza il comportamento delle maschere, aggiungendo ulteriori controlli alle procedure di accesso al database o proponendo un comportamento personalizzato nelle maschere.
  /// </summary>
  public class RegimeOrarioManager : UIManagerBase
  {
    #region Proprietà

    /// <summary>
    /// Entity
    /// </summary>
    public new RegimeOrarioEntity Entity => (RegimeOrarioEntity)this.mEntity;

    #endregion

    #region Commands
    /// <summary>
    /// Comando relativo agli elementi manager remoti
    /// </summary>
    protected CardCommand mServerCommand;
    #endregion

    #region Metodi ereditati da UIManagerBase
    /// <summary>
    /// Esegue le operazioni di inizializzazione del manager della maschera di gestione della scheda descrittiva di RegimeOrarioEntity
    /// </summary>
    public override void OnInit()
    {
      // Chiama il costruttore base
      base.OnInit();

      #region Costruzione Commands

      // Commands are created after base.OnInit. This manager adds no filters, defaults or checks
      // of its own, so the screen runs entirely on UIManagerBase behaviour.
      this.mServerCommand = this.CreateCommand<CardCommand>();

      #endregion
    }

    /// <summary>
    /// Viene eseguito quando i dati della Entity sono stati letti e caricati
    /// </summary>
    protected override void OnDataLoaded()
    {
      // Chiama l'implementazione base
      base.OnDataLoaded();
    }

    #endregion
  }
}
