/*
 * Edits a variation code as a card entity. The class has five notifying properties, including the
 * TipoNaturaVariazione enum Natura, and a validation override that flags a blank description. Each
 * setter raises its change events only when the stored value actually changes.
 */
using System.Runtime.Serialization;

using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
  [DataContract(Namespace = "http://www.gestionale.example/entity")]
  public class VariazioniEntity : AbstractCardEntity
  {
    private string mCodiceVariazione;
    private string mDescrizione;
    private bool mPredefinito;
    private bool mNoCanc;
    private TipoNaturaVariazione mNatura;

    /// <summary>
    /// CodiceVariazione maps to column CodVariazione and, unlike Descrizione, carries no Required
    /// attribute.
    /// </summary>
    [DataMember]
    [Column(Name = "CodVariazione")]
    public string CodiceVariazione
    {
      get { return mCodiceVariazione; }
      set
      {
        if (mCodiceVariazione != value)
        {
          RaiseNotifyPropertyChanging(nameof(CodiceVariazione));
          mCodiceVariazione = value;
          RaiseNotifyPropertyChanged(nameof(CodiceVariazione));
        }
      }
    }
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
    /// <summary>
    /// Natura is an enum. Its default is the enum's zero value until it is assigned, and the check
    /// below does not look at it.
    /// </summary>
    [DataMember]
    [Column(Name = "Natura")]
    public TipoNaturaVariazione Natura
    {
      get { return mNatura; }
      set
      {
        if (mNatura != value)
        {
          RaiseNotifyPropertyChanging(nameof(Natura));
          mNatura = value;
          RaiseNotifyPropertyChanged(nameof(Natura));
        }
      }
    }

    /// <summary>
    /// Whitespace-only text such as "  " counts as missing and adds the Descrizione message, just
    /// as null or "" would.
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
