/*
 * Holds one result row as a temp-table item: a relation id, an error text and its message type,
 * each mapped to a column of the same name and serialized as a data member. Each setter compares
 * the new value with the stored one. Only on a change does it raise the base class's changing
 * notification, write the field, then raise the changed notification, so assigning an equal value
 * fires no events.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
  [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
  public class RigaEsitoNegativoGenerazioneOrdiniFatturazione : AbstractTempTableItem
  {
    #region Field Region
    private Int32 mIdDocRelationInfo;
    private String mErrore;
    private MessageType mTipoErrore;
    #endregion

    #region Property Region
    /// <summary>
    /// IdDocRelationInfo
    /// </summary>
    [DataMemberAttribute]
    [ColumnAttribute(Name = "IdDocRelationInfo")]
    public Int32 IdDocRelationInfo
    {
      get { return mIdDocRelationInfo; }
      set
      {
        if (mIdDocRelationInfo != value)
        {
          RaiseNotifyPropertyChanging("IdDocRelationInfo");
          mIdDocRelationInfo = value;
          RaiseNotifyPropertyChanged("IdDocRelationInfo");
        }
      }
    }
    /// <summary>
    /// Errore
    /// </summary>
    [DataMemberAttribute]
    [ColumnAttribute(Name = "Errore")]
    public String Errore
    {
      get { return mErrore; }
      set
      {
        // String inequality compares contents, so reassigning an equal string, or null over null,
        // raises no notifications.
        if (mErrore != value)
        {
          RaiseNotifyPropertyChanging("Errore");
          mErrore = value;
          RaiseNotifyPropertyChanged("Errore");
        }
      }
    }
    /// <summary>
    /// TipoErrore
    /// </summary>
    [DataMemberAttribute]
    [ColumnAttribute(Name = "TipoErrore")]
    public MessageType TipoErrore
    {
      get { return mTipoErrore; }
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

    #region Constructor

    /// <summary>
    /// Adds nothing to the base constructor; the fields start at zero, null and the enum's default
    /// value.
    /// </summary>
    public RigaEsitoNegativoGenerazioneOrdiniFatturazione() : base()
    {
    }
    #endregion 
  }
}
