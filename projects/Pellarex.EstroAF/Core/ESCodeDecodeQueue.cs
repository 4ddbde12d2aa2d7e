using System;
using System.Threading;
using System.Data;
using System.ComponentModel;
using System.Collections.Generic;
using Pellarex.EstroAF.Proxy;
using System.Linq;

namespace Pellarex.EstroAF.Core
{
  /// <summary>
  /// Collects label-decode requests and sends them to the server in one batch. Each result is
  /// posted back to the thread that created the queue.
  /// </summary>
  public class ESCodeDecodeQueue : IDisposable
  {
    private bool mQueuing;
    private AsyncOperation mAsyncOperation;
    private ControlsServiceClient mServiceClient;
    private IList<Message> mQueue = new List<Message>();
    private object mSyncObject = new object();
    private CancellationToken mToken = CancellationToken.None;

    /// <summary>
    /// Ctor.
    /// </summary>
    public ESCodeDecodeQueue(ControlsServiceClient serviceClient, CancellationToken token)
    {
      if (serviceClient == null)
        throw new ArgumentNullException();

      mToken = token;
      mServiceClient = serviceClient;

      // Inizializzo la sincronizzazione sulla coda del thread, in questo modo le notifiche di arrivo delle decodifiche avvengono in modo sincrono con la UI.
      // Evita la troppa propagazioni di onNotifyPropertyChanged in diversi thread da parte dei vari CollectionViewSource/RadGridView
      mAsyncOperation = AsyncOperationManager.CreateOperation(null);
    }

    /// <summary>
    /// While true, requests only accumulate. Switching it from true to false sends every unsent
    /// request at once.
    /// </summary>
    public bool Queuing
    {
      get
      {
        return mQueuing;
      }
      set
      {
        if (mQueuing != value)
        {
          if (!value)
            ExecuteAll();
        }

        mQueuing = value;
      }
    }

    public void AddDecodeLabel(string viewName, DataParameters filters, Action<DataTable> endActionCallback)
    {
      if (filters == null)
        throw new ArgumentNullException("filters");

      // Each request gets a new GUID as its ticket, so the server's reply can be matched back to
      // it.
      Message message = new Message()
      {
        Ticket = System.Guid.NewGuid().ToString(),
        ViewName = viewName,
        Filters = filters,
        DecodeCallback = endActionCallback
      };

      // Taken under lock because ExecuteAll and the reply handler touch the same list from other
      // threads.
      lock (mSyncObject)
      {
        this.mQueue.Add(message);
      }

      // Se non sono in fase diModifica o modalita di query allora lancio la coda di decodifica
      if (!mQueuing)
        ExecuteAll();
    }

    #region Private Methods

    private void ExecuteAll()
    {
      // Avanzo tutto in locale, mi faccio dei messaggi da inviare al servizio, non invio al servizio in modo multiplo
      List<Message> messageList = null;

      lock (mSyncObject)
      {
        // Marking messages as sent inside the same lock means each message goes out in only one
        // batch, even if ExecuteAll runs again before the reply.
        messageList = mQueue.Where(a => !a.Sent).ToList();
        messageList.ForEach(a => a.Sent = true);
      }

      int count = messageList.Count;

      // Se ci sono messaggi da inviare allora aggancio e metto in coda la coda di chiamate al servizio
      if (count > 0)
      {
        // The three arrays are parallel: index i holds the ticket, view and filters of the same
        // message.
        string[] ticketArray = new string[count];
        string[] viewNameArray = new string[count];
        DataParameters[] filterArray = new DataParameters[count];

        // Avanzo i dati in inviare su un array di stringhe e id.
        for (int i = 0; i < count; i++)
        {
          Message message = messageList[i];

          ticketArray[i] = message.Ticket;
          viewNameArray[i] = message.ViewName;
          filterArray[i] = message.Filters;
        }

        // Eseguo in un thread a parte poichè essendo il chiamante la UI penso che i thread di RIA non possano partire
        // poichè la ui è impegnata nella trasmissione, con questa routine rimando l'esecuzione al prossimo giro e intanto il thread
        // torna a disposizione del sistema
        ThreadPoolHelper.QueueUserWorkItem((o) =>
        {
          mServiceClient.ESCodeDecodeLabelsAsync(ticketArray, viewNameArray, filterArray, (responseData) =>
          {
            // Avanzo tutti i messaggi con la risposta da rimuovere dalla coda
            List<Message> toDeleteMessageList = new List<Message>();

            // Convalido i messaggi, se sono stati recuperati allora comunico il risultato in sincronizzato con la ui.
            count = responseData.Count();

            for (int i = 0; i < count; i++)
            {
              // Dispose nulls the lock object, so a reply that arrives after disposal stops here.
              if (mSyncObject == null)
                return; // CANCELED

              KeyValuePair<string, DataTable> responseItem = responseData.ElementAt(i);

              // The reply is matched only against this batch. A ticket not found there throws.
              Message messageItem = messageList.FirstOrDefault(a => a.Sent && a.Ticket == responseItem.Key);

              if (messageItem == null)
                throw new Exception("Errore in decodifica asincrona");

              // Informo la ui che è arrivato il risultato della decodifica, in modo sincrono alla ui
              ThreadPoolHelper.SafePost(mAsyncOperation, (x) =>
              {
                // Decodifica dei valori tramite invio diretto alla callback
                messageItem.DecodeCallback(responseItem.Value);
                // Cleared after its single use, so the message no longer holds the caller's
                // delegate.
                messageItem.DecodeCallback = null;
              }, mToken, null);

              // Avanzo l'item
              toDeleteMessageList.Add(messageItem);
            }

            // Rimuovo dalla coda i messaggi elaborati
            object syncObject = mSyncObject;
            IList<Message> queue = mQueue;
            if (syncObject == null || queue == null)
              return; // CANCELED

            lock (syncObject)
            {
              // Messages leave the queue only after their reply is handled. Until then they stay
              // in it, marked as sent.
              toDeleteMessageList.ForEach(a => queue.Remove(a));
            }
          }, null);
        }, mToken, null);
      }
    }

    /// <summary>
    /// Implementazione del pattern Dispose
    /// </summary>
    void IDisposable.Dispose()
    {
      // Nulling the lock object first is the signal the reply handler checks before going on.
      this.mSyncObject = null;

      if (this.mQueue != null)
        this.mQueue.Clear();

      this.mQueue = null;

      if (this.mServiceClient != null)
        this.mServiceClient.Dispose();

      this.mServiceClient = null;
    }
    #endregion
  }

  /// <summary>
  /// La classe che viene inserita nella coda di asincronizzazioni delle decodifiche.
  /// </summary>
  class Message
  {
    /// <summary>
    /// Links a queued request to its entry in the server's reply.
    /// </summary>
    public string Ticket { get; set; }

    public string ViewName { get; set; }

    public DataParameters Filters { get; set; }

    public Action<DataTable> DecodeCallback { get; set; }

    /// <summary>
    /// Indica se il messaggio e' gia' stato inviato al server
    /// </summary>
    public bool Sent { get; set; }
  }
}
