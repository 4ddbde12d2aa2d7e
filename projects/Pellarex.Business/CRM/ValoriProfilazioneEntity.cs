/*
 * Represents a profiling value as a card entity: an integer code, a required Descrizione, and a
 * collection of RigaValoriProfilazione rows. The two scalar properties notify on change; the row
 * collection does not.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;
using System.Resources;

namespace Pellarex.CRM
{
  [DataContract(Namespace = EntityHelper.NAMESPACE)]
  public class ValoriProfilazioneEntity : AbstractCardEntity
  {
    #region Members
    private int mValoreProfilazione;
    private string mDescrizione;
    #endregion
    #region Properties
    /// <summary>
    /// Maps to CodValProfilazione, the same column that RigaValoriProfilazione.ValoreProfilazione
    /// uses.
    /// </summary>
    [DataMember]
    [Column(Name = "CodValProfilazione")]
    public int ValoreProfilazione
    {
      get
      {
        return mValoreProfilazione;
      }
      set
      {
        if (mValoreProfilazione != value)
        {
          RaiseNotifyPropertyChanging(nameof(ValoreProfilazione));
          mValoreProfilazione = value;
          RaiseNotifyPropertyChanged(nameof(ValoreProfilazione));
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
        if (mDescrizione != value)
        {
          RaiseNotifyPropertyChanging(nameof(Descrizione));
          mDescrizione = value;
          RaiseNotifyPropertyChanged(nameof(Descrizione));
        }
      }
    }
    /// <summary>
    /// Auto-property with no initializer and no notification. It stays null until assigned, and
    /// replacing the collection raises no change events.
    /// </summary>
    [DataMember]
    public ObservableSlave1N<RigaValoriProfilazione> RigheValoriProfilazione { get; set; }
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
