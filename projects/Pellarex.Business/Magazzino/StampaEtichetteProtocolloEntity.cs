/*
 * Carries the parameters of a protocol label print action: barcode and printer-language types, an
 * import schema, a copy count, a calculation date, the label source, numbering values and free
 * text. SetTipoEtichettaBarCode copies a label type's settings onto the entity in one step. Each
 * of those assignments goes through the notifying setters, and the method returns the label type's
 * import schema through an out parameter. Two helpers convert text to and from Base64 over UTF-8
 * bytes. Only TipoBarCode, SchemaImportazioneBarCode, NumeroCopie and DataCalcolo carry the
 * Refresh parameter marker; the remaining members are serialized without it.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;
using System.Text;

namespace Pellarex.Magazzino
{
  /// <summary>
  /// Classe di tipo Entity con relativi metodi, proprietà e istanze.
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class StampaEtichetteProtocolloEntity : AbstractActionViewEntity
  {
    #region Fields

    private String mTipoEtichetteBarCode;
    private TipoStampaEtichetteBarCode mTipoStampaEtichetteBarCode;
    private TipoBarCode mTipoBarCode;
    private TipoLinguaggioStampante mTipoLinguaggioStampante;
    private string mSchemaImportazioneBarCode;
    private Int32 mNumeroCopie;
    private DateTime mDataCalcolo;
    private Boolean mUsaEtichettaDaFileSystem;
    private String mEtichetta;
    private Int32 mUltimoNumero;
    private Int32 mNumeroProtocollo;
    private string mTesto;


    #endregion Fields

    public StampaEtichetteProtocolloEntity() : base()
    {
      TipoEtichettaBarCode tipoEtichettaBarCodeEDI = new TipoEtichettaBarCode();
    }

    #region Properties

    [DataMember]
    public String TipoEtichetteBarCode
    {
      get { return mTipoEtichetteBarCode; }
      set
      {
        if (mTipoEtichetteBarCode != value)
        {
          RaiseNotifyPropertyChanging("TipoEtichetteBarCode");
          mTipoEtichetteBarCode = value;
          RaiseNotifyPropertyChanged("TipoEtichetteBarCode");
        }
      }
    }

    [DataMember]
    public TipoStampaEtichetteBarCode TipoStampaEtichetteBarCode
    {
      get { return mTipoStampaEtichetteBarCode; }
      set
      {
        if (mTipoStampaEtichetteBarCode != value)
        {
          RaiseNotifyPropertyChanging("TipoStampaEtichetteBarCode");
          mTipoStampaEtichetteBarCode = value;
          RaiseNotifyPropertyChanged("TipoStampaEtichetteBarCode");
        }
      }
    }

    [DataMember]
    [DataParameter(Group = "Refresh", Name = "TipoBarCode")]
    public TipoBarCode TipoBarCode
    {
      get { return mTipoBarCode; }
      set
      {
        if (mTipoBarCode != value)
        {
          RaiseNotifyPropertyChanging("TipoBarCode");
          mTipoBarCode = value;
          RaiseNotifyPropertyChanged("TipoBarCode");
        }
      }
    }

    [DataMember]
    public TipoLinguaggioStampante TipoLinguaggioStampante
    {
      get { return mTipoLinguaggioStampante; }
      set
      {
        if (mTipoLinguaggioStampante != value)
        {
          RaiseNotifyPropertyChanging("TipoLinguaggioStampante");
          mTipoLinguaggioStampante = value;
          RaiseNotifyPropertyChanged("TipoLinguaggioStampante");
        }
      }
    }

    [DataMember]
    [DataParameter(Group = "Refresh", Name = "SchemaImportazioneBarCode")]
    public string SchemaImportazioneBarCode
    {
      get { return mSchemaImportazioneBarCode; }
      set
      {
        if (mSchemaImportazioneBarCode != value)
        {
          RaiseNotifyPropertyChanging("SchemaImportazioneBarCode");
          mSchemaImportazioneBarCode = value;
          RaiseNotifyPropertyChanged("SchemaImportazioneBarCode");
        }
      }
    }

    /// <summary>
    /// Starts at 0 on a new instance; the setter accepts any Int32, zero and negatives included,
    /// with no range check here.
    /// </summary>
    [DataMember]
    [DataParameter(Group = "Refresh", Name = "NumeroCopie")]
    public Int32 NumeroCopie
    {
      get { return mNumeroCopie; }
      set
      {
        if (mNumeroCopie != value)
        {
          RaiseNotifyPropertyChanging("NumeroCopie");
          mNumeroCopie = value;
          RaiseNotifyPropertyChanged("NumeroCopie");
        }
      }
    }

    /// <summary>
    /// DateTime equality compares ticks only. A value with the same ticks but a different Kind
    /// counts as unchanged, so no event is raised and the stored Kind is kept.
    /// </summary>
    [DataMember]
    [DataParameter(Group = "Refresh", Name = "DataCalcolo")]
    public DateTime DataCalcolo
    {
      get { return mDataCalcolo; }
      set
      {
        if (mDataCalcolo != value)
        {
          RaiseNotifyPropertyChanging("DataCalcolo");
          mDataCalcolo = value;
          RaiseNotifyPropertyChanged("DataCalcolo");
        }
      }
    }

    [DataMember]

    public Boolean UsaEtichettaDaFileSystem
    {
      get { return mUsaEtichettaDaFileSystem; }
      set
      {
        if (mUsaEtichettaDaFileSystem != value)
        {
          RaiseNotifyPropertyChanging("UsaEtichettaDaFileSystem");
          mUsaEtichettaDaFileSystem = value;
          RaiseNotifyPropertyChanged("UsaEtichettaDaFileSystem");
        }
      }
    }

    [DataMember]
    public String Etichetta
    {
      get { return mEtichetta; }
      set
      {
        if (mEtichetta != value)
        {
          RaiseNotifyPropertyChanging("Etichetta");
          mEtichetta = value;
          RaiseNotifyPropertyChanged("Etichetta");
        }
      }
    }

    /// <summary>
    /// UltimoNumero and NumeroProtocollo are separate fields; nothing in this class derives one
    /// from the other.
    /// </summary>
    [DataMember]
    public Int32 UltimoNumero
    {
      get { return mUltimoNumero; }
      set
      {
        if (mUltimoNumero != value)
        {
          RaiseNotifyPropertyChanging("UltimoNumero");
          mUltimoNumero = value;
          RaiseNotifyPropertyChanged("UltimoNumero");
        }
      }
    }

    [DataMember]
    public Int32 NumeroProtocollo
    {
      get { return mNumeroProtocollo; }
      set
      {
        if (mNumeroProtocollo != value)
        {
          RaiseNotifyPropertyChanging("NumeroProtocollo");
          mNumeroProtocollo = value;
          RaiseNotifyPropertyChanged("NumeroProtocollo");
        }
      }
    }

    [DataMember]
    public string Testo
    {
      get { return mTesto; }
      set
      {
        if (mTesto != value)
        {
          RaiseNotifyPropertyChanging("Testo");
          mTesto = value;
          RaiseNotifyPropertyChanged("Testo");
        }
      }

    }
    #endregion Properties

    /// <summary>
    /// Adds no messages, so no print parameter, for example a zero copy count, is rejected by this
    /// override.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
   {
   }

    /// <summary>
    /// Listeners see the changes in this order: TipoBarCode first and Etichetta last. Each property
    /// raises its own notification pair, and only if its value differs. The out schema is taken
    /// straight from the source and does not touch this entity's state, so the caller receives it
    /// whether or not anything else changed. A null argument fails on the first read, before any
    /// property is touched.
    /// </summary>
    public void SetTipoEtichettaBarCode(TipoEtichettaBarCode tipoEtichettaBarCodeEDI, out SchemaImportazioneFile schemaImportazioneEDI)
    {

      TipoBarCode = tipoEtichettaBarCodeEDI.TipoBarCode;
      TipoLinguaggioStampante = tipoEtichettaBarCodeEDI.TipoLinguaggioStampante;
      SchemaImportazioneBarCode = tipoEtichettaBarCodeEDI.SchemaImportazioneBarCode;
      UsaEtichettaDaFileSystem = tipoEtichettaBarCodeEDI.UsaEtichettaDaFileSystem;
      Etichetta = tipoEtichettaBarCodeEDI.Etichetta;
      schemaImportazioneEDI = tipoEtichettaBarCodeEDI.schemaImportazioneEDI;

    }

    /// <summary>
    /// Turns the text into UTF-8 bytes and then into Base64, so every 3 bytes become 4 characters,
    /// with '=' padding. For example, "Ab" gives bytes 0x41 0x62 and the string "QWI=". A null
    /// argument makes GetBytes throw ArgumentNullException.
    /// </summary>
    public string Base64Encode(string plainText)
    {
      var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
      return System.Convert.ToBase64String(plainTextBytes);
    }
    /// <summary>
    /// Reverses Base64Encode: "QWI=" decodes to bytes 0x41 0x62 and the text "Ab". Input with a bad
    /// length or with characters outside the Base64 alphabet throws FormatException. Bytes that are
    /// not valid UTF-8 become replacement characters rather than raising an error.
    /// </summary>
    public string Base64Decode(string base64EncodedData)
    {
      var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
      return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
    }

  }
}
