/*
 * Represents one FIRR document line: document and row ids, row number, registry id, business name,
 * FIRR total and calculation base. It is an updatable DataContract entity whose DataMember
 * properties each carry a Column name. Setters notify changing, assign, then notify changed, and
 * only when the value differs.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Agenti
{
  [DataContract]
  public class RigaDocumentiFirr : AbstractUpdatableEntity
  {
    private int mIdDocumento = 0;
    private int mIdRiga = 0;
    private int mNrRiga = 0;
    private int mIdAnagrafica = 0;
    /// <summary>
    /// Unlike the numeric fields, this one has no initializer and so starts as null.
    /// </summary>
    private String mRagioneSociale;
    /// <summary>
    /// Backs the TotaleFirr property, not a property named ImportoFirr. Column and notification
    /// names both use TotaleFirr.
    /// </summary>
    private decimal mImportoFirr = 0;
    private decimal mBaseDiCalcolo = 0;

    #region Proprieta

    /// <summary>
    /// The Column name IdDoc differs from the property name, while notifications use IdDocumento.
    /// </summary>
    [DataMember]
    [Column(Name="IdDoc")]
    public int IdDocumento
    {
      get { return mIdDocumento; }
      set
      {
        if (mIdDocumento != value)
        {
          RaiseNotifyPropertyChanging("IdDocumento");
          mIdDocumento = value;
          RaiseNotifyPropertyChanged("IdDocumento");
        }
      }
    }
    [DataMember]
    [Column(Name="IdRiga")]
    public int IdRiga
    {
      get { return mIdRiga; }
      set
      {
        if (mIdRiga != value)
        {
          RaiseNotifyPropertyChanging("IdRiga");
          mIdRiga = value;
          RaiseNotifyPropertyChanged("IdRiga");
        }
      }
    }
    [DataMember]
    [Column(Name="NrRiga")]
    public int NrRiga
    {
      get { return mNrRiga; }
      set
      {
        if (mNrRiga != value)
        {
          RaiseNotifyPropertyChanging("NrRiga");
          mNrRiga = value;
          RaiseNotifyPropertyChanged("NrRiga");
        }
      }
    }
    [DataMember]
    [Column(Name="IdAnagrafica")]
    public int IdAnagrafica
    {
      get { return mIdAnagrafica; }
      set
      {
        if (mIdAnagrafica != value)
        {
          RaiseNotifyPropertyChanging("IdAnagrafica");
          mIdAnagrafica = value;
          RaiseNotifyPropertyChanged("IdAnagrafica");
        }
      }
    }
    [DataMember]
    [Column(Name="RagioneSociale")]
    public String RagioneSociale
    {
      get { return mRagioneSociale; }
      set
      {
        if (mRagioneSociale != value)
        {
          RaiseNotifyPropertyChanging("RagioneSociale");
          mRagioneSociale = value;
          RaiseNotifyPropertyChanged("RagioneSociale");
        }
      }
    }
    [DataMember]
    [Column(Name="TotaleFirr")]
    public decimal TotaleFirr
    {
      get { return mImportoFirr; }
      set
      {
        if (mImportoFirr != value)
        {
          RaiseNotifyPropertyChanging("TotaleFirr");
          mImportoFirr = value;
          RaiseNotifyPropertyChanged("TotaleFirr");
        }
      }
    }
    
    [DataMember]
    [Column(Name="BaseDiCalcolo")]
    public decimal BaseDiCalcolo
    {
      get { return mBaseDiCalcolo; }
      set
      {
        // Decimal equality ignores trailing zeros, so 10.0m over 10.00m raises no event.
        if (mBaseDiCalcolo != value)
        {
          RaiseNotifyPropertyChanging("BaseDiCalcolo");
          mBaseDiCalcolo = value;
          RaiseNotifyPropertyChanged("BaseDiCalcolo");
        }
      }
    }
    
    #endregion
  }
}
