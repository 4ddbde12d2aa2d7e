/*
 * Edits a financial item as a card entity with two notifying string properties, a code of at most
 * 6 characters and a description of at most 40. Both properties are marked Required, and OnIsValid
 * adds its own message for a blank description.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
  [DataContract(Namespace = "http://www.gestionale.example/entity")]
  public class VociFinanziarieEntity : AbstractCardEntity
  {
    private string mCodVoceFinanziaria;
    private string mDescrizione;

    public VociFinanziarieEntity()
    {
    }

    /// <summary>
    /// CodVoceFinanziaria is Required and limited to 6 characters, but OnIsValid does not check it.
    /// </summary>
    [DataMember]
    [Required(Title = "CodVoceFinanziaria")]
    [StringLen(6)]
    [Column(Name = "CodVoceFinanziaria")]
    public string CodVoceFinanziaria
    {
      get { return mCodVoceFinanziaria; }
      set
      {
        if (mCodVoceFinanziaria != value)
        {
          RaiseNotifyPropertyChanging(nameof(CodVoceFinanziaria));
          mCodVoceFinanziaria = value;
          RaiseNotifyPropertyChanged(nameof(CodVoceFinanziaria));
        }
      }
    }
    [DataMember]
    [Required(Title = "Descrizione")]
    [StringLen(40)]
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

    /// <summary>
    /// Only Descrizione is checked here. Null, empty or whitespace text adds one message naming
    /// that property.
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
