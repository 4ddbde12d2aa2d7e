using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Pellarex.Consolidati
{
  /// <summary>
  /// Entity base per gestire i dati nel consolidato
  /// </summary>
  [DataContract]
  [KnownType(typeof(List<RigaLista>))]
  public class BilancioEntity : AbstractActionViewEntity
  {
    #region Declarations
    /// <summary>
    /// Variabile di appoggio alla proprietà PercorsoCompleto
    /// </summary>
    private string mPercorsoCompleto;

    /// <summary>
    /// Variabile di appoggio alla proprietà TabellaBilancio
    /// </summary>
    private TempTable mTabellaBilancio;
    #endregion

    /// <summary>
    /// Costruttore
    /// </summary>
    public BilancioEntity()
      : base()
    {
    }

    /// <summary>
    /// Override serbizio di validazione
    /// </summary>
    /// <param name="messageList"></param>
    protected override void OnIsValid(MessageList messageList)
    {
      // Base checks run first, so their messages come before the ones added here.
      base.OnIsValid(messageList);

      // ListaModelli must be set before validation. The query is enumerated once for each Count
      // call.
      IEnumerable<RigaLista> modCkeck = ListaModelli.Where(s => s.IsChecked);

      // Together with the next check, this means exactly one model must be ticked.
      if (modCkeck.Count() > 1)
      {
        messageList.Add(new MessageItem("E' possibile selezionare solo un Modello", -1, MessageType.Error));
      }
      if (modCkeck.Count() == 0)
      {
        messageList.Add(new MessageItem("Selezionale il Modello", -1, MessageType.Error));
      }
      // Null, empty and whitespace-only names are all rejected, and the message is tied to the
      // PercorsoFile field.
      if (String.IsNullOrWhiteSpace(PercorsoCompleto))
      {
        messageList.Add(new MessageItem("Impostare il nome file", -1, "PercorsoFile", MessageType.Error));
      }
      else if (!PercorsoCompleto.EndsWith(".xls", StringComparison.CurrentCultureIgnoreCase) && !PercorsoCompleto.EndsWith(".xlsx", StringComparison.CurrentCultureIgnoreCase))
      {
        // Reached only for a non-blank name. The extension test ignores case, so "Report.XLSX"
        // passes, while "report.csv" or a name with a trailing space fails.
        messageList.Add(new MessageItem("Selezionare un nome di file valido", -1, MessageType.Error));
      }
    }

    /// <summary>
    /// Elenco delle Aziende disponibili
    /// </summary>
    [DataMember]
    public ObservableList<RigaLista> ListaAziende { get; set; }

    /// <summary>
    /// Elenco dei modelli disponibili
    /// </summary>
    [DataMember]
    public ObservableList<RigaLista> ListaModelli { get; set; }

    /// <summary>
    /// Tipologia del bilancio da elaborare
    /// </summary>
    [DataMember]
    public TipologiaBilancioConsolidato TipoBilancioConsolidato { get; set; }

    /// <summary>
    /// Mostrare o settare il percorso completo del file selezionato
    /// </summary>
    [DataMember]
    public string PercorsoCompleto
    {
      get
      {
        return mPercorsoCompleto;
      }
      set
      {
        if (mPercorsoCompleto != value)
        {
          RaiseNotifyPropertyChanging("PercorsoCompleto");
          mPercorsoCompleto = value;
          RaiseNotifyPropertyChanged("PercorsoCompleto");
        }
      }
    }

    /// <summary>
    /// Mostrare o settare la tabella con le informazioni del Bilancio
    /// </summary>
    [DataMember]
    public TempTable TabellaBilancio
    {
      get
      {
        return mTabellaBilancio;
      }
      set
      {
        if (mTabellaBilancio != value)
        {
          RaiseNotifyPropertyChanging("TabellaBilancio");
          mTabellaBilancio = value;
          RaiseNotifyPropertyChanged("TabellaBilancio");
        }
      }
    }
  }
}
