/*
 * Represents a profiling type as a card entity, with a string code and a required Descrizione,
 * both change-notifying. Its OnIsValid adds nothing and does not call the base implementation.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;
using System.Resources;

namespace Pellarex.CRM
{
  [DataContract(Namespace = EntityHelper.NAMESPACE)]
  public class TipologieProfilazioneEntity : AbstractCardEntity
  {
    #region Members
    private string mTipologia;
    private string mDescrizione;

    #endregion
    #region Properties
    /// <summary>
    /// The property Tipologia is stored in column CodTipologia. Keep the Column name unchanged if
    /// the property is renamed.
    /// </summary>
    [DataMember]
    [Column(Name = "CodTipologia")]
    public string Tipologia
    {
      get
      {
        return mTipologia;
      }
      set
      {
        if (mTipologia != value)
        {
          RaiseNotifyPropertyChanging(nameof(Tipologia));
          mTipologia = value;
          RaiseNotifyPropertyChanged(nameof(Tipologia));
        }
      }
    }

    [DataMember]
    [Column(Name = "Descrizione")]
    [Required(Title = "Descrizione")]
    public string Descrizione
    {
      get
      {
        return mDescrizione;
      }
      set
      {
        // Setting the same text again does nothing, because string != compares contents, not
        // references.
        if (mDescrizione != value)
        {
          RaiseNotifyPropertyChanging(nameof(Descrizione));
          mDescrizione = value;
          RaiseNotifyPropertyChanged(nameof(Descrizione));
        }
      }
    }
    #endregion
    #region ctor
    #endregion ctor
    #region Override di AbstractEntity

    /// <summary>
    /// Override del metodo <see cref="AbstractEntity.OnIsValid"></see>.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
    }
    #endregion
  }
}
