/*
 * Extends the barcode-label printing entity with criteria that pick the documents whose labels get
 * printed. The criteria cover document type and family, counterparty, registration and document
 * number ranges, several date ranges, classification codes, states and a packing-list parcel type.
 * Most properties carry DataParameter in the Refresh group; TipoFamiglia, NumeroDocumentoDa and
 * NumeroDocumentoA do not. Each setter compares first and raises Changing, writes, then raises
 * Changed, so an unchanged assignment produces no events. The class declares no methods and checks
 * no relation between its fields.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
  /// <summary>
  /// Adds only state and attributes to StampaEtichetteBarCodeEntity; any behaviour comes from the
  /// base class.
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class StampaEtichetteBarCodeDocumentiEntity : StampaEtichetteBarCodeEntity
  {
    /// <summary>
    /// Until set, enum fields hold their zero value, Int16/Int32 fields hold 0, strings hold null
    /// and DateTime fields hold DateTime.MinValue.
    /// </summary>
    private TipologiaDocumento mTipologiaDocumento;
    private TipoFamigliaDocumento mTipoFamiglia;
    private bool mCopiePerQuantita;
    private bool mCopiePerColli;
    private TipoAnagraficaClienteFornitoreLeads mTipoAnagrafica;
    private Int32 mIdAnagrafica;
    private string mCategoriaAnagrafica;
    private Int32 mNumeroRegistrazioneDa;
    private Int32 mNumeroRegistrazioneA;
    private string mNumeroDocumentoDa;
    private string mNumeroDocumentoA;
    private DateTime mDataRegistrazioneDa;
    private DateTime mDataRegistrazioneA;
    private DateTime mDataDocumentoDa;
    private DateTime mDataDocumentoA;
    private DateTime mDataPresuntaConsegnaDa;
    private DateTime mDataPresuntaConsegnaA;
    private string mProprietaDocumento;
    private string mArea;
    private string mDeposito;
    private string mClasseOrdine;
    private Int16 mStatoOrdine;
    private Int32 mStatoDocumento;
    private Int32 mPriorita;
    private Int32 mStatoPackingList;
    private TipoColloPackingList mTipoColloPackingList;

    /// <summary>
    /// The DataParameter name repeats the property name, and the shared group is Refresh.
    /// </summary>
    [DataMember]
    [DataParameter(Name = "TipologiaDocumento", Group = "Refresh")]
    public TipologiaDocumento TipologiaDocumento
    {
      get
      {
        return mTipologiaDocumento;
      }
      set
      {
        if (mTipologiaDocumento != value)
        {
          RaiseNotifyPropertyChanging("TipologiaDocumento");
          mTipologiaDocumento = value;
          RaiseNotifyPropertyChanged("TipologiaDocumento");
        }
      }
    }

    /// <summary>
    /// Has no DataParameter attribute, so it is serialized but not among the Refresh parameters.
    /// </summary>
    [DataMember]
    public TipoFamigliaDocumento TipoFamiglia
    {
      get
      {
        return mTipoFamiglia;
      }
      set
      {
        if (mTipoFamiglia != value)
        {
          RaiseNotifyPropertyChanging("TipoFamiglia");
          mTipoFamiglia = value;
          RaiseNotifyPropertyChanged("TipoFamiglia");
        }
      }
    }

    /// <summary>
    /// CopiePerQuantita and CopiePerColli are independent flags. Nothing in this class stops both
    /// from being true at once.
    /// </summary>
    [DataMember]
    [DataParameter(Name = "CopiePerQuantita", Group = "Refresh")]
    public bool CopiePerQuantita
    {
      get
      {
        return mCopiePerQuantita;
      }
      set
      {
        if (mCopiePerQuantita != value)
        {
          RaiseNotifyPropertyChanging("CopiePerQuantita");
          mCopiePerQuantita = value;
          RaiseNotifyPropertyChanged("CopiePerQuantita");
        }
      }
    }

    [DataMember]
    [DataParameter(Name = "CopiePerColli", Group = "Refresh")]
    public bool CopiePerColli
    {
      get
      {
        return mCopiePerColli;
      }
      set
      {
        if (mCopiePerColli != value)
        {
          RaiseNotifyPropertyChanging("CopiePerColli");
          mCopiePerColli = value;
          RaiseNotifyPropertyChanged("CopiePerColli");
        }
      }
    }

    /// <summary>
    /// Chooses the kind of counterparty registry; IdAnagrafica below holds the numeric id within
    /// it.
    /// </summary>
    [DataMember]
    [DataParameter(Name = "TipoAnagrafica", Group = "Refresh")]
    public TipoAnagraficaClienteFornitoreLeads TipoAnagrafica
    {
      get
      {
        return mTipoAnagrafica;
      }
      set
      {
        if (mTipoAnagrafica != value)
        {
          RaiseNotifyPropertyChanging("TipoAnagrafica");
          mTipoAnagrafica = value;
          RaiseNotifyPropertyChanged("TipoAnagrafica");
        }
      }
    }

    /// <summary>
    /// Defaults to 0 until assigned.
    /// </summary>
    [DataMember]
    [DataParameter(Name = "IdAnagrafica", Group = "Refresh")]
    public Int32 IdAnagrafica
    {
      get
      {
        return mIdAnagrafica;
      }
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

    /// <summary>
    /// StringLen(10) bounds the code length. The setter does not truncate, so longer text is still
    /// stored as given.
    /// </summary>
    [DataMember]
    [DataParameter(Name = "CategoriaAnagrafica", Group = "Refresh")]
    [StringLen(10)]
    public string CategoriaAnagrafica
    {
      get
      {
        return mCategoriaAnagrafica;
      }
      set
      {
        // String inequality compares contents, so reassigning the same text raises no events.
        if (mCategoriaAnagrafica != value)
        {
          RaiseNotifyPropertyChanging("CategoriaAnagrafica");
          mCategoriaAnagrafica = value;
          RaiseNotifyPropertyChanged("CategoriaAnagrafica");
        }
      }
    }

    /// <summary>
    /// NumeroRegistrazioneDa and NumeroRegistrazioneA form a lower/upper pair of Int32 registration
    /// numbers, both 0 by default.
    /// </summary>
    [DataMember]
    [DataParameter(Name = "NumeroRegistrazioneDa", Group = "Refresh")]
    public Int32 NumeroRegistrazioneDa
    {
      get
      {
        return mNumeroRegistrazioneDa;
      }
      set
      {
        if (mNumeroRegistrazioneDa != value)
        {
          RaiseNotifyPropertyChanging("NumeroRegistrazioneDa");
          mNumeroRegistrazioneDa = value;
          RaiseNotifyPropertyChanged("NumeroRegistrazioneDa");
        }
      }
    }

    [DataMember]
    [DataParameter(Name = "NumeroRegistrazioneA", Group = "Refresh")]
    public Int32 NumeroRegistrazioneA
    {
      get
      {
        return mNumeroRegistrazioneA;
      }
      set
      {
        if (mNumeroRegistrazioneA != value)
        {
          RaiseNotifyPropertyChanging("NumeroRegistrazioneA");
          mNumeroRegistrazioneA = value;
          RaiseNotifyPropertyChanged("NumeroRegistrazioneA");
        }
      }
    }

    /// <summary>
    /// Document numbers are text up to 20 characters. Like NumeroDocumentoA, this property has no
    /// DataParameter, so it stays outside the Refresh group.
    /// </summary>
    [DataMember]
    [StringLen(20)]
    public string NumeroDocumentoDa
    {
      get
      {
        return mNumeroDocumentoDa;
      }
      set
      {
        if (mNumeroDocumentoDa != value)
        {
          RaiseNotifyPropertyChanging("NumeroDocumentoDa");
          mNumeroDocumentoDa = value;
          RaiseNotifyPropertyChanged("NumeroDocumentoDa");
        }
      }
    }

    [DataMember]
    [StringLen(20)]
    public string NumeroDocumentoA
    {
      get
      {
        return mNumeroDocumentoA;
      }
      set
      {
        if (mNumeroDocumentoA != value)
        {
          RaiseNotifyPropertyChanging("NumeroDocumentoA");
          mNumeroDocumentoA = value;
          RaiseNotifyPropertyChanged("NumeroDocumentoA");
        }
      }
    }

    /// <summary>
    /// The DynamicDate default is the zero value of DynamicDateValues. The same attribute sits on
    /// all six date bounds of this class.
    /// </summary>
    [DataMember]
    [DataParameter(Name = "DataRegistrazioneDa", Group = "Refresh")]
    [DynamicDate(DefaultValue = default(DynamicDateValues))]
    public DateTime DataRegistrazioneDa
    {
      get
      {
        return mDataRegistrazioneDa;
      }
      set
      {
        // DateTime inequality compares ticks only, so a value that differs only in Kind counts as
        // unchanged and raises nothing.
        if (mDataRegistrazioneDa != value)
        {
          RaiseNotifyPropertyChanging("DataRegistrazioneDa");
          mDataRegistrazioneDa = value;
          RaiseNotifyPropertyChanged("DataRegistrazioneDa");
        }
      }
    }

    [DataMember]
    [DataParameter(Name = "DataRegistrazioneA", Group = "Refresh")]
    [DynamicDate(DefaultValue = default(DynamicDateValues))]
    public DateTime DataRegistrazioneA
    {
      get
      {
        return mDataRegistrazioneA;
      }
      set
      {
        if (mDataRegistrazioneA != value)
        {
          RaiseNotifyPropertyChanging("DataRegistrazioneA");
          mDataRegistrazioneA = value;
          RaiseNotifyPropertyChanged("DataRegistrazioneA");
        }
      }
    }

    [DataMember]
    [DataParameter(Name = "DataDocumentoDa", Group = "Refresh")]
    [DynamicDate(DefaultValue = default(DynamicDateValues))]
    public DateTime DataDocumentoDa
    {
      get
      {
        return mDataDocumentoDa;
      }
      set
      {
        if (mDataDocumentoDa != value)
        {
          RaiseNotifyPropertyChanging("DataDocumentoDa");
          mDataDocumentoDa = value;
          RaiseNotifyPropertyChanged("DataDocumentoDa");
        }
      }
    }

    [DataMember]
    [DataParameter(Name = "DataDocumentoA", Group = "Refresh")]
    [DynamicDate(DefaultValue = default(DynamicDateValues))]
    public DateTime DataDocumentoA
    {
      get
      {
        return mDataDocumentoA;
      }
      set
      {
        if (mDataDocumentoA != value)
        {
          RaiseNotifyPropertyChanging("DataDocumentoA");
          mDataDocumentoA = value;
          RaiseNotifyPropertyChanged("DataDocumentoA");
        }
      }
    }

    /// <summary>
    /// DataPresuntaConsegnaDa and DataPresuntaConsegnaA bound the expected-delivery date, alongside
    /// the registration and document date pairs.
    /// </summary>
    [DataMember]
    [DataParameter(Name = "DataPresuntaConsegnaDa", Group = "Refresh")]
    [DynamicDate(DefaultValue = default(DynamicDateValues))]
    public DateTime DataPresuntaConsegnaDa
    {
      get
      {
        return mDataPresuntaConsegnaDa;
      }
      set
      {
        if (mDataPresuntaConsegnaDa != value)
        {
          RaiseNotifyPropertyChanging("DataPresuntaConsegnaDa");
          mDataPresuntaConsegnaDa = value;
          RaiseNotifyPropertyChanged("DataPresuntaConsegnaDa");
        }
      }
    }

    [DataMember]
    [DataParameter(Name = "DataPresuntaConsegnaA", Group = "Refresh")]
    [DynamicDate(DefaultValue = default(DynamicDateValues))]
    public DateTime DataPresuntaConsegnaA
    {
      get
      {
        return mDataPresuntaConsegnaA;
      }
      set
      {
        if (mDataPresuntaConsegnaA != value)
        {
          RaiseNotifyPropertyChanging("DataPresuntaConsegnaA");
          mDataPresuntaConsegnaA = value;
          RaiseNotifyPropertyChanged("DataPresuntaConsegnaA");
        }
      }
    }

    /// <summary>
    /// ProprietaDocumento, Area, Deposito and ClasseOrdine are all 10-character codes in the
    /// Refresh group.
    /// </summary>
    [DataMember]
    [DataParameter(Name = "ProprietaDocumento", Group = "Refresh")]
    [StringLen(10)]
    public string ProprietaDocumento
    {
      get
      {
        return mProprietaDocumento;
      }
      set
      {
        if (mProprietaDocumento != value)
        {
          RaiseNotifyPropertyChanging("ProprietaDocumento");
          mProprietaDocumento = value;
          RaiseNotifyPropertyChanged("ProprietaDocumento");
        }
      }
    }

    [DataMember]
    [DataParameter(Name = "Area", Group = "Refresh")]
    [StringLen(10)]
    public string Area
    {
      get
      {
        return mArea;
      }
      set
      {
        if (mArea != value)
        {
          RaiseNotifyPropertyChanging("Area");
          mArea = value;
          RaiseNotifyPropertyChanged("Area");
        }
      }
    }

    [DataMember]
    [DataParameter(Name = "Deposito", Group = "Refresh")]
    [StringLen(10)]
    public string Deposito
    {
      get
      {
        return mDeposito;
      }
      set
      {
        if (mDeposito != value)
        {
          RaiseNotifyPropertyChanging("Deposito");
          mDeposito = value;
          RaiseNotifyPropertyChanged("Deposito");
        }
      }
    }

    [DataMember]
    [DataParameter(Name = "ClasseOrdine", Group = "Refresh")]
    [StringLen(10)]
    public string ClasseOrdine
    {
      get
      {
        return mClasseOrdine;
      }
      set
      {
        if (mClasseOrdine != value)
        {
          RaiseNotifyPropertyChanging("ClasseOrdine");
          mClasseOrdine = value;
          RaiseNotifyPropertyChanged("ClasseOrdine");
        }
      }
    }

    /// <summary>
    /// This is Int16, while StatoDocumento, Priorita and StatoPackingList are Int32, so an int
    /// value assigned here needs a cast.
    /// </summary>
    [DataMember]
    [DataParameter(Name = "StatoOrdine", Group = "Refresh")]
    public Int16 StatoOrdine
    {
      get
      {
        return mStatoOrdine;
      }
      set
      {
        if (mStatoOrdine != value)
        {
          RaiseNotifyPropertyChanging("StatoOrdine");
          mStatoOrdine = value;
          RaiseNotifyPropertyChanged("StatoOrdine");
        }
      }
    }

    [DataMember]
    [DataParameter(Name = "StatoDocumento", Group = "Refresh")]
    public Int32 StatoDocumento
    {
      get
      {
        return mStatoDocumento;
      }
      set
      {
        if (mStatoDocumento != value)
        {
          RaiseNotifyPropertyChanging("StatoDocumento");
          mStatoDocumento = value;
          RaiseNotifyPropertyChanged("StatoDocumento");
        }
      }
    }

    [DataMember]
    [DataParameter(Name = "Priorita", Group = "Refresh")]
    public Int32 Priorita
    {
      get
      {
        return mPriorita;
      }
      set
      {
        if (mPriorita != value)
        {
          RaiseNotifyPropertyChanging("Priorita");
          mPriorita = value;
          RaiseNotifyPropertyChanged("Priorita");
        }
      }
    }

    /// <summary>
    /// This is a plain Int32, unlike TipoColloPackingList below, which is an enum.
    /// </summary>
    [DataMember]
    [DataParameter(Name = "StatoPackingList", Group = "Refresh")]
    public Int32 StatoPackingList
    {
      get
      {
        return mStatoPackingList;
      }
      set
      {
        if (mStatoPackingList != value)
        {
          RaiseNotifyPropertyChanging("StatoPackingList");
          mStatoPackingList = value;
          RaiseNotifyPropertyChanged("StatoPackingList");
        }
      }
    }

    /// <summary>
    /// The enum defaults to its zero-valued member until set.
    /// </summary>
    [DataMember]
    [DataParameter(Name = "TipoColloPackingList", Group = "Refresh")]
    public TipoColloPackingList TipoColloPackingList
    {
      get
      {
        return mTipoColloPackingList;
      }
      set
      {
        if (mTipoColloPackingList != value)
        {
          RaiseNotifyPropertyChanging("TipoColloPackingList");
          mTipoColloPackingList = value;
          RaiseNotifyPropertyChanged("TipoColloPackingList");
        }
      }
    }
  }
}
