/*
 * Holds a record of supply conditions: a required code and description, five flags, a travel
 * expense type and unit cost, each serializable and mapped to a named column, plus three
 * serializable row collections with no column. The mapped setters raise the changing notification,
 * store, then raise the changed notification, and do so only when the new value differs from the
 * stored one. The collections are plain auto-properties, so replacing one raises nothing.
 * OnIsValid adds no messages.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.CRM
{
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class CondizioniGeneraliFornituraEntity : AbstractCardEntity
  {
    #region Fields

    /// <summary>
    /// The code field is mCodFornitura, but its property is CondizioneGeneraleFornitura, and that
    /// property name is what the notifications carry.
    /// </summary>
    private string mCodFornitura;
    private string mDescrizione;
    private bool mDirittoChiamata;
    private bool mDurataIntervento;
    private bool mAttivitaGratuite;
    private bool mArticoliGratuiti;
    private bool mServiziGratuiti;
    private TipoSpeseViaggio mTipoSpeseViaggio;
    private decimal mCostoUnitarioSpeseViaggio;

    #endregion

    /// <summary>
    /// An empty override declared before the properties; the list comes back unchanged.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {

    }

    /// <summary>
    /// Required and mapped to the column CodFornitura, whose name differs from the property name.
    /// </summary>
    [DataMember]
    [Required]
    [Column(Name = "CodFornitura")]
    public string CondizioneGeneraleFornitura
    {
      get
      {
        return this.mCodFornitura;
      }
      set
      {
        // Strings are compared by value: null to empty text counts as a change, while a different
        // instance with the same text does not.
        if (mCodFornitura != value)
        {
          this.RaiseNotifyPropertyChanging("CondizioneGeneraleFornitura");
          this.mCodFornitura = value;
          this.RaiseNotifyPropertyChanged("CondizioneGeneraleFornitura");
        }
      }
    }

    [DataMember]
    [Required]
    [Column(Name = "Descrizione")]
    public string Descrizione
    {
      get
      {
        return this.mDescrizione;
      }
      set
      {
        if (mDescrizione != value)
        {
          this.RaiseNotifyPropertyChanging("Descrizione");
          this.mDescrizione = value;
          this.RaiseNotifyPropertyChanged("Descrizione");
        }
      }
    }

    /// <summary>
    /// Each of these five flags is independent of the others, and nothing in this class ties a flag
    /// to its matching row collection below.
    /// </summary>
    [DataMember]
    [Column(Name = "DirittoChiamata")]
    public bool DirittoChiamata
    {
      get
      {
        return this.mDirittoChiamata;
      }
      set
      {
        if (mDirittoChiamata != value)
        {
          this.RaiseNotifyPropertyChanging("DirittoChiamata");
          this.mDirittoChiamata = value;
          this.RaiseNotifyPropertyChanged("DirittoChiamata");
        }
      }
    }

    [DataMember]
    [Column(Name = "DurataIntervento")]
    public bool DurataIntervento
    {
      get
      {
        return this.mDurataIntervento;
      }
      set
      {
        if (mDurataIntervento != value)
        {
          this.RaiseNotifyPropertyChanging("DurataIntervento");
          this.mDurataIntervento = value;
          this.RaiseNotifyPropertyChanged("DurataIntervento");
        }
      }
    }

    [DataMember]
    [Column(Name = "AttivitaGratuite")]
    public bool AttivitaGratuite
    {
      get
      {
        return this.mAttivitaGratuite;
      }
      set
      {
        if (mAttivitaGratuite != value)
        {
          this.RaiseNotifyPropertyChanging("AttivitaGratuite");
          this.mAttivitaGratuite = value;
          this.RaiseNotifyPropertyChanged("AttivitaGratuite");
        }
      }
    }

    [DataMember]
    [Column(Name = "ArticoliGratuiti")]
    public bool ArticoliGratuiti
    {
      get
      {
        return this.mArticoliGratuiti;
      }
      set
      {
        if (mArticoliGratuiti != value)
        {
          this.RaiseNotifyPropertyChanging("ArticoliGratuiti");
          this.mArticoliGratuiti = value;
          this.RaiseNotifyPropertyChanged("ArticoliGratuiti");
        }
      }
    }

    [DataMember]
    [Column(Name = "ServiziGratuiti")]
    public bool ServiziGratuiti
    {
      get
      {
        return this.mServiziGratuiti;
      }
      set
      {
        if (mServiziGratuiti != value)
        {
          this.RaiseNotifyPropertyChanging("ServiziGratuiti");
          this.mServiziGratuiti = value;
          this.RaiseNotifyPropertyChanged("ServiziGratuiti");
        }
      }
    }

    /// <summary>
    /// An enum field defaults to the member whose value is 0 until assigned.
    /// </summary>
    [DataMember]
    [Column(Name = "TipoSpeseViaggio")]
    public TipoSpeseViaggio TipoSpeseViaggio
    {
      get
      {
        return this.mTipoSpeseViaggio;
      }
      set
      {
        if (mTipoSpeseViaggio != value)
        {
          this.RaiseNotifyPropertyChanging("TipoSpeseViaggio");
          this.mTipoSpeseViaggio = value;
          this.RaiseNotifyPropertyChanged("TipoSpeseViaggio");
        }
      }
    }

    /// <summary>
    /// Unit cost of travel expenses, stored as given with no sign or range check.
    /// </summary>
    [DataMember]
    [Column(Name = "CostoUnitarioSpeseViaggio")]
    public decimal CostoUnitarioSpeseViaggio
    {
      get
      {
        return this.mCostoUnitarioSpeseViaggio;
      }
      set
      {
        // Decimal inequality compares numeric value, so moving from 1.0m to 1.00m counts as no
        // change and raises nothing, even though the scale differs.
        if (mCostoUnitarioSpeseViaggio != value)
        {
          this.RaiseNotifyPropertyChanging("CostoUnitarioSpeseViaggio");
          this.mCostoUnitarioSpeseViaggio = value;
          this.RaiseNotifyPropertyChanged("CostoUnitarioSpeseViaggio");
        }
      }
    }

    #region Extra fields

    #region Attività Gratuite

    /// <summary>
    /// The three row collections have no initializer, so each stays null until assigned.
    /// </summary>
    [DataMember]
    public ObservableSlave1N<RigaAttivitaGratuite> RigheAttivitaGratuite { get; set; }

    #endregion

    #region Articoli Gratuiti

    [DataMember]
    public ObservableSlave1N<RigaArticoliGratuiti> RigheArticoliGratuiti { get; set; }

    #endregion

    #region Servizi Gratuiti

    [DataMember]
    public ObservableSlave1N<RigaServiziGratuiti> RigheServiziGratuiti { get; set; }

    #endregion
    #endregion
  }
}
