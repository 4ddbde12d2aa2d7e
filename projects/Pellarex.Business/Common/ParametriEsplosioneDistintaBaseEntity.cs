/*
 * Holds one stored set of options for exploding a bill of materials: a property code, a level, a
 * document family and a series of on/off flags. It is a serializable, change-notifying entity that
 * implements IParamertriEsplosioneDistintaBase. Each value lives in a private field behind a
 * property whose setter does nothing when the new value equals the current one. When the value
 * differs, the setter raises a changing notification, writes the field and then raises a changed
 * notification, always in that order. There are no methods and no logic linking one option to
 * another, so any rule that combines them is applied by the code that reads this entity.
 */
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
  /// <summary>
  /// The data contract namespace forms part of the serialized identity, so a peer that serializes
  /// this type under a different namespace will not match it when read back.
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class ParametriEsplosioneDistintaBaseEntity : AbstractUpdatableEntity, IParamertriEsplosioneDistintaBase
  {

    #region Campi

    /// <summary>
    /// The backing field is called mIdParametriDistinta while the property and its column are both
    /// IdParametri. This is the only member whose DataMember has no Name, so it is serialized under
    /// the property name itself, and renaming the property changes the wire name.
    /// </summary>
    private int mIdParametriDistinta;
    /// <summary>
    /// su  ParametriEsplosioneDistintaBaseEntity I
    /// </summary>
    [DataMember]
    [Column(Name = "IdParametri")]
    public int IdParametri
    {
      // No constructor sets this field, so a new instance reports 0 until the identifier is
      // assigned.
      get { return mIdParametriDistinta; }
      set
      {
        // This equality guard means assigning the current value again raises neither notification,
        // so listeners only hear about real changes.
        if (mIdParametriDistinta != value)
        {
          // The changing notification is raised before the write, so a handler reading IdParametri
          // at this point still gets the old value.
          RaiseNotifyPropertyChanging("IdParametri");
          mIdParametriDistinta = value;
          // The changed notification is raised after the write, so handlers see the new value. The
          // string literal has to match the property name, because a rename that skips this
          // literal leaves notifications pointing at a name that no longer exists.
          RaiseNotifyPropertyChanged("IdParametri");
        }
      }
    }

    /// <summary>
    /// This value is stored in column CodProprieta and serialized as E1, so neither name matches
    /// the property name.
    /// </summary>
    private string mProprieta;
    /// <summary>
    /// su  ParametriEsplosioneDistintaBaseEntity I
    /// </summary>
    [DataMember(Name = "E1")]
    [Column(Name = "CodProprieta")]
    [NoTemplate]
    public string Proprieta
    {
      get { return mProprieta; }
      set
      {
        // String inequality compares by content, so an equal string from another source raises
        // nothing. Null and an empty string are unequal, so switching between them raises both
        // notifications.
        if (mProprieta != value)
        {
          RaiseNotifyPropertyChanging("Proprieta");
          mProprieta = value;
          RaiseNotifyPropertyChanged("Proprieta");
        }
      }
    }

    /// <summary>
    /// This flag is stored in column ValorizzaPF. DataContractSerializer assigns data members
    /// through their setters on reading, so a deserialized true passes the guard and raises both
    /// notifications, while false equals the field's default and raises none.
    /// </summary>
    private Boolean mValorizzaProdottoFinito;
    /// <summary>
    /// su  ParametriEsplosioneDistintaBaseEntity I
    /// </summary>
    [DataMember(Name = "E2")]
    [Column(Name = "ValorizzaPF")]
    [NoTemplate]
    public Boolean ValorizzaProdottoFinito
    {
      get { return mValorizzaProdottoFinito; }
      set
      {
        if (mValorizzaProdottoFinito != value)
        {
          RaiseNotifyPropertyChanging("ValorizzaProdottoFinito");
          mValorizzaProdottoFinito = value;
          RaiseNotifyPropertyChanged("ValorizzaProdottoFinito");
        }
      }
    }

    /// <summary>
    /// This flag is serialized as E5 and stored in column ConsideraPerScarto. Like every flag here
    /// it starts false on a new instance, because no constructor gives it a value.
    /// </summary>
    private Boolean mConsideraPerScarto;
    /// <summary>
    /// su  ParametriEsplosioneDistintaBaseEntity I
    /// </summary>
    [DataMember(Name = "E5")]
    [Column(Name = "ConsideraPerScarto")]
    [NoTemplate]
    public Boolean ConsideraPerScarto
    {
      get { return mConsideraPerScarto; }
      set
      {
        // As with every property in this class, a value equal to the current one skips the
        // notifications and the write.
        if (mConsideraPerScarto != value)
        {
          RaiseNotifyPropertyChanging("ConsideraPerScarto");
          mConsideraPerScarto = value;
          RaiseNotifyPropertyChanged("ConsideraPerScarto");
        }
      }
    }

    /// <summary>
    /// This flag is serialized as E6 and has its own column. It is independent of the other flags,
    /// since no setter here reads or changes another field.
    /// </summary>
    private Boolean mConsideraProvenienza;
    /// <summary>
    /// su  ParametriEsplosioneDistintaBaseEntity I
    /// </summary>
    [DataMember(Name = "E6")]
    [Column(Name = "ConsideraProvenienza")]
    [NoTemplate]
    public Boolean ConsideraProvenienza
    {
      get { return mConsideraProvenienza; }
      set
      {
        if (mConsideraProvenienza != value)
        {
          RaiseNotifyPropertyChanging("ConsideraProvenienza");
          mConsideraProvenienza = value;
          RaiseNotifyPropertyChanged("ConsideraProvenienza");
        }
      }
    }

    /// <summary>
    /// This flag is serialized as E7. Its kit counterpart, ConsideraDateValiditaKit, is a separate
    /// field, so setting one leaves the other unchanged.
    /// </summary>
    private Boolean mConsideraDateValidita;
    /// <summary>
    /// su  ParametriEsplosioneDistintaBaseEntity I
    /// </summary>
    [DataMember(Name = "E7")]
    [Column(Name = "ConsideraDateValidita")]
    [NoTemplate]
    public Boolean ConsideraDateValidita
    {
      get { return mConsideraDateValidita; }
      set
      {
        if (mConsideraDateValidita != value)
        {
          RaiseNotifyPropertyChanging("ConsideraDateValidita");
          mConsideraDateValidita = value;
          RaiseNotifyPropertyChanged("ConsideraDateValidita");
        }
      }
    }

    /// <summary>
    /// This flag is serialized as E8 and stored in column ConsideraSL, following the same guarded
    /// notify-then-write pattern as the others.
    /// </summary>
    private Boolean mConsideraSL;
    /// <summary>
    /// su  ParametriEsplosioneDistintaBaseEntity I
    /// </summary>
    [DataMember(Name = "E8")]
    [Column(Name = "ConsideraSL")]
    [NoTemplate]
    public Boolean ConsideraSL
    {
      get { return mConsideraSL; }
      set
      {
        if (mConsideraSL != value)
        {
          RaiseNotifyPropertyChanging("ConsideraSL");
          mConsideraSL = value;
          RaiseNotifyPropertyChanged("ConsideraSL");
        }
      }
    }

    /// <summary>
    /// This flag is serialized as E9 and stored in column ConsideraMP. It is unrelated in code to
    /// EsplodiMPNota, which has its own field.
    /// </summary>
    private Boolean mConsideraMP;
    /// <summary>
    /// su  ParametriEsplosioneDistintaBaseEntity I
    /// </summary>
    [DataMember(Name = "E9")]
    [Column(Name = "ConsideraMP")]
    [NoTemplate]
    public Boolean ConsideraMP
    {
      get { return mConsideraMP; }
      set
      {
        if (mConsideraMP != value)
        {
          RaiseNotifyPropertyChanging("ConsideraMP");
          mConsideraMP = value;
          RaiseNotifyPropertyChanged("ConsideraMP");
        }
      }
    }

    /// <summary>
    /// This flag is serialized as E10 and defaults to false. Its name matches its column and its
    /// notification literal, so keep all three aligned when renaming.
    /// </summary>
    private Boolean mConsideraCosti;
    /// <summary>
    /// su  ParametriEsplosioneDistintaBaseEntity I
    /// </summary>
    [DataMember(Name = "E10")]
    [Column(Name = "ConsideraCosti")]
    [NoTemplate]
    public Boolean ConsideraCosti
    {
      get { return mConsideraCosti; }
      set
      {
        if (mConsideraCosti != value)
        {
          RaiseNotifyPropertyChanging("ConsideraCosti");
          mConsideraCosti = value;
          RaiseNotifyPropertyChanged("ConsideraCosti");
        }
      }
    }

    /// <summary>
    /// This flag is serialized as E11 and stored in column ConsideraFasi.
    /// </summary>
    private Boolean mConsideraFasi;
    /// <summary>
    /// su  ParametriEsplosioneDistintaBaseEntity I
    /// </summary>
    [DataMember(Name = "E11")]
    [Column(Name = "ConsideraFasi")]
    [NoTemplate]
    public Boolean ConsideraFasi
    {
      get { return mConsideraFasi; }
      set
      {
        if (mConsideraFasi != value)
        {
          RaiseNotifyPropertyChanging("ConsideraFasi");
          mConsideraFasi = value;
          RaiseNotifyPropertyChanged("ConsideraFasi");
        }
      }
    }

    /// <summary>
    /// This flag is serialized as E12. It has no link to TrasformaPFNota, EsplodiSLNota or
    /// EsplodiMPNota beyond a similar name.
    /// </summary>
    private Boolean mConsideraNote;
    /// <summary>
    /// su  ParametriEsplosioneDistintaBaseEntity I
    /// </summary>
    [DataMember(Name = "E12")]
    [Column(Name = "ConsideraNote")]
    [NoTemplate]
    public Boolean ConsideraNote
    {
      get { return mConsideraNote; }
      set
      {
        if (mConsideraNote != value)
        {
          RaiseNotifyPropertyChanging("ConsideraNote");
          mConsideraNote = value;
          RaiseNotifyPropertyChanged("ConsideraNote");
        }
      }
    }

    /// <summary>
    /// This flag is serialized as E13 and stored in column ConsideraStop.
    /// </summary>
    private Boolean mConsideraStop;
    /// <summary>
    /// su  ParametriEsplosioneDistintaBaseEntity I
    /// </summary>
    [DataMember(Name = "E13")]
    [Column(Name = "ConsideraStop")]
    [NoTemplate]
    public Boolean ConsideraStop
    {
      get { return mConsideraStop; }
      set
      {
        if (mConsideraStop != value)
        {
          RaiseNotifyPropertyChanging("ConsideraStop");
          mConsideraStop = value;
          RaiseNotifyPropertyChanged("ConsideraStop");
        }
      }
    }

    /// <summary>
    /// This flag is serialized as E14. Setting it does not touch Livello, and Livello keeps its own
    /// value whatever this flag holds.
    /// </summary>
    private Boolean mConsideraLivelli;
    /// <summary>
    /// su  ParametriEsplosioneDistintaBaseEntity I
    /// </summary>
    [DataMember(Name = "E14")]
    [Column(Name = "ConsideraLivelli")]
    [NoTemplate]
    public Boolean ConsideraLivelli
    {
      get { return mConsideraLivelli; }
      set
      {
        if (mConsideraLivelli != value)
        {
          RaiseNotifyPropertyChanging("ConsideraLivelli");
          mConsideraLivelli = value;
          RaiseNotifyPropertyChanged("ConsideraLivelli");
        }
      }
    }

    /// <summary>
    /// Livello is an Int16 serialized as E15. The setter stores any short value as given, negatives
    /// and zero included, and does no range check.
    /// </summary>
    private Int16 mLivello;
    /// <summary>
    /// su  ParametriEsplosioneDistintaBaseEntity I
    /// </summary>
    [DataMember(Name = "E15")]
    [Column(Name = "Livello")]
    [NoTemplate]
    public Int16 Livello
    {
      get { return mLivello; }
      set
      {
        if (mLivello != value)
        {
          RaiseNotifyPropertyChanging("Livello");
          mLivello = value;
          RaiseNotifyPropertyChanged("Livello");
        }
      }
    }

    /// <summary>
    /// This flag is serialized as E16 and stored in column TrasformaPFServizio.
    /// </summary>
    private Boolean mTrasformaPFServizio;
    /// <summary>
    /// su  ParametriEsplosioneDistintaBaseEntity I
    /// </summary>
    [DataMember(Name = "E16")]
    [Column(Name = "TrasformaPFServizio")]
    [NoTemplate]
    public Boolean TrasformaPFServizio
    {
      get { return mTrasformaPFServizio; }
      set
      {
        if (mTrasformaPFServizio != value)
        {
          RaiseNotifyPropertyChanging("TrasformaPFServizio");
          mTrasformaPFServizio = value;
          RaiseNotifyPropertyChanged("TrasformaPFServizio");
        }
      }
    }

    /// <summary>
    /// This flag is serialized as E17 and stored in column TrasformaPFNota.
    /// </summary>
    private Boolean mTrasformaPFNota;
    /// <summary>
    /// su  ParametriEsplosioneDistintaBaseEntity I
    /// </summary>
    [DataMember(Name = "E17")]
    [Column(Name = "TrasformaPFNota")]
    [NoTemplate]
    public Boolean TrasformaPFNota
    {
      get { return mTrasformaPFNota; }
      set
      {
        if (mTrasformaPFNota != value)
        {
          RaiseNotifyPropertyChanging("TrasformaPFNota");
          mTrasformaPFNota = value;
          RaiseNotifyPropertyChanged("TrasformaPFNota");
        }
      }
    }

    /// <summary>
    /// This flag is serialized as E18 and stored in column EsplodiSLNota.
    /// </summary>
    private Boolean mEsplodiSLNota;
    /// <summary>
    /// su  ParametriEsplosioneDistintaBaseEntity I
    /// </summary>
    [DataMember(Name = "E18")]
    [Column(Name = "EsplodiSLNota")]
    [NoTemplate]
    public Boolean EsplodiSLNota
    {
      get { return mEsplodiSLNota; }
      set
      {
        if (mEsplodiSLNota != value)
        {
          RaiseNotifyPropertyChanging("EsplodiSLNota");
          mEsplodiSLNota = value;
          RaiseNotifyPropertyChanged("EsplodiSLNota");
        }
      }
    }

    /// <summary>
    /// This flag is serialized as E19 and stored in column EsplodiMPNota.
    /// </summary>
    private Boolean mEsplodiMPNota;
    /// <summary>
    /// su  ParametriEsplosioneDistintaBaseEntity I
    /// </summary>
    [DataMember(Name = "E19")]
    [Column(Name = "EsplodiMPNota")]
    [NoTemplate]
    public Boolean EsplodiMPNota
    {
      get { return mEsplodiMPNota; }
      set
      {
        if (mEsplodiMPNota != value)
        {
          RaiseNotifyPropertyChanging("EsplodiMPNota");
          mEsplodiMPNota = value;
          RaiseNotifyPropertyChanged("EsplodiMPNota");
        }
      }
    }

    /// <summary>
    /// This flag is serialized as E20 and stored in column ConsideraDateValiditaKit.
    /// </summary>
    private Boolean mConsideraDateValiditaKit;
    /// <summary>
    /// su  ParametriEsplosioneDistintaBaseEntity I
    /// </summary>
    [DataMember(Name = "E20")]
    [Column(Name = "ConsideraDateValiditaKit")]
    [NoTemplate]
    public Boolean ConsideraDateValiditaKit
    {
      get { return mConsideraDateValiditaKit; }
      set
      {
        if (mConsideraDateValiditaKit != value)
        {
          RaiseNotifyPropertyChanging("ConsideraDateValiditaKit");
          mConsideraDateValiditaKit = value;
          RaiseNotifyPropertyChanged("ConsideraDateValiditaKit");
        }
      }
    }

    /// <summary>
    /// This flag is stored in column RipartisciPrezzoPF and serialized as E22, so its column name
    /// is shorter than the property name.
    /// </summary>
    private Boolean mRipartisciPrezzoProdottoFinito;
    /// <summary>
    /// su  ParametriEsplosioneDistintaBaseEntity I
    /// </summary>
    [DataMember(Name = "E22")]
    [Column(Name = "RipartisciPrezzoPF")]
    [NoTemplate]
    public Boolean RipartisciPrezzoProdottoFinito
    {
      get { return mRipartisciPrezzoProdottoFinito; }
      set
      {
        if (mRipartisciPrezzoProdottoFinito != value)
        {
          RaiseNotifyPropertyChanging("RipartisciPrezzoProdottoFinito");
          mRipartisciPrezzoProdottoFinito = value;
          RaiseNotifyPropertyChanged("RipartisciPrezzoProdottoFinito");
        }
      }
    }

    /// <summary>
    /// The enum comparison in the setter works on underlying values. A new instance holds the
    /// enum's zero value, whichever member that is, until a family is assigned.
    /// </summary>
    private TipoFamigliaDocumento mFamiglia;
    /// <summary>
    /// su  ParametriEsplosioneDistintaBaseEntity I
    /// </summary>
    [DataMember(Name = "E23")]
    [Column(Name = "Famiglia")]
    [NoTemplate]
    public TipoFamigliaDocumento Famiglia
    {
      get { return mFamiglia; }
      set
      {
        if (mFamiglia != value)
        {
          RaiseNotifyPropertyChanging("Famiglia");
          mFamiglia = value;
          RaiseNotifyPropertyChanged("Famiglia");
        }
      }
    }

    /// <summary>
    /// Setting this flag changes only this instance. Nothing in this class clears Predefinito on
    /// other parameter sets, so any rule about how many may be true lies outside it.
    /// </summary>
    private Boolean mPredefinito;
    /// <summary>
    /// su  ParametriEsplosioneDistintaBaseEntity I
    /// </summary>
    [DataMember(Name = "E24")]
    [Column(Name = "Predefinito")]
    [NoTemplate]
    public Boolean Predefinito
    {
      get { return mPredefinito; }
      set
      {
        if (mPredefinito != value)
        {
          RaiseNotifyPropertyChanging("Predefinito");
          mPredefinito = value;
          RaiseNotifyPropertyChanged("Predefinito");
        }
      }
    }

    /// <summary>
    /// This flag is serialized as E25 and has a column of the same name. It is separate from the
    /// kit and bundle variants below.
    /// </summary>
    private Boolean mNonStampaElementiDistintaBase;
    /// <summary>
    /// su  ParametriEsplosioneDistintaBaseEntity I
    /// </summary>
    [DataMember(Name = "E25")]
    [Column(Name = "NonStampaElementiDistintaBase")]
    [NoTemplate]
    public Boolean NonStampaElementiDistintaBase
    {
      get { return mNonStampaElementiDistintaBase; }
      set
      {
        if (mNonStampaElementiDistintaBase != value)
        {
          RaiseNotifyPropertyChanging("NonStampaElementiDistintaBase");
          mNonStampaElementiDistintaBase = value;
          RaiseNotifyPropertyChanged("NonStampaElementiDistintaBase");
        }
      }
    }

    /// <summary>
    /// This flag is serialized as E26 and stored in column NonStampaElementiKit.
    /// </summary>
    private Boolean mNonStampaElementiKit;
    /// <summary>
    /// su  ParametriEsplosioneDistintaBaseEntity I
    /// </summary>
    [DataMember(Name = "E26")]
    [Column(Name = "NonStampaElementiKit")]
    [NoTemplate]
    public Boolean NonStampaElementiKit
    {
      get { return mNonStampaElementiKit; }
      set
      {
        if (mNonStampaElementiKit != value)
        {
          RaiseNotifyPropertyChanging("NonStampaElementiKit");
          mNonStampaElementiKit = value;
          RaiseNotifyPropertyChanged("NonStampaElementiKit");
        }
      }
    }

    /// <summary>
    /// This flag is serialized as E27 and is the last member. Each setter raises changing and then
    /// changed around the write, so listeners always see the old value before the new one.
    /// </summary>
    private Boolean mNonStampaElementiBundle;
    /// <summary>
    /// su  ParametriEsplosioneDistintaBaseEntity I
    /// </summary>
    [DataMember(Name = "E27")]
    [Column(Name = "NonStampaElementiBundle")]
    [NoTemplate]
    public Boolean NonStampaElementiBundle
    {
      get { return mNonStampaElementiBundle; }
      set
      {
        if (mNonStampaElementiBundle != value)
        {
          RaiseNotifyPropertyChanging("NonStampaElementiBundle");
          mNonStampaElementiBundle = value;
          RaiseNotifyPropertyChanged("NonStampaElementiBundle");
        }
      }
    }

    #endregion

  }
}
