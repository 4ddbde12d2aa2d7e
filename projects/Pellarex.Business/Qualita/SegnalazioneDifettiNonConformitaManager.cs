using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Qualita
{
  public class SegnalazioneDifettiNonConformitaManager : Pellarex.EstroAF.UIManagerBase
  {
    #region Properties
    #region Lotto
    /// <summary>
    /// Editor del campo Lotto
    /// </summary>
    public CodeControlDescriptor Lotto { get; protected set; }
    #endregion
    #region Matricola
    /// <summary>
    /// Editor del campo Matricola
    /// </summary>
    public CodeControlDescriptor Matricola { get; protected set; }
    #endregion
    #region IdAnagrafica
    /// <summary>
    /// Editor del campo IdAnagrafica
    /// </summary>
    public CodeControlDescriptor IdAnagrafica { get; protected set; }
    #endregion
    #region Operatore
    /// <summary>
    /// Editor del campo Operatore
    /// </summary>
    public CodeControlDescriptor Operatore { get; protected set; }
    #endregion
    /// <summary>
    /// Restituisce l'Entity del manager.
    /// </summary>
    public SegnalazioneDifettiNonConformitaEntity Entity
    {
      get { return mEntity as SegnalazioneDifettiNonConformitaEntity; }
    }
    #endregion

    #region Variabili
    /// <summary>
    /// Permette di eseguire i comandi del server.
    /// </summary>
    protected CardCommand mServerCommand;
    #endregion

    #region Init
    /// <summary>
    /// Effettua l'inizializzazione del manager.
    /// </summary>
    public override void OnInit()
    {
      base.OnInit();
      //Assegno il puntatore all'oggetto per eseguire i comandi server
      mServerCommand = CreateCommand<CardCommand>();

      {
        Lotto.ViewName = "AnagraficaLotti";
        Lotto.BrowserFilter = Lotto_BrowserFilter;
      }
      {
        Matricola.ViewName = "AnagraficaMatricole";
        Matricola.BrowserFilter = Matricola_BrowserFilter;
      }
      {
        IdAnagrafica.ViewName = "AnagraficaFornitori";
        // Users cannot pick the registry entry here; it is only set from the originating
        // inspection.
        IdAnagrafica.IsReadOnly = true;
      }
      {
        Operatore.ViewName = "Operai";
        Operatore.BrowserFilter = Operatore_BrowserFilter;
      }
    }

    /// <summary>
    /// Eseguo questo metodo dopo che i dati sono stati caricati dal server
    /// </summary>
    protected override void OnDataLoaded()
    {
      SegnalazioneDifettiParamEntity clientParam = (ClientParam as SegnalazioneDifettiParamEntity);
      // Pre-filling runs only when the form was opened from an inspection, shown by a nonzero
      // IdRapporto. Link, article, unit, inspection type, provenance and registry fields are
      // always overwritten; the rest are filled only while still empty, so values already on a
      // reloaded report are kept.
      if (clientParam != null && clientParam.IdRapporto != 0)
      {
        Entity.IdRapportoLink = clientParam.IdRapporto;
        Entity.IdRigaRapportoLink = clientParam.IdRigaRapporto;
        Entity.Articolo = clientParam.Articolo;
        Entity.CodUnMis = clientParam.UnitaMisura;
        if (string.IsNullOrWhiteSpace(Entity.NumeroRapporto))
        {
          Entity.NumeroRapporto = clientParam.NumeroRapporto;
        }
        if (DBHelper.IsNullDate(Entity.DataRapporto))
        {
          Entity.DataRapporto = clientParam.DataRapporto;
        }
        Entity.TipoCollaudo = clientParam.TipoCollaudo;
        Entity.Provenienza = clientParam.Provenienza;
        Entity.IdAnagrafica = clientParam.IdAnagrafica;
        if (string.IsNullOrWhiteSpace(Entity.Operatore))
        {
          Entity.Operatore = clientParam.Operatore;
        }
        if (string.IsNullOrWhiteSpace(Entity.Reparto))
        {
          Entity.Reparto = clientParam.Reparto;
        }
        // A zero quantity counts as unset and takes the inspection quantity.
        if (Entity.QuantitaDifettosa == 0)
        {
          Entity.QuantitaDifettosa = clientParam.Quantita;
        }
        if (DBHelper.IsNullDate(Entity.DataSegnalazione))
        {
          // Both dates default to the application date of the user context, not the system clock.
          Entity.DataSegnalazione = UserContext.Current.DataApplicazione;
        }
        if (DBHelper.IsNullDate(Entity.DataRegistrazione))
        {
          Entity.DataRegistrazione = UserContext.Current.DataApplicazione;
        }
      }
      // Runs after pre-filling because Provenienza may have just been copied from the parameter.
      // Only Fornitori uses the supplier view; every other provenance uses customers.
      if (Entity.Provenienza == Pellarex.Enum.TipoProvenienzaRapportoCollaudo.FornitoreTerzista)
      {
        IdAnagrafica.ViewName = "AnagraficaFornitori";
      }
      else
      {
        IdAnagrafica.ViewName = "AnagraficaClienti";
      }
      // Cleared so a later data load does not pre-fill the report again.
      ClientParam = null;
    }

    /// <summary>
    /// Gestisce la modifica di un campo
    /// </summary>
    /// <param name="e"></param>
    protected override void OnDataChanged(DataChangedEventArgs e)
    {
      base.OnDataChanged(e);
      if (e.Property == "CodClasse")
      {
        OnDataChanged_CodClasse();
      }
    }
    /// <summary>
    /// Gestisce un'azione dell'utente
    /// </summary>
    protected override void OnAction(string action)
    {
      base.OnAction(action);
    }

    /// <summary>
    /// Dopo aver eseguito un'azione dell'utente
    /// </summary>
    /// <param name="action"></param>
    protected override void OnAfterAction(string action)
    {
      base.OnAfterAction(action);
      if (action == "Save")
      {
        // The notice appears only after a save and only when MsgInfo holds text.
        if (!string.IsNullOrWhiteSpace(Entity.MsgInfo))
        {
          MessageList messagePopup = new MessageList();
          messagePopup.Add(new MessageItem(Entity.MsgInfo, -1));
          ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messagePopup);
        }
      }
    }

    /// <summary>
    /// Valuta se un'azione è permessa.
    /// </summary>
    protected override bool OnAllowAction(string action)
    {
      base.OnAllowAction(action);
      return true;
    }
    #endregion

    #region Metodi di abilitazione dei controlli
    #region Operatore_BrowserFilter
    /// <summary>
    /// Permette di filtrare i dati da visualizzare nel Browser.
    /// </summary>
    /// <param name="arg"></param>
    void Operatore_BrowserFilter(BrowserFilterArg arg)
    {
      // Only workers whose Disattivo flag is false can be picked.
      arg.Filters.Add(new DataParameter("NotDisattivo", "Disattivo", "PRDOperai", DataType.None, Operator.Equal, false));
    }
    #endregion

    #region Matricola_BrowserFilter
    /// <summary>
    /// Permette di filtrare i dati da visualizzare nel Browser.
    /// </summary>
    /// <param name="arg"></param>
    void Matricola_BrowserFilter(BrowserFilterArg arg)
    {
      // Entity.Articolo is read each time the browser opens, so the list follows the current
      // article.
      arg.Filters.Add(new DataParameter("CodArt", "CodArt", "MAGAnagraficaMatricole", DataType.String, Operator.Equal, Entity.Articolo));
    }
    #endregion

    #region Lotto_BrowserFilter
    /// <summary>
    /// Permette di filtrare i dati da visualizzare nel Browser.
    /// </summary>
    /// <param name="arg"></param>
    void Lotto_BrowserFilter(BrowserFilterArg arg)
    {
      arg.Filters.Add(new DataParameter("CodArt", "CodArt", "MAGAnagraficaLotti", DataType.String, Operator.Equal, Entity.Articolo));
    }
    #endregion

    #endregion

    #region OnDataChanged_CodClasse
    /// <summary>
    /// Viene eseguito quando viene modificato il campo Cod Classe
    /// </summary>
    private void OnDataChanged_CodClasse()
    {
      // Only new reports with a non-blank class get a number, so editing a saved report never
      // renumbers it. Each class change on a new report fetches a fresh number.
      if (!string.IsNullOrWhiteSpace(Entity.CodClasse) && Entity.EntityState == CardEntityState.Added)
      {
        Entity.NumeroSegnalazione = GetNumeroDocumento();
      }
    }
    /// <summary>
    /// Effettua la lettura del numero del documento.
    /// </summary>
    /// <returns></returns>
    protected string GetNumeroDocumento()
    {
      // The sequence depends on both the report date and the class, so DataSegnalazione should be
      // set before the class is chosen.
      NumerazioneDocumento numeroDoc = AlbeTorCommon.GetNumerazioneSegnalazioneDifetti(mServerCommand.AlbeTor, Entity.DataSegnalazione, Entity.CodClasse);

      Entity.SetNumerazioneDocumento(numeroDoc, true, false);
      return numeroDoc.NumeroCompleto;
    }
    #endregion
  }
}
