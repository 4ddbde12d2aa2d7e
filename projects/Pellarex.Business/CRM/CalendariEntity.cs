/*
 * Holds one calendar record: the first day of the week, start and end hours, a time scale, a pause
 * window, seven weekday working flags, a description and two flags, each exposed as a serializable
 * property mapped to a named column. Every setter follows the same path: compare the new value
 * with the stored field, and only if they differ raise the changing notification, store the value,
 * then raise the changed notification, so assigning an equal value is silent. OnIsValid overrides
 * the base class hook and appends errors to the list it is given when no weekday is marked working
 * or when the start or end hour is zero.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.CRM
{
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class CalendariEntity : AbstractCardEntity
  {
    /// <summary>
    /// The properties below store into these fields, and OnIsValid reads the seven weekday flags
    /// and the two hour fields directly rather than through the getters.
    /// </summary>
    private int mIdCalendario;
    private int mPrimoGiornoSettimana;
    /// <summary>
    /// Start and end hours are plain ints with no unit or range enforced here; OnIsValid treats 0
    /// as unset for both.
    /// </summary>
    private int mOraInizio;
    private int mOraFine;
    private int mScaladeiTempi;
    /// <summary>
    /// The pause start and end take part in no check in this class, so any int, 0 included, is
    /// stored as given.
    /// </summary>
    private int mOraInizioPausa;
    private int mOraFinePausa;
    /// <summary>
    /// Seven independent flags, one per weekday; validation needs at least one of them true, and
    /// none constrains the others.
    /// </summary>
    private bool mGiornoLavorativoLunedi;
    private bool mGiornoLavorativoMartedi;
    private bool mGiornoLavorativoMercoledi;
    private bool mGiornoLavorativoGiovedi;
    private bool mGiornoLavorativoVenerdi;
    private bool mGiornoLavorativoSabato;
    private bool mGiornoLavorativoDomenica;
    private string mDescrizione;
    public bool mPredefinito;
    private bool mNoCanc;

    [DataMember]
    [Column(Name = "IdCalendario")]
    public int IdCalendario
    {
      get
      {
        return this.mIdCalendario;
      }
      set
      {
        // The inequality guard makes reassigning the current value a no-op: with IdCalendario
        // already 5, setting 5 again raises neither notification.
        if (mIdCalendario != value)
        {
          // Changing is raised while the field still holds the old value and Changed only after
          // the store, so the property reads the old value at the first notification and the new
          // one at the second.
          this.RaiseNotifyPropertyChanging("IdCalendario");
          this.mIdCalendario = value;
          this.RaiseNotifyPropertyChanged("IdCalendario");
        }
      }
    }
    [DataMember]
    [Column(Name = "PrimoGiornoSettimana")]
    public int PrimoGiornoSettimana
    {
      get
      {
        return this.mPrimoGiornoSettimana;
      }
      set
      {
        // No range is enforced on the first day of the week; any int, negative or above 7, is
        // stored and notified.
        if (mPrimoGiornoSettimana != value)
        {
          this.RaiseNotifyPropertyChanging("PrimoGiornoSettimana");
          this.mPrimoGiornoSettimana = value;
          this.RaiseNotifyPropertyChanged("PrimoGiornoSettimana");
        }
      }
    }
    [DataMember]
    [Column(Name = "OraInizio")]
    public int OraInizio
    {
      get
      {
        return this.mOraInizio  ;
      }
      set
      {
        if (mOraInizio !=value)
        {
          this.RaiseNotifyPropertyChanging("OraInizio");
          this.mOraInizio = value;
          this.RaiseNotifyPropertyChanged("OraInizio");
        }
      }
    }
    [DataMember]
    [Column(Name = "OraFine")]
    public int OraFine
    {
      get
      {
        return this.mOraFine;
      }
      set
      {
        if (mOraFine != value)
        {
          this.RaiseNotifyPropertyChanging("OraFine");
          this.mOraFine = value;
          this.RaiseNotifyPropertyChanged("OraFine");
        }
      }
    }
    [DataMember]
    [Column(Name = "ScaladeiTempi")]
    public int ScaladeiTempi
    {
      get
      {
        return this.mScaladeiTempi;
      }
      set
      {
        // The time scale is stored as given; nothing here relates it to the start and end hours.
        if (mScaladeiTempi !=value)
        {
          this.RaiseNotifyPropertyChanging("ScaladeiTempi");
          this.mScaladeiTempi = value;
          this.RaiseNotifyPropertyChanged("ScaladeiTempi");
        }
      }
    }
    [DataMember]
    [Column(Name = "OraInizioPausa")]
    public int OraInizioPausa
    {
      get
      {
        return this.mOraInizioPausa;
      }
      set
      {
        if (mOraInizioPausa != value)
        {
          this.RaiseNotifyPropertyChanging("OraInizioPausa");
          this.mOraInizioPausa = value;
          this.RaiseNotifyPropertyChanged("OraInizioPausa");
        }
      }
    }
    [DataMember]
    [Column(Name = "OraFinePausa")]
    public int OraFinePausa
    {
      get
      {
        return this.mOraFinePausa;
      }
      set
      {
        if (mOraFinePausa != value)
        {
          this.RaiseNotifyPropertyChanging("OraFinePausa");
          this.mOraFinePausa = value;
          this.RaiseNotifyPropertyChanged("OraFinePausa");
        }
      }
    }
    /// <summary>
    /// The column name GiornoLavLunedi is shorter than the property name, while both notifications
    /// use the full property name; the other six weekdays repeat this pattern, so a rename must
    /// keep each string in step with its own target.
    /// </summary>
    [DataMember]
    [Column(Name = "GiornoLavLunedi")]
    public bool GiornoLavorativoLunedi
    {
      get
      {
        return this.mGiornoLavorativoLunedi;
      }
      set
      {
        if (mGiornoLavorativoLunedi != value)
        {
          this.RaiseNotifyPropertyChanging("GiornoLavorativoLunedi");
          this.mGiornoLavorativoLunedi = value;
          this.RaiseNotifyPropertyChanged("GiornoLavorativoLunedi");
        }
      }
    }
    [DataMember]
    [Column(Name = "GiornoLavMartedi")]
    public bool GiornoLavorativoMartedi
    {
      get
      {
        return this.mGiornoLavorativoMartedi;
      }
      set
      {
        if (mGiornoLavorativoMartedi != value)
        {
          this.RaiseNotifyPropertyChanging("GiornoLavorativoMartedi");
          this.mGiornoLavorativoMartedi = value;
          this.RaiseNotifyPropertyChanged("GiornoLavorativoMartedi");
        }
      }
    }
    [DataMember]
    [Column(Name = "GiornoLavMercoledi")]
    public bool GiornoLavorativoMercoledi
    {
      get
      {
        return this.mGiornoLavorativoMercoledi;
      }
      set
      {
        if (mGiornoLavorativoMercoledi != value)
        {
          this.RaiseNotifyPropertyChanging("GiornoLavorativoMercoledi");
          this.mGiornoLavorativoMercoledi = value;
          this.RaiseNotifyPropertyChanged("GiornoLavorativoMercoledi");
        }
      }
    }
    [DataMember]
    [Column(Name = "GiornoLavGiovedi")]
    public bool GiornoLavorativoGiovedi
    {
      get
      {
        return this.mGiornoLavorativoGiovedi;
      }
      set
      {
        if (mGiornoLavorativoGiovedi != value)
        {
          this.RaiseNotifyPropertyChanging("GiornoLavorativoGiovedi");
          this.mGiornoLavorativoGiovedi = value;
          this.RaiseNotifyPropertyChanged("GiornoLavorativoGiovedi");
        }
      }
    }
    [DataMember]
    [Column(Name = "GiornoLavVenerdi")]
    public bool GiornoLavorativoVenerdi
    {
      get
      {
        return this.mGiornoLavorativoVenerdi;
      }
      set
      {
        if (mGiornoLavorativoVenerdi != value)
        {
          this.RaiseNotifyPropertyChanging("GiornoLavorativoVenerdi");
          this.mGiornoLavorativoVenerdi = value;
          this.RaiseNotifyPropertyChanged("GiornoLavorativoVenerdi");
        }
      }
    }
    [DataMember]
    [Column(Name = "GiornoLavSabato")]
    public bool GiornoLavorativoSabato
    {
      get
      {
        return this.mGiornoLavorativoSabato;
      }
      set
      {
        if (mGiornoLavorativoSabato != value)
        {
          this.RaiseNotifyPropertyChanging("GiornoLavorativoSabato");
          this.mGiornoLavorativoSabato = value;
          this.RaiseNotifyPropertyChanged("GiornoLavorativoSabato");
        }
      }
    }
    [DataMember]
    [Column(Name = "GiornoLavDomenica")]
    public bool GiornoLavorativoDomenica
    {
      get
      {
        return this.mGiornoLavorativoDomenica;
      }
      set
      {
        if (mGiornoLavorativoDomenica != value)
        {
          this.RaiseNotifyPropertyChanging("GiornoLavorativoDomenica");
          this.mGiornoLavorativoDomenica = value;
          this.RaiseNotifyPropertyChanged("GiornoLavorativoDomenica");
        }
      }
    }

    /// <summary>
    /// Descrizione carries Required but is not checked in OnIsValid.
    /// </summary>
    [DataMember]
    [Column(Name = "Descrizione")]
    [Required]
    public string Descrizione
    {
      get { return this.mDescrizione; }
      set
      {
        // Strings are compared by value, so assigning a different instance with the same text
        // raises nothing, while going from null to an empty string raises both notifications.
        if (mDescrizione != value)
        {
          this.RaiseNotifyPropertyChanging("Descrizione");
          this.mDescrizione = value;
          this.RaiseNotifyPropertyChanged("Descrizione");
        }
      }
    }


    [DataMember]
    [Column(Name = "Predefinito")]
    public bool Predefinito
    {
      get { return this.mPredefinito; }
      set
      {
        if (mPredefinito != value)
        {
          this.RaiseNotifyPropertyChanging("Predefinito");
          this.mPredefinito = value;
          this.RaiseNotifyPropertyChanged("Predefinito");
        }
      }
    }


    [DataMember]
    [Column(Name = "NoCanc")]
    public bool NoCanc
    {
      get { return this.mNoCanc; }
      set
      {
        if (mNoCanc != value)
        {
          this.RaiseNotifyPropertyChanging("NoCanc");
          this.mNoCanc = value;
          this.RaiseNotifyPropertyChanged("NoCanc");
        }
      }
    }
    





    /// <summary>
    /// Errors are appended rather than thrown, so several can build up in one pass: all seven flags
    /// false with OraInizio 0 yields two messages, and with OraFine also 0 yields three.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
      // All seven flags must be false to fail; one true flag, for example only Sunday, is enough
      // to pass. The message names no property, unlike the hour checks, because the failure spans
      // the seven flags.
      if (!this.mGiornoLavorativoDomenica &&
         !this.mGiornoLavorativoLunedi &&
         !this.mGiornoLavorativoMartedi &&
         !this.mGiornoLavorativoMercoledi &&
         !this.mGiornoLavorativoGiovedi &&
         !this.mGiornoLavorativoVenerdi &&
         !this.mGiornoLavorativoSabato)
          messageList.Add(new MessageItem("Impostare la settimana lavorativa", -1, MessageType.Error));

      // Zero counts as unset: 0 adds an error tied to OraInizio, while any other value, negative
      // included, passes.
      if (this.mOraInizio == 0)
        messageList.Add(new MessageItem("Impostare l'ora inizio", -1, "OraInizio", MessageType.Error));
      // Independent of the start check, so a calendar with both hours at 0 gets one message for
      // each property.
      if (this.mOraFine == 0)
        messageList.Add(new MessageItem("Impostare l'ora fine", -1, "OraFine", MessageType.Error));
    }
   
  }
}
