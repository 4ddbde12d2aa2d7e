/*
 * Row of the XML references temporary table, mapping each column onto a property and implementing
 * IUpdatableEntity. Each setter compares the new value with the stored field and raises
 * PropertyChanging and PropertyChanged only on a real change, so the framework can track edits row
 * by row. The rows carry the prima nota id, the document id and type, the party name, the causal
 * code, the registration and document dates and numbers, and the XML file name. This matches the
 * filters of RiferimentiContabiliXMLEntity, which holds these rows in its Righe table.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
  public class RigaRiferimentiXML : AbstractTempTableItem, IUpdatableEntity
  {
    #region Variabili
    private int mIdPrimaNota;
    private int mIdDoc;
    /// <summary>
    /// Typed as TipologiaDocumento, a different enum from the TipoDocRiferimentiXML filter on
    /// RiferimentiContabiliXMLEntity.
    /// </summary>
    private TipologiaDocumento mTipoDoc;
    private string mRagioneSociale;
    private string mCodCausale;
    private DateTime mDataRegistrazione;
    private DateTime mDataDocumento;
    private string mNumeroDocumento;
    private string mNomeFileXML;

    #endregion

    #region Proprieta'

    [DataMember]
    [Column(Name = "IdPrimaNota")]
    public int IdPrimaNota
    {
      get { return mIdPrimaNota; }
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

    [DataMember]
    [Column(Name = "IdDoc")]
    public int IdDoc
    {
      get { return mIdDoc; }
      set
      {
        if (mIdDoc != value)
        {
          RaiseNotifyPropertyChanging("IdDoc");
          mIdDoc = value;
          RaiseNotifyPropertyChanged("IdDoc");
        }
      }
    }

    /// <summary>
    /// Mapped to the TipoDocumento column. Notifications for this property also use the name
    /// TipoDocumento, not TipoDoc, so listeners filtering on the property name must match that
    /// string.
    /// </summary>
    [DataMember]
    [Column(Name = "TipoDocumento")]
    public TipologiaDocumento TipoDoc
    {
      get { return mTipoDoc; }
      set
      {
        if (mTipoDoc != value)
        {
          RaiseNotifyPropertyChanging("TipoDocumento");
          mTipoDoc = value;
          RaiseNotifyPropertyChanged("TipoDocumento");
        }
      }
    }

    [DataMember]
    [Column(Name = "RagioneSociale")]
    public string RagioneSociale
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
    [Column(Name = "CodCausale")]
    public string CodCausale
    {
      get { return mCodCausale; }
      set
      {
        if (mCodCausale != value)
        {
          RaiseNotifyPropertyChanging("CodCausale");
          mCodCausale = value;
          RaiseNotifyPropertyChanged("CodCausale");
        }
      }
    }

    [DataMember]
    [Column(Name = "DataRegistrazione")]
    public DateTime DataRegistrazione
    {
      get { return mDataRegistrazione; }
      set
      {
        if (mDataRegistrazione != value)
        {
          RaiseNotifyPropertyChanging("DataRegistrazione");
          mDataRegistrazione = value;
          RaiseNotifyPropertyChanged("DataRegistrazione");
        }
      }
    }

    [DataMember]
    [Column(Name = "DataDocumento")]
    public DateTime DataDocumento
    {
      get { return mDataDocumento; }
      set
      {
        if (mDataDocumento != value)
        {
          RaiseNotifyPropertyChanging("DataDocumento");
          mDataDocumento = value;
          RaiseNotifyPropertyChanged("DataDocumento");
        }
      }
    }

    [DataMember]
    [Column(Name = "NumeroDocumento")]
    public string NumeroDocumento
    {
      get { return mNumeroDocumento; }
      set
      {
        if (mNumeroDocumento != value)
        {
          RaiseNotifyPropertyChanging("NumeroDocumento");
          mNumeroDocumento = value;
          RaiseNotifyPropertyChanged("NumeroDocumento");
        }
      }
    }

    /// <summary>
    /// Name of the XML file linked to the row, stored as given without any path or extension
    /// handling.
    /// </summary>
    [DataMember]
    [Column(Name = "NomeFileXML")]
    public string NomeFileXML
    {
      get { return mNomeFileXML; }
      set
      {
        if (mNomeFileXML != value)
        {
          RaiseNotifyPropertyChanging("NomeFileXML");
          mNomeFileXML = value;
          RaiseNotifyPropertyChanged("NomeFileXML");
        }
      }
    }

    #endregion
  }
}
