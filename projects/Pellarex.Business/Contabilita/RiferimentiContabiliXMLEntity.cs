/*
 * Filter and result holder for an analysis of accounting references to XML documents. Callers set
 * the document type, the analysis type, an optional party id and the registration and document
 * date ranges; the matching rows are placed in the Righe temporary table. Every setter raises
 * change notifications only when the value really changes. OnIsValid rejects the entity when all
 * four date bounds are empty, so at least one date must be given before the filters are used.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
  [DataContract(Namespace = "http://www.pellarex.example/entity")]
  public class RiferimentiContabiliXMLEntity : AbstractActionViewEntity
  {
    #region Variabili
    /// <summary>
    /// Enum choosing which document type to analyse; its values are defined elsewhere, and this
    /// class applies no rule to them.
    /// </summary>
    private TipoDocRiferimentiXML mTipoDocumento;
    private DateTime mDaDataRegistrazione;
    private DateTime mADataRegistrazione;
    private DateTime mDaDataDocumento;
    private DateTime mADataDocumento;
    private TipoAnalisiRiferimentiXML mTipoAnalisi;
    /// <summary>
    /// Party id filter. It is not checked in OnIsValid, so zero passes validation like any other
    /// value.
    /// </summary>
    private int mIdAnagrafica;
    /// <summary>
    /// Result rows, likely RigaRiferimentiXML items given their matching columns, though this class
    /// never reads them.
    /// </summary>
    private TempTable mRighe;

    #endregion

    #region Costruttore

    /// <summary>
    /// Empty: fields keep their defaults, so every date starts as DateTime.MinValue and Righe
    /// starts as null.
    /// </summary>
    public RiferimentiContabiliXMLEntity()
    {
    }
    
    #endregion

    #region Proprieta'

    [DataMember]
    public TipoDocRiferimentiXML TipoDocumento
    {
      get { return mTipoDocumento; }
      set
      {
        if (mTipoDocumento != value)
        {
          RaiseNotifyPropertyChanging("TipoDocumento");
          mTipoDocumento = value;
          RaiseNotifyPropertyChanged("TipoDocumento");
        }
      }
    }


    [DataMember]
    public DateTime DaDataRegistrazione
    {
      get { return mDaDataRegistrazione; }
      set
      {
        if (mDaDataRegistrazione != value)
        {
          RaiseNotifyPropertyChanging("DaDataRegistrazione");
          mDaDataRegistrazione = value;
          RaiseNotifyPropertyChanged("DaDataRegistrazione");
        }
      }
    }


    [DataMember]
    public DateTime ADataRegistrazione
    {
      get { return mADataRegistrazione; }
      set
      {
        if (mADataRegistrazione != value)
        {
          RaiseNotifyPropertyChanging("ADataRegistrazione");
          mADataRegistrazione = value;
          RaiseNotifyPropertyChanged("ADataRegistrazione");
        }
      }
    }

    [DataMember]
    public DateTime DaDataDocumento
    {
      get { return mDaDataDocumento; }
      set
      {
        if (mDaDataDocumento != value)
        {
          RaiseNotifyPropertyChanging("DaDataDocumento");
          mDaDataDocumento = value;
          RaiseNotifyPropertyChanged("DaDataDocumento");
        }
      }
    }

    [DataMember]
    public DateTime ADataDocumento
    {
      get { return mADataDocumento; }
      set
      {
        if (mADataDocumento != value)
        {
          RaiseNotifyPropertyChanging("ADataDocumento");
          mADataDocumento = value;
          RaiseNotifyPropertyChanged("ADataDocumento");
        }
      }
    }

    [DataMember]
    public TipoAnalisiRiferimentiXML TipoAnalisi
    {
      get { return mTipoAnalisi; }
      set
      {
        if (mTipoAnalisi != value)
        {
          RaiseNotifyPropertyChanging("TipoAnalisi");
          mTipoAnalisi = value;
          RaiseNotifyPropertyChanged("TipoAnalisi");
        }
      }
    }

    [DataMember]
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
    public TempTable Righe
    {
      get { return mRighe; }
      set
      {
        if (mRighe != value)
        {
          RaiseNotifyPropertyChanging("Righe");
          mRighe = value;
          RaiseNotifyPropertyChanged("Righe");
        }
      }
    }

    #endregion

    #region Metodi

    /// <summary>
    /// Checks only whether a date filter exists; the order of each Da/A pair is not compared here.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
      // The error fires only when all four dates count as null dates according to
      // DBHelper.IsNullDate. Filling any one of them, for example only ADataDocumento, is enough
      // to pass.
      if (DBHelper.IsNullDate(DaDataRegistrazione) && 
           DBHelper.IsNullDate(ADataRegistrazione) &&
            DBHelper.IsNullDate(ADataDocumento) && 
             DBHelper.IsNullDate(DaDataDocumento))
      {
        // The message is attached to the DaDataRegistrazione property name and carries the code
        // -1.
        messageList.Add(new MessageItem("Deve essere compilato almeno un filtro per Data", -1, "DaDataRegistrazione"));
      }
    }

    #endregion
  }
}
