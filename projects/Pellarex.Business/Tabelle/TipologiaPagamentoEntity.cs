/*
 * Edits a payment type as a card entity with nine mapped properties. Each property has a backing
 * field and a setter that raises PropertyChanging before the write and PropertyChanged after it,
 * and only when the new value differs. OnIsValid adds a message when the description is null,
 * empty or whitespace. Two string codes are limited by StringLen(2).
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
  [DataContract(Namespace = "http://www.gestionale.example/entity")]
  public class TipologiaPagamentoEntity : AbstractCardEntity
  {
    private string mTipoPagamentoDF;
    /// <summary>
    /// A short, so the identifier ranges from -32768 to 32767, unlike the int identifiers of the
    /// other entities here.
    /// </summary>
    private short mIdTipologiaPagamento;
    private string mDescrizione;
    private bool mEffetto;
    private bool mPredefinito;
    private bool mNoCanc;
    private bool mPagamentoElettronico;
    private string mModalitaPagamento;
    private string mTipoPagamentoScadenzaDaAutorizzare;

    public TipologiaPagamentoEntity()
    {
    }

    /// <summary>
    /// StringLen(2) bounds this code to two characters. The same limit applies to
    /// TipoPagamentoScadenzaDaAutorizzare further down.
    /// </summary>
    [DataMember]
    [StringLen(2)]
    [Column(Name = "TipoPagamentoDF")]
    public string TipoPagamentoDF
    {
      get { return mTipoPagamentoDF; }
      set
      {
        // For strings, != compares content ordinally. A different instance holding the same text
        // raises no events, while "ab" to "AB" does raise them.
        if (mTipoPagamentoDF != value)
        {
          RaiseNotifyPropertyChanging(nameof(TipoPagamentoDF));
          mTipoPagamentoDF = value;
          RaiseNotifyPropertyChanged(nameof(TipoPagamentoDF));
        }
      }
    }
    [DataMember]
    [Column(Name = "IdTipologiaPagamento")]
    public short IdTipologiaPagamento
    {
      get { return mIdTipologiaPagamento; }
      set
      {
        if (mIdTipologiaPagamento != value)
        {
          RaiseNotifyPropertyChanging(nameof(IdTipologiaPagamento));
          mIdTipologiaPagamento = value;
          RaiseNotifyPropertyChanged(nameof(IdTipologiaPagamento));
        }
      }
    }
    /// <summary>
    /// Marked Required, and OnIsValid checks it again with a stricter rule that also rejects
    /// whitespace-only text.
    /// </summary>
    [DataMember]
    [Required(Title = "Descrizione")]
    [Column(Name = "Descrizione")]
    public string Descrizione
    {
      get { return mDescrizione; }
      set
      {
        if (mDescrizione != value)
        {
          RaiseNotifyPropertyChanging(nameof(Descrizione));
          mDescrizione = value;
          RaiseNotifyPropertyChanged(nameof(Descrizione));
        }
      }
    }
    [DataMember]
    [Column(Name = "Effetto")]
    public bool Effetto
    {
      get { return mEffetto; }
      set
      {
        if (mEffetto != value)
        {
          RaiseNotifyPropertyChanging(nameof(Effetto));
          mEffetto = value;
          RaiseNotifyPropertyChanged(nameof(Effetto));
        }
      }
    }
    [DataMember]
    [Column(Name = "Predefinito")]
    public bool Predefinito
    {
      get { return mPredefinito; }
      set
      {
        if (mPredefinito != value)
        {
          RaiseNotifyPropertyChanging(nameof(Predefinito));
          mPredefinito = value;
          RaiseNotifyPropertyChanged(nameof(Predefinito));
        }
      }
    }
    [DataMember]
    [Column(Name = "NoCanc")]
    public bool NoCanc
    {
      get { return mNoCanc; }
      set
      {
        if (mNoCanc != value)
        {
          RaiseNotifyPropertyChanging(nameof(NoCanc));
          mNoCanc = value;
          RaiseNotifyPropertyChanged(nameof(NoCanc));
        }
      }
    }
    [DataMember]
    [Column(Name = "PagamentoElettronico")]
    public bool PagamentoElettronico
    {
      get { return mPagamentoElettronico; }
      set
      {
        if (mPagamentoElettronico != value)
        {
          RaiseNotifyPropertyChanging(nameof(PagamentoElettronico));
          mPagamentoElettronico = value;
          RaiseNotifyPropertyChanged(nameof(PagamentoElettronico));
        }
      }
    }
    [DataMember]
    [Column(Name = "ModalitaPagamento")]
    public string ModalitaPagamento
    {
      get { return mModalitaPagamento; }
      set
      {
        if (mModalitaPagamento != value)
        {
          RaiseNotifyPropertyChanging(nameof(ModalitaPagamento));
          mModalitaPagamento = value;
          RaiseNotifyPropertyChanged(nameof(ModalitaPagamento));
        }
      }
    }
    /// <summary>
    /// The column name TipoPagamentoScadDaAutoriz is a shortened form that does not match the
    /// property name, so a rename must keep both sides of this attribute correct.
    /// </summary>
    [DataMember]
    [StringLen(2)]
    [Column(Name = "TipoPagamentoScadDaAutoriz")]
    public string TipoPagamentoScadenzaDaAutorizzare
    {
      get { return mTipoPagamentoScadenzaDaAutorizzare; }
      set
      {
        if (mTipoPagamentoScadenzaDaAutorizzare != value)
        {
          RaiseNotifyPropertyChanging(nameof(TipoPagamentoScadenzaDaAutorizzare));
          mTipoPagamentoScadenzaDaAutorizzare = value;
          RaiseNotifyPropertyChanged(nameof(TipoPagamentoScadenzaDaAutorizzare));
        }
      }
    }

    /// <summary>
    /// IsNullOrWhiteSpace treats null, "" and "   " alike, so each of them adds the single
    /// Descrizione message. Any text with one visible character passes.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
      if (string.IsNullOrWhiteSpace(Descrizione))
      {
        messageList.Add(new MessageItem("Impostare la descrizione", -1, nameof(Descrizione)));
      }
    }
  }
}
