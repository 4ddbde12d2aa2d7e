/*
 * Holds the options for processing cash register reports: a registration date, two flags choosing
 * whether to post accounting corrispettivi, warehouse movements or both, and the
 * ParametriScontrini settings those operations read. OnIsValid turns missing settings into error
 * messages, checking only the settings needed by the flags that are on. ScontrinoDaContabilizzare
 * is a plain row read from temp-table columns, carrying a VAT code, totals, cash id, accounts and
 * a return flag.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
  [DataContract(Namespace = "http://www.pellarex.example/entity")]
  public class RapportiCassaEntity : AbstractActionViewEntity
  {
    private DateTime mDataRegistrazione;
    private bool mGeneraCorrispettiviContabili;
    private bool mGeneraMovimentiMagazzino;

    /// <summary>
    /// Collects every problem instead of stopping at the first, so the user sees all missing
    /// settings at once. Example: both flags on, every id 0 and every code blank gives 11 errors (9
    /// for corrispettivi, 2 for warehouse); both flags off gives exactly 1. When either flag is on,
    /// ParametriScontrini must be non-null, or the first property access throws
    /// NullReferenceException.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
      // With both flags off the later blocks are skipped, so ParametriScontrini is never read and
      // may be null.
      if (!GeneraCorrispettiviContabili && !GeneraMovimentiMagazzino)
        messageList.Add(new MessageItem("Impostare una Operazione da Effettuare", -1, MessageType.Error));
      if (GeneraCorrispettiviContabili)
      {
        // An id of 0 counts as not configured; any non-zero id passes without a check that such a
        // cash exists.
        if (ParametriScontrini.IdCassaContantiDefault == 0)
          messageList.Add(new MessageItem("Impostare la Cassa Corrispettivi Contanti nei Parametri Scontrini", -1, MessageType.Error));
        if (ParametriScontrini.IdCassaAssegnoDefault == 0)
          messageList.Add(new MessageItem("Impostare la Cassa Corrispettivi Assegni nei Parametri Scontrini", -1, MessageType.Error));
        if (ParametriScontrini.IdCassaCartaCreditoDefault == 0)
          messageList.Add(new MessageItem("Impostare la Cassa Corrispettivi Carta di Credito nei Parametri Scontrini", -1, MessageType.Error));
        if (ParametriScontrini.IdCassaPOSDefault == 0)
          messageList.Add(new MessageItem("Impostare la Cassa Corrispettivi POS nei Parametri Scontrini", -1, MessageType.Error));
        if (ParametriScontrini.IdCassaBuonoPastoDefault == 0)
          messageList.Add(new MessageItem("Impostare la Cassa Corrispettivi BuonoPasto nei Parametri Scontrini", -1, MessageType.Error));
        if (ParametriScontrini.IdCassaCorrispettiviDefault == 0)
          messageList.Add(new MessageItem("Impostare la Cassa Corrispettivi di Default nei Parametri Scontrini", -1, MessageType.Error));
        // Null, empty and whitespace-only codes all count as missing.
        if (string.IsNullOrWhiteSpace(ParametriScontrini.CodCausaleCorrispettivi))
          messageList.Add(new MessageItem("Impostare la Causale Contabile Corrispettivi nei Parametri Scontrini", -1, MessageType.Error));
        if (string.IsNullOrWhiteSpace(ParametriScontrini.CodCausaleStorni))
          messageList.Add(new MessageItem("Impostare la Causale Contabile Storni nei Parametri Scontrini", -1, MessageType.Error));
        if (ParametriScontrini.IdCassaNonRiscossoDefault == 0)
          messageList.Add(new MessageItem("Impostare la Cassa Corrispettivi Non Riscosso nei Parametri Scontrini", -1, MessageType.Error));
      }
      // Returns early when warehouse movements are off, so Causale and Deposito are checked only
      // when that operation is requested.
      if (!GeneraMovimentiMagazzino)
        return;
      if (string.IsNullOrWhiteSpace(ParametriScontrini.Causale))
        messageList.Add(new MessageItem("Impostare la Causale di Magazzino nei Parametri Scontrini", -1, MessageType.Error));
      if (string.IsNullOrWhiteSpace(ParametriScontrini.Deposito))
        messageList.Add(new MessageItem("Impostare il Deposito nei Parametri Scontrini", -1, MessageType.Error));
    }

    [DataMember]
    public DateTime DataRegistrazione
    {
      get => mDataRegistrazione;
      set
      {
        if (!(mDataRegistrazione != value))
          return;
        RaiseNotifyPropertyChanging("DataRegistrazione");
        mDataRegistrazione = value;
        RaiseNotifyPropertyChanged("DataRegistrazione");
      }
    }

    [DataMember]
    public bool GeneraCorrispettiviContabili
    {
      get => mGeneraCorrispettiviContabili;
      set
      {
        if (mGeneraCorrispettiviContabili != value)
        {
          RaiseNotifyPropertyChanging("GeneraCorrispettiviContabili");
          mGeneraCorrispettiviContabili = value;
          RaiseNotifyPropertyChanged("GeneraCorrispettiviContabili");
        }
      }
    }

    [DataMember]
    public bool GeneraMovimentiMagazzino
    {
      get => mGeneraMovimentiMagazzino;
      set
      {
        if (mGeneraMovimentiMagazzino != value)
        {
          RaiseNotifyPropertyChanging("GeneraMovimentiMagazzino");
          mGeneraMovimentiMagazzino = value;
          RaiseNotifyPropertyChanged("GeneraMovimentiMagazzino");
        }
      }
    }

    /// <summary>
    /// An auto-property with no change notification, unlike the field-backed properties above.
    /// </summary>
    [DataMember]
    public ParametriScontrini ParametriScontrini
    {
      get;
      set;
    }

    /// <summary>
    /// OnIsValid does not consult CassaConnessa.
    /// </summary>
    [DataMember]
    public bool CassaConnessa
    {
      get;
      set;
    }
  }

  /// <summary>
  /// Plain auto-properties with no notifications. Iva, Conto and Contropartita read the columns
  /// CodIva, CodConto and CodContropartita, so it is the attribute, not the property name, that
  /// must match the temp table.
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.example/entity")]
  public class ScontrinoDaContabilizzare : AbstractTempTableItem
  {
    [DataMember]
    [Column(Name = "CodIva")]
    public string Iva
    {
      get;
      set;
    }

    [DataMember]
    [Column(Name = "TotaleNetto")]
    public decimal TotaleNetto
    {
      get;
      set;
    }

    [DataMember]
    [Column(Name = "Totale")]
    public decimal Totale
    {
      get;
      set;
    }

    [DataMember]
    [Column(Name = "IdCassaCorrispettivo")]
    public int IdCassaCorrispettivo
    {
      get;
      set;
    }

    [DataMember]
    [Column(Name = "CodConto")]
    public string Conto
    {
      get;
      set;
    }

    [DataMember]
    [Column(Name = "CodContropartita")]
    public string Contropartita
    {
      get;
      set;
    }

    [DataMember]
    [Column(Name = "IdBancaPOS")]
    public int IdBancaPOS
    {
      get;
      set;
    }

    [DataMember]
    [Column(Name = "Reso")]
    public bool Reso
    {
      get;
      set;
    }

    [DataMember]
    [Column(Name = "SezionaleIva")]
    public string SezionaleIva
    {
      get;
      set;
    }
  }
}
