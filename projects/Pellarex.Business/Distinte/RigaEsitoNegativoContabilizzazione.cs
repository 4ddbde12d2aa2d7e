/*
 * Holds one row of a temporary table: an Int16 id, a message text and a MessageType. Each value is
 * a serializable property mapped to a column of the same name. Its setter raises the base class's
 * changing and changed notifications only when the stored value actually differs.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Distinte
{
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class RigaEsitoNegativoContabilizzazione : AbstractTempTableItem
  {
    #region Private
    /// <summary>
    /// The field is Int16, so it can store only -32768 through 32767.
    /// </summary>
    private Int16 mIdPrimaNota;
    private String mMessaggio;
    private MessageType mTipoErrore;
    #endregion

    #region Public

    [DataMember, Column(Name = "IdPrimaNota")]
    public Int16 IdPrimaNota
    {
      get => mIdPrimaNota;

      set
      {
        if (mIdPrimaNota != value)
        {
          RaiseNotifyPropertyChanging("IdPrimaNota");
          mIdPrimaNota = value;
          RaiseNotifyPropertyChanged("IdPrimaNota");
        }
      }
    }

    [DataMember, Column(Name = "Messaggio")]
    public string Messaggio
    {
      get => mMessaggio;

      set
      {
        // Strings compare by content. Assigning an equal copy raises nothing, but null and an
        // empty string count as different and both notifications fire.
        if (mMessaggio != value)
        {
          RaiseNotifyPropertyChanging("Messaggio");
          mMessaggio = value;
          RaiseNotifyPropertyChanged("Messaggio");
        }
      }
    }

    [DataMember, Column(Name = "TipoErrore")]
    public MessageType TipoErrore
    {
      get => mTipoErrore;

      set
      {
        if (mTipoErrore != value)
        {
          RaiseNotifyPropertyChanging("TipoErrore");
          mTipoErrore = value;
          RaiseNotifyPropertyChanged("TipoErrore");
        }
      }
    }
    #endregion
  }
}
