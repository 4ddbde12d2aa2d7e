using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Agenti
{
  /// <summary>
  /// Entity specifica per la gestione delle quote e del totale enasarco
  /// </summary>
  [DataContract]
  public class DistinteEnasarcoQuoteEntity : AbstractModalEntity
  {
    /// <summary>
    /// Controlla la validità dei dati presenti nella entity.
    /// </summary>
    /// <param name="messageList">Lista degli errori di validazione.</param>
    protected override void OnIsValid(MessageList messageList)
    {
    }

    #region PROPRIETÀ

    /// <summary>
    /// Starts null. SetRigaDettaglio needs it assigned and holding at least one row when it has to
    /// number a new row.
    /// </summary>
    private ObservableList<DistinteEnasarcoRigaQuota> mDettagliQuoteEnasarco = null;
    /// <summary>
    /// Lista dei dettagli delle quote enasarco
    /// </summary>
    [DataMember]
    public ObservableList<DistinteEnasarcoRigaQuota> DettagliQuoteEnasarco
    {
      get { return mDettagliQuoteEnasarco; } 
      set
      {
        if (mDettagliQuoteEnasarco != value)
        {
          RaiseNotifyPropertyChanging("DettagliQuoteEnasarco");
          mDettagliQuoteEnasarco = value;
          RaiseNotifyPropertyChanged("DettagliQuoteEnasarco");
        };
      }
    }

    /// <summary>
    /// Parametri per la lettura dei dettagli
    /// </summary>
    [DataMember]
    public DettaglioDistinteEnasarcoParametri ParametriDettagli
    {
      get;
      set;
    }

    /// <summary>
    /// Setta la riga corrente del dettaglio.
    /// </summary>
    /// <param name="distinteEnasarcoRigaQuota">dati della riga distinte</param>
    public void SetRigaDettaglio(DistinteEnasarcoRigaQuota distinteEnasarcoRigaQuota)
    {
      // ParametriDettagli must be set first, or this throws NullReferenceException. The row is
      // only stamped with ids here; it is not added to DettagliQuoteEnasarco.
      distinteEnasarcoRigaQuota.IdDoc = ParametriDettagli.IdDoc;
      distinteEnasarcoRigaQuota.IdRiga = ParametriDettagli.IdRiga;
      // An IdRigaQuota of 0 means the row has no number yet. Rows with an id keep it.
      if (distinteEnasarcoRigaQuota.IdRigaQuota == 0)
      {
        // The next number is the highest in the list plus one, e.g. 1, 2, 5 gives 6. Max throws
        // InvalidOperationException on an empty list, so the first row cannot be numbered this
        // way.
        distinteEnasarcoRigaQuota.IdRigaQuota = DettagliQuoteEnasarco.Max(a => a.IdRigaQuota) + 1;
      }
    }

    #endregion
  }
}
