/*
 * Holds an activity code record: a code, a description, a category code, a service code, invoice
 * text, a mail flag, a template id and two further flags, each serializable and mapped to a named
 * column, plus two unmapped template values. Every mapped setter compares the new value with the
 * stored field and, only when they differ, raises the changing notification, stores the value,
 * then raises the changed notification. The category and service properties map to
 * CodCategoriaAttivitaTicket and CodArt, the column names used by CategorieAttivitaTicketEntity
 * and by CanoniEntity.ServizioFatturazione. OnIsValid adds no messages of its own.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class CodiciAttivitaTicketEntity : AbstractCardEntity
  {
    #region FIELDS

    private string mCodiceAttivitaTicket;
    private string mDescrizione;
    private string mCategoriaAttivitaTicket;
    private string mServizio;
    private string mDescrizioneInFattura;
    private bool mInviaMail;
    private int mIdTemplate;
    private bool mAddebitaCostoOrario;
    private bool mGeneraAttivitaCalendario;

    #endregion

    /// <summary>
    /// Mapped to the column CodAttivitaTicket; notifications carry the property name
    /// CodiceAttivitaTicket.
    /// </summary>
    [DataMember]
    [NoTemplate]
    [Column(Name = "CodAttivitaTicket")]
    public string CodiceAttivitaTicket
    {
      get
      {
        return this.mCodiceAttivitaTicket;
      }
      set
      {
        // String comparison is by value, so the same text in a new string instance raises no
        // notification.
        if (this.mCodiceAttivitaTicket != value)
        {
          this.RaiseNotifyPropertyChanging("CodiceAttivitaTicket");
          this.mCodiceAttivitaTicket = value;
          this.RaiseNotifyPropertyChanged("CodiceAttivitaTicket");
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
        return this.mDescrizione;
      }
      set
      {
        if (this.mDescrizione != value)
        {
          this.RaiseNotifyPropertyChanging("Descrizione");
          this.mDescrizione = value;
          this.RaiseNotifyPropertyChanged("Descrizione");
        }
      }
    }

    /// <summary>
    /// Mapped to CodCategoriaAttivitaTicket, the same column name as the code on
    /// CategorieAttivitaTicketEntity.
    /// </summary>
    [DataMember]
    [Column(Name = "CodCategoriaAttivitaTicket")]
    public string CategoriaAttivitaTicket
    {
      get
      {
        return this.mCategoriaAttivitaTicket;
      }
      set
      {
        if (this.mCategoriaAttivitaTicket != value)
        {
          this.RaiseNotifyPropertyChanging("CategoriaAttivitaTicket");
          this.mCategoriaAttivitaTicket = value;
          this.RaiseNotifyPropertyChanged("CategoriaAttivitaTicket");
        }
      }
    }

    /// <summary>
    /// Exposed as Servizio but stored in the column CodArt; notifications use the name Servizio.
    /// </summary>
    [DataMember]
    [Column(Name = "CodArt")]
    public string Servizio
    {
      get
      {
        return this.mServizio;
      }
      set
      {
        if (this.mServizio != value)
        {
          this.RaiseNotifyPropertyChanging("Servizio");
          this.mServizio = value;
          this.RaiseNotifyPropertyChanged("Servizio");
        }
      }
    }

    [DataMember]
    [Column(Name = "DescrizioneInFattura")]
    public string DescrizioneInFattura
    {
      get
      {
        return this.mDescrizioneInFattura;
      }
      set
      {
        if (this.mDescrizioneInFattura != value)
        {
          this.RaiseNotifyPropertyChanging("DescrizioneInFattura");
          this.mDescrizioneInFattura = value;
          this.RaiseNotifyPropertyChanged("DescrizioneInFattura");
        }
      }
    }

    /// <summary>
    /// A plain flag; nothing in this class reads it.
    /// </summary>
    [DataMember]
    [Column(Name = "InviaMail")]
    public bool InviaMail
    {
      get
      {
        return this.mInviaMail;
      }
      set
      {
        if (this.mInviaMail != value)
        {
          this.RaiseNotifyPropertyChanging("InviaMail");
          this.mInviaMail = value;
          this.RaiseNotifyPropertyChanged("InviaMail");
        }
      }
    }

    /// <summary>
    /// An int that defaults to 0 until assigned; no range is checked here.
    /// </summary>
    [DataMember]
    [Column(Name = "IdTemplate")]
    public int IdTemplate
    {
      get
      {
        return this.mIdTemplate;
      }
      set
      {
        if (this.mIdTemplate != value)
        {
          this.RaiseNotifyPropertyChanging("IdTemplate");
          this.mIdTemplate = value;
          this.RaiseNotifyPropertyChanged("IdTemplate");
        }
      }
    }

    [DataMember]
    [Column(Name = "AddebitaCostoOrario")]
    public bool AddebitaCostoOrario
    {
      get
      {
        return this.mAddebitaCostoOrario;
      }
      set
      {
        if (this.mAddebitaCostoOrario != value)
        {
          this.RaiseNotifyPropertyChanging("AddebitaCostoOrario");
          this.mAddebitaCostoOrario = value;
          this.RaiseNotifyPropertyChanged("AddebitaCostoOrario");
        }
      }
    }

    [DataMember]
    [Column(Name = "GeneraAttivitaCalendario")]
    public bool GeneraAttivitaCalendario
    {
      get
      {
        return this.mGeneraAttivitaCalendario;
      }
      set
      {
        if (this.mGeneraAttivitaCalendario != value)
        {
          this.RaiseNotifyPropertyChanging("GeneraAttivitaCalendario");
          this.mGeneraAttivitaCalendario = value;
          this.RaiseNotifyPropertyChanged("GeneraAttivitaCalendario");
        }
      }
    }

    /// <summary>
    /// TemplateFound and IdTemplateDefault are serialized but carry no Column and raise no
    /// notification when set, and nothing in this class links them to IdTemplate.
    /// </summary>
    [DataMember]
    public bool TemplateFound { get; set; }

    [DataMember]
    public int IdTemplateDefault { get; set; }

    /// <summary>
    /// Empty override: validation of this record adds nothing to the list.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
    }
  }
}
