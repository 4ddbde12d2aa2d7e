/*
 * Holds one row of a temporary table with twenty-three values: ids, codes, four dates, comments,
 * flags, a SezioneBilancio and three decimal amounts. Each property carries DataMember and a
 * Column attribute, and its setter uses the same compare, raise changing, write, raise changed
 * sequence, so reassigning the current value raises nothing. Four properties map to a column whose
 * name differs from the property name: ContoSpeseGeneraCdc, ContoSpeseGeneraCom,
 * ContoSpeseSezioneBilancio, ModelloRiparto and Totale are among them. The notifications always
 * use the property name, never the column name. Commento and CommentoSpese also carry
 * StringLen(50).
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Distinte
{
  /// <summary>
  /// Temporaneo per generazione Regole Prime Note
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class RigaTemporaneoPrimeNoteDaContabilizzare : AbstractTempTableItem
  {
    #region Private
    private Int32 mIdDistinta;
    private Int32 mIdBancaDitta;    
    private String mCodCausale;
    private String mCodSezionale;
    private DateTime mDataRegistrazione;
    private DateTime mDataCompetenza;
    private DateTime mDataDocumento;
    private DateTime mDataPresentazione;
    private String mCommento;
    private String mCodContoSpese;
    private Boolean mContoSpeseGeneraCdc;
    private Boolean mContoSpeseGeneraCom;
    private SezioneBilancio mContoSpeseSezioneBilancio;
    private String mModelloRiparto;
    private Decimal mSpeseBonifico;
    private String mCommentoSpese;
    private String mDescrBancaDitta;
    private String mCodContoCassa;
    private String mCodDivisa;
    private String mRagioneSociale;
    private Decimal mSaldoNetto;
    private Decimal mTotale;
    private Boolean mInfragruppo;
    #endregion

    #region Public
    /// <summary>
    /// Starts at 0 until assigned. Nothing here checks that the id is positive.
    /// </summary>
    [DataMember, Column(Name = "IdDistinta")]
    public Int32 IdDistinta
    {
      get => mIdDistinta;

      set
      {
        if (mIdDistinta != value)
        {
          RaiseNotifyPropertyChanging("IdDistinta");
          mIdDistinta = value;
          RaiseNotifyPropertyChanged("IdDistinta");
        }
      }
    }

    /// <summary>
    /// Declared as int, the same type as the Int32 field. The block-bodied accessors behave exactly
    /// like the expression-bodied ones elsewhere.
    /// </summary>
    [DataMember,Column(Name="IdBancaDitta")]
    public int IdBancaDitta
    {
      get { return mIdBancaDitta; }
      set
      {
        if (mIdBancaDitta != value)
        {
          RaiseNotifyPropertyChanging("IdBancaDitta");
          mIdBancaDitta = value;
          RaiseNotifyPropertyChanged("IdBancaDitta");
        }
      }
    }

    [DataMember,Column(Name="CodCausale")]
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

    [DataMember,Column(Name="CodSezionale")]
    public string CodSezionale
    {
      get { return mCodSezionale; }

      set
      {
        if (mCodSezionale != value)
        {
          RaiseNotifyPropertyChanging("CodSezionale");
          mCodSezionale = value;
          RaiseNotifyPropertyChanged("CodSezionale");
        }
      }
    }

    [DataMember, Column(Name = "DataRegistrazione")]
    public DateTime DataRegistrazione
    {
      get => mDataRegistrazione;

      set
      {
        // DateTime inequality compares ticks only. An equal instant with a different Kind is
        // ignored, and the field keeps its earlier Kind.
        if (mDataRegistrazione != value)
        {
          RaiseNotifyPropertyChanging("DataRegistrazione");
          mDataRegistrazione = value;
          RaiseNotifyPropertyChanged("DataRegistrazione");
        }
      }
    }

    [DataMember, Column(Name = "DataCompetenza")]
    public DateTime DataCompetenza
    {
      get => mDataCompetenza;

      set
      {
        if (mDataCompetenza != value)
        {
          RaiseNotifyPropertyChanging("DataCompetenza");
          mDataCompetenza = value;
          RaiseNotifyPropertyChanged("DataCompetenza");
        }
      }
    }

    [DataMember, Column(Name = "DataDocumento")]
    public DateTime DataDocumento
    {
      get => mDataDocumento;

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

    [DataMember, Column(Name = "DataPresentazione")]
    public DateTime DataPresentazione
    {
      get => mDataPresentazione;

      set
      {
        if (mDataPresentazione != value)
        {
          RaiseNotifyPropertyChanging("DataPresentazione");
          mDataPresentazione = value;
          RaiseNotifyPropertyChanged("DataPresentazione");
        }
      }
    }

    /// <summary>
    /// StringLen(50) is only declared here. The setter itself does not check length, so a longer
    /// string is stored and notified as given.
    /// </summary>
    [DataMember, Column(Name = "Commento"), StringLen(50)]
    public string Commento
    {
      get => mCommento;

      set
      {
        if (mCommento != value)
        {
          RaiseNotifyPropertyChanging("Commento");
          mCommento = value;
          RaiseNotifyPropertyChanged("Commento");
        }
      }
    }

    [DataMember, Column(Name = "CodContoSpese")]
    public string CodContoSpese
    {
      get => mCodContoSpese;

      set
      {
        if (mCodContoSpese != value)
        {
          RaiseNotifyPropertyChanging("CodContoSpese");
          mCodContoSpese = value;
          RaiseNotifyPropertyChanged("CodContoSpese");
        }
      }
    }

    /// <summary>
    /// The column is GeneraMovCdc while notifications say ContoSpeseGeneraCdc. Code that maps by
    /// column and code that listens by property name see different names for this one value.
    /// </summary>
    [DataMember, Column(Name = "GeneraMovCdc")]
    public Boolean ContoSpeseGeneraCdc
    {
      get => mContoSpeseGeneraCdc;

      set
      {
        if (mContoSpeseGeneraCdc != value)
        {
          RaiseNotifyPropertyChanging("ContoSpeseGeneraCdc");
          mContoSpeseGeneraCdc = value;
          RaiseNotifyPropertyChanged("ContoSpeseGeneraCdc");
        }
      }
    }

    /// <summary>
    /// The column is GeneraMovCom, but the notification name is ContoSpeseGeneraCom.
    /// </summary>
    [DataMember, Column(Name = "GeneraMovCom")]
    public Boolean ContoSpeseGeneraCom
    {
      get => mContoSpeseGeneraCom;

      set
      {
        if (mContoSpeseGeneraCom != value)
        {
          RaiseNotifyPropertyChanging("ContoSpeseGeneraCom");
          mContoSpeseGeneraCom = value;
          RaiseNotifyPropertyChanged("ContoSpeseGeneraCom");
        }
      }
    }

    /// <summary>
    /// The enum compares by underlying value, so assigning a member with the same numeric value
    /// counts as no change. The column is SezioneBilancio, without the ContoSpese prefix of the
    /// property.
    /// </summary>
    [DataMember, Column(Name = "SezioneBilancio")]
    public SezioneBilancio ContoSpeseSezioneBilancio
    {
      get => mContoSpeseSezioneBilancio;

      set
      {
        if (mContoSpeseSezioneBilancio != value)
        {
          RaiseNotifyPropertyChanging("ContoSpeseSezioneBilancio");
          mContoSpeseSezioneBilancio = value;
          RaiseNotifyPropertyChanged("ContoSpeseSezioneBilancio");
        }
      }
    }

    /// <summary>
    /// The column is CodRipartoAna; the property and its notifications use ModelloRiparto.
    /// </summary>
    [DataMember, Column(Name = "CodRipartoAna")]
    public string ModelloRiparto
    {
      get => mModelloRiparto;

      set
      {
        if (mModelloRiparto != value)
        {
          RaiseNotifyPropertyChanging("ModelloRiparto");
          mModelloRiparto = value;
          RaiseNotifyPropertyChanged("ModelloRiparto");
        }
      }
    }

    /// <summary>
    /// Decimal equality ignores scale. If 2.5m is stored and 2.50m is assigned, they compare equal,
    /// so the field keeps 2.5m and no event fires.
    /// </summary>
    [DataMember, Column(Name = "SpeseBonifico")]
    public Decimal SpeseBonifico
    {
      get => mSpeseBonifico;

      set
      {
        if (mSpeseBonifico != value)
        {
          RaiseNotifyPropertyChanging("SpeseBonifico");
          mSpeseBonifico = value;
          RaiseNotifyPropertyChanged("SpeseBonifico");
        }
      }
    }

    /// <summary>
    /// Carries the same 50-character annotation as Commento, with no length check in the setter.
    /// </summary>
    [DataMember, Column(Name = "CommentoSpese"),StringLen(50)]
    public string CommentoSpese
    {
      get => mCommentoSpese;

      set
      {
        if (mCommentoSpese != value)
        {
          RaiseNotifyPropertyChanging("CommentoSpese");
          mCommentoSpese = value;
          RaiseNotifyPropertyChanged("CommentoSpese");
        }
      }
    }

    [DataMember, Column(Name = "DescrBancaDitta")]
    public string DescrBancaDitta
    {
      get => mDescrBancaDitta;

      set
      {
        if (mDescrBancaDitta != value)
        {
          RaiseNotifyPropertyChanging("DescrBancaDitta");
          mDescrBancaDitta = value;
          RaiseNotifyPropertyChanged("DescrBancaDitta");
        }
      }
    }

    [DataMember, Column(Name = "CodContoCassa")]
    public string CodContoCassa
    {
      get => mCodContoCassa;

      set
      {
        if (mCodContoCassa != value)
        {
          RaiseNotifyPropertyChanging("CodContoCassa");
          mCodContoCassa = value;
          RaiseNotifyPropertyChanged("CodContoCassa");
        }
      }
    }

    [DataMember, Column(Name = "CodDivisa")]
    public string CodDivisa
    {
      get => mCodDivisa;

      set
      {
        if (mCodDivisa != value)
        {
          RaiseNotifyPropertyChanging("CodDivisa");
          mCodDivisa = value;
          RaiseNotifyPropertyChanged("CodDivisa");
        }
      }
    }

    [DataMember, Column(Name = "RagioneSociale")]
    public string RagioneSociale
    {
      get => mRagioneSociale;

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

    [DataMember, Column(Name = "SaldoNetto")]
    public Decimal SaldoNetto
    {
      get => mSaldoNetto;

      set
      {
        // Also decimal, so a value differing only in trailing zeros is treated as unchanged and
        // not stored.
        if (mSaldoNetto != value)
        {
          RaiseNotifyPropertyChanging("SaldoNetto");
          mSaldoNetto = value;
          RaiseNotifyPropertyChanged("SaldoNetto");
        }
      }
    }

    /// <summary>
    /// Maps to the ImportoIncassatoPagato column while the property and its notifications are named
    /// Totale.
    /// </summary>
    [DataMember, Column(Name = "ImportoIncassatoPagato")]
    public decimal Totale
    {
      get => mTotale;

      set
      {
        if (mTotale != value)
        {
          RaiseNotifyPropertyChanging("Totale");
          mTotale = value;
          RaiseNotifyPropertyChanged("Totale");
        }
      }
    }

    [DataMember, Column(Name = "Infragruppo")]
    public Boolean Infragruppo
    {
      get => mInfragruppo;

      set
      {
        // Only a true/false flip raises the two notifications.
        if (mInfragruppo != value)
        {
          RaiseNotifyPropertyChanging("Infragruppo");
          mInfragruppo = value;
          RaiseNotifyPropertyChanged("Infragruppo");
        }
      }
    }
    #endregion

  }
}
