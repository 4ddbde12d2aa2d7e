/*
 * Edits a VAT tribute code as a card entity with six mapped properties. The class uses the same
 * notifying-setter pattern as the other entities here: compare, raise Changing, store, raise
 * Changed. Its validation override adds no messages, so the only declared rule is the Required
 * attribute on Descrizione.
 */
using System.Runtime.Serialization;

using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
  [DataContract(Namespace = "http://www.gestionale.example/entity")]
  public class TributiIvaEntity : AbstractCardEntity
  {
    private string mCodiceTributo;
    private string mDescrizione;
    private TipoUsoTributo mUsoTributo;
    private bool mDisattivo;
    private bool mPredefinito;
    private bool mNoCanc;

    /// <summary>
    /// CodiceTributo has neither Required nor StringLen, unlike Descrizione below.
    /// </summary>
    [DataMember]
    [Column(Name = "CodTributo")]
    public string CodiceTributo
    {
      get { return mCodiceTributo; }
      set
      {
        if (mCodiceTributo != value)
        {
          RaiseNotifyPropertyChanging(nameof(CodiceTributo));
          mCodiceTributo = value;
          RaiseNotifyPropertyChanged(nameof(CodiceTributo));
        }
      }
    }
    [DataMember]
    [Column(Name = "Descrizione")]
    [Required(Title = "Descrizione")]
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
    [Column(Name = "UsoTributo")]
    public TipoUsoTributo UsoTributo
    {
      get { return mUsoTributo; }
      set
      {
        // Enum values are compared by their underlying value, so reassigning the current
        // UsoTributo raises no events.
        if (mUsoTributo != value)
        {
          RaiseNotifyPropertyChanging(nameof(UsoTributo));
          mUsoTributo = value;
          RaiseNotifyPropertyChanged(nameof(UsoTributo));
        }
      }
    }
    [DataMember]
    [Column(Name = "Disattivo")]
    public bool Disattivo
    {
      get { return mDisattivo; }
      set
      {
        if (mDisattivo != value)
        {
          RaiseNotifyPropertyChanging(nameof(Disattivo));
          mDisattivo = value;
          RaiseNotifyPropertyChanged(nameof(Disattivo));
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
    /// Adds nothing to messageList. Unlike VariazioniEntity, a blank Descrizione produces no
    /// message from this override.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
    }
  }
}
