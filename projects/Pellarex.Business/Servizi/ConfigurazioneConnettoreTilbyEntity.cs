/*
 * Defines a card entity that holds one Tilby connector configuration and the rows that make it up.
 * The card has a numeric id and a one-to-many collection of synchronization rows. Each row stores
 * a command type, an execution order, a URI, an enabled flag, a frequency, and next/last execution
 * times both as DateTime and as separate strings. Every backed property setter compares first and
 * raises Changing then Changed only on a real change. OnIsValid checks each row against two
 * warning rules.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;
using ColumnAttribute = Pellarex.EstroAF.ColumnAttribute;
using Enum = Pellarex.Enum;
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
  /// <summary>
  /// Members serialize under short names such as C1 and R1 rather than their property names.
  /// Renaming a C# property keeps the wire format, but changing a Name value breaks it.
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ConfigurazioneConnettoreTilbyEntity : AbstractCardEntity
    {
        public ConfigurazioneConnettoreTilbyEntity() { }

        private int mIdConfigurazione;
        [DataMember(Name = "C1")]
        [Column(Name = "IdConfigurazione")]
        public int IdConfigurazione
        {
            get { return mIdConfigurazione; }
            set
            {
                // Raising nothing when the value is unchanged keeps listeners quiet when the same
                // id is set again. Changing fires before the field is written and Changed after.
                if (mIdConfigurazione != value)
                {
                    RaiseNotifyPropertyChanging("IdConfigurazione");
                    mIdConfigurazione = value;
                    RaiseNotifyPropertyChanged("IdConfigurazione");
                }
            }
        }

        /// <summary>
        /// There is no initializer, so this is null until assigned. OnIsValid dereferences it with
        /// no check, so it must be set before validation runs.
        /// </summary>
        [DataMember()]
        public ObservableSlave1N<RigaConfigurazioneConnettoreTilby> RigheSincronizzazione { get; set; }
        
        /// <summary>
        /// Builds two row rules and passes them to the row collection, which applies them and
        /// appends any resulting messages to messageList. Both rules emit warnings, not errors, and
        /// pass the row position to the message.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            var r = new RowValidations();
            // Flags any row whose command type is still Nessuno. For example, a freshly added row
            // with default values gets "Impostare il Tipo Comando di Sincronizzazione."
            r.Add(new RowValidation<RigaConfigurazioneConnettoreTilby>
            {
                Predicate = a => a.TipoSincronizzazione == Enum.TipoSincronizzazioneConnettoreTilby.Nessuno,
                Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il Tipo Comando di Sincronizzazione.", -1, "RigheSincronizzazione", MessageType.Warning, pos)
            });

            // Applies only once a type is chosen, so no row can trigger both rules. A row with a
            // type, Enabled false and Frequency Nessuno passes silently. The same row with Enabled
            // true gets "Impostare la Frequenza."
            r.Add(new RowValidation<RigaConfigurazioneConnettoreTilby>
            {
                Predicate = a => a.TipoSincronizzazione != Enum.TipoSincronizzazioneConnettoreTilby.Nessuno
                && a.Enabled == true
                && a.Frequency == Enum.FrequenzaConnettoreTilby.Nessuno,
                Message = (row, pos) => new MessageItem("Riga: {0} - Impostare la Frequenza.", -1, "RigheSincronizzazione", MessageType.Warning, pos)
            });

            RigheSincronizzazione.CheckValidationRules(r, messageList);
        }

        public bool CheckUpdate(MessageList messageList)
        {
            MessageList t = new MessageList();
            messageList.AddRange(t);
            return t.Count == 0;
        }
    }

  /// <summary>
  /// One synchronization command of a configuration. It carries the owning IdConfigurazione plus
  /// its own IdRiga and NrRiga, and serializes as R1 to R12.
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public sealed class RigaConfigurazioneConnettoreTilby : AbstractTempTableItem
  {
    private int mIdConfigurazione;
    [DataMember(Name = "R1")]
    [Column(Name = "IdConfigurazione")]
    public int IdConfigurazione
    {
      get { return mIdConfigurazione; }
      set {
        if (mIdConfigurazione != value) {
          RaiseNotifyPropertyChanging("IdConfigurazione");
          mIdConfigurazione = value;
          RaiseNotifyPropertyChanged("IdConfigurazione");
        }
      }
    }

    private int mIdRiga;
    [DataMember(Name = "R2")]
    [Column(Name = "IdRiga")]
    public int IdRiga
    {
      get { return mIdRiga; }
      set {
        if (mIdRiga != value) {
          RaiseNotifyPropertyChanging("IdRiga");
          mIdRiga = value;
          RaiseNotifyPropertyChanged("IdRiga");
        }
      }
    }

    private int mNrRiga;
    [DataMember(Name = "R3")]
    [Column(Name = "NrRiga")]
    public int NrRiga
    {
      get { return mNrRiga; }
      set {
        if (mNrRiga != value) {
          RaiseNotifyPropertyChanging("NrRiga");
          mNrRiga = value;
          RaiseNotifyPropertyChanged("NrRiga");
        }
      }
    }
    
    private Enum.TipoSincronizzazioneConnettoreTilby mTipoSincronizzazione;
    [DataMember(Name = "R4")]
    [Column(Name = "TipoSincronizzazione")]
    public Enum.TipoSincronizzazioneConnettoreTilby TipoSincronizzazione
    {
      get { return mTipoSincronizzazione; }
      set {
        if (mTipoSincronizzazione != value) {
          RaiseNotifyPropertyChanging("TipoSincronizzazione");
          mTipoSincronizzazione = value;
          RaiseNotifyPropertyChanged("TipoSincronizzazione");
        }
      }
    }

    /// <summary>
    /// Stored as given. Nothing here sorts the rows or checks for duplicate values.
    /// </summary>
    private int mOrdinamentoEsecuzione;
    [DataMember(Name = "R5")]
    [Column(Name = "OrdinamentoEsecuzione")]
    public int OrdinamentoEsecuzione
    {
      get { return mOrdinamentoEsecuzione; }
      set {
        if (mOrdinamentoEsecuzione != value) {
          RaiseNotifyPropertyChanging("OrdinamentoEsecuzione");
          mOrdinamentoEsecuzione = value;
          RaiseNotifyPropertyChanged("OrdinamentoEsecuzione");
        }
      }
    }

    private string mURI;
    [DataMember(Name = "R6")]
    [Column(Name = "URI")]
    public string URI
    {
      get { return mURI; }
      set {
        if (mURI != value) {
          RaiseNotifyPropertyChanging("URI");
          mURI = value;
          RaiseNotifyPropertyChanged("URI");
        }
      }
    }

    /// <summary>
    /// Read by the second validation rule: only enabled rows are required to have a frequency.
    /// </summary>
    private bool mEnabled;
    [DataMember(Name = "R7")]
    [Column(Name = "Enabled")]
    public bool Enabled
    {
      get { return mEnabled; }
      set {
        if (mEnabled != value) {
          RaiseNotifyPropertyChanging("Enabled");
          mEnabled = value;
          RaiseNotifyPropertyChanged("Enabled");
        }
      }
    }

    private Enum.FrequenzaConnettoreTilby mFrequency;
    [DataMember(Name = "R8")]
    [Column(Name = "Frequency")]
    public Enum.FrequenzaConnettoreTilby Frequency
    {
      get { return mFrequency; }
      set {
        if (mFrequency != value) {
          RaiseNotifyPropertyChanging("Frequency");
          mFrequency = value;
          RaiseNotifyPropertyChanged("Frequency");
        }
      }
    }

    /// <summary>
    /// Holds DateTime.MinValue until set. It is not kept in step with NextExecutionString.
    /// </summary>
    private DateTime mNextExecution;
    [DataMember(Name = "R9")]
    [Column(Name = "NextExecution")]
    public DateTime NextExecution
    {
      get { return mNextExecution; }
      set {
        if (mNextExecution != value) {
          RaiseNotifyPropertyChanging("NextExecution");
          mNextExecution = value;
          RaiseNotifyPropertyChanged("NextExecution");
        }
      }
    }

    /// <summary>
    /// Stored independently of NextExecution; setting one does not update the other. The same holds
    /// for the LastExecution pair below.
    /// </summary>
    private string mNextExecutionString;
    [DataMember(Name = "R10")]
    [Column(Name = "NextExecutionString")]
    public string NextExecutionString
    {
      get { return mNextExecutionString; }
      set {
        if (mNextExecutionString != value) {
          RaiseNotifyPropertyChanging("NextExecutionString");
          mNextExecutionString = value;
          RaiseNotifyPropertyChanged("NextExecutionString");
        }
      }
    }

    private DateTime mLastExecution;
    [DataMember(Name = "R11")]
    [Column(Name = "LastExecution")]
    public DateTime LastExecution
    {
      get { return mLastExecution; }
      set {
        if (mLastExecution != value) {
          RaiseNotifyPropertyChanging("LastExecution");
          mLastExecution = value;
          RaiseNotifyPropertyChanged("LastExecution");
        }
      }
    }

    private string mLastExecutionString;
    [DataMember(Name = "R12")]
    [Column(Name = "LastExecutionString")]
    public string LastExecutionString
    {
      get { return mLastExecutionString; }
      set {
        if (mLastExecutionString != value) {
          RaiseNotifyPropertyChanging("LastExecutionString");
          mLastExecutionString = value;
          RaiseNotifyPropertyChanged("LastExecutionString");
        }
      }
    }

  }

}
