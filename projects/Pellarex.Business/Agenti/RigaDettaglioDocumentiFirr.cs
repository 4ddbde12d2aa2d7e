/*
 * Represents one detail line of a FIRR document as an updatable, serializable entity. Each value
 * lives in a private field with an explicit default and is exposed through a DataMember property
 * carrying a Column name. Every setter follows the same sequence: compare with the stored value
 * and return if equal, otherwise raise changing, assign, and raise changed. The notification names
 * are the property names, even where the Column name differs, as for IdDocumento, DataCompetenzaDa
 * and DataCompetenzaA.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Agenti
{
  /// <summary>
  /// This DataContract has no explicit Namespace, unlike the report entities above that set one.
  /// </summary>
  [DataContract]
  public class RigaDettaglioDocumentiFirr : AbstractUpdatableEntity
  {
    /// <summary>
    /// Numeric fields start at 0, so a fresh line reports 0 for every id and amount until a setter
    /// assigns something different.
    /// </summary>
    private int mIdDocumento = 0;
    private int mIdRiga = 0;
    private int mIdDettaglio = 0;
    private int mNrDettaglio = 0;
    private int mIdDocDistinta = 0;
    private int mIdRigaDistinta = 0;
    private int mIdAnagrafica = 0;
    private decimal mProvvigione = 0;
    private int mAnno = 0;
    private decimal mAltreCompetenze = 0;
    private decimal mTotale = 0;
    /// <summary>
    /// Date fields start at DateTime.MinValue rather than being nullable, so an unset date reads as
    /// MinValue.
    /// </summary>
    private DateTime mDataDistinta = DateTime.MinValue;
    private DateTime mDataCompetenzaDa = DateTime.MinValue;
    private DateTime mDataCompetenzaA = DateTime.MinValue;
    /// <summary>
    /// These enum fields have no initializer and so hold the underlying value 0, whether or not 0
    /// is a named member. Enum here resolves to the Pellarex.Enum namespace, since name lookup
    /// reaches namespace Pellarex before the using System directive.
    /// </summary>
    private Enum.TipoDecodificaPeriodo mTrimestre;
    private Enum.TipoPeriodicitaBlackList mPeriodicita;
    private Enum.TipologiaMandatoAgente mTipoMandato;

    #region Proprieta

    /// <summary>
    /// The property is IdDocumento but the Column name is IdDoc, and the notifications use
    /// IdDocumento.
    /// </summary>
    [DataMember]
    [Column(Name="IdDoc")]
    public int IdDocumento
    {
      get { return mIdDocumento; }
      set
      {
        // With the guard, assigning the current value raises no events and leaves the entity's
        // observed state untouched.
        if (mIdDocumento != value)
        {
          RaiseNotifyPropertyChanging("IdDocumento");
          mIdDocumento = value;
          RaiseNotifyPropertyChanged("IdDocumento");
        }
      }
    }
    [DataMember]
    [Column(Name="IdRiga")]
    public int IdRiga
    {
      get { return mIdRiga; }
      set
      {
        if (mIdRiga != value)
        {
          RaiseNotifyPropertyChanging("IdRiga");
          mIdRiga = value;
          RaiseNotifyPropertyChanged("IdRiga");
        }
      }
    }
    [DataMember]
    [Column(Name="IdDettaglio")]
    public int IdDettaglio
    {
      get { return mIdDettaglio; }
      set
      {
        if (mIdDettaglio != value)
        {
          RaiseNotifyPropertyChanging("IdDettaglio");
          mIdDettaglio = value;
          RaiseNotifyPropertyChanged("IdDettaglio");
        }
      }
    }
    [DataMember]
    [Column(Name="NrDettaglio")]
    public int NrDettaglio
    {
      get { return mNrDettaglio; }
      set
      {
        if (mNrDettaglio != value)
        {
          RaiseNotifyPropertyChanging("NrDettaglio");
          mNrDettaglio = value;
          RaiseNotifyPropertyChanged("NrDettaglio");
        }
      }
    }
    [DataMember]
    [Column(Name="IdDocDistinta")]
    public int IdDocDistinta
    {
      get { return mIdDocDistinta; }
      set
      {
        if (mIdDocDistinta != value)
        {
          RaiseNotifyPropertyChanging("IdDocDistinta");
          mIdDocDistinta = value;
          RaiseNotifyPropertyChanged("IdDocDistinta");
        }
      }
    }
    [DataMember]
    [Column(Name="IdRigaDistinta")]
    public int IdRigaDistinta
    {
      get { return mIdRigaDistinta; }
      set
      {
        if (mIdRigaDistinta != value)
        {
          RaiseNotifyPropertyChanging("IdRigaDistinta");
          mIdRigaDistinta = value;
          RaiseNotifyPropertyChanged("IdRigaDistinta");
        }
      }
    }
    [DataMember]
    [Column(Name="IdAnagrafica")]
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
    [Column(Name="Provvigione")]
    public decimal Provvigione
    {
      get { return mProvvigione; }
      set
      {
        // Decimal equality ignores scale, so setting 1.00m when 1.0m is stored counts as no
        // change: no events fire and 1.0m is kept.
        if (mProvvigione != value)
        {
          RaiseNotifyPropertyChanging("Provvigione");
          mProvvigione = value;
          RaiseNotifyPropertyChanged("Provvigione");
        }
      }
    }
    [DataMember]
    [Column(Name="Anno")]
    public int Anno
    {
      get { return mAnno; }
      set
      {
        if (mAnno != value)
        {
          RaiseNotifyPropertyChanging("Anno");
          mAnno = value;
          RaiseNotifyPropertyChanged("Anno");
        }
      }
    }
    [DataMember]
    [Column(Name="AltreCompetenze")]
    public decimal AltreCompetenze
    {
      get { return mAltreCompetenze; }
      set
      {
        if (mAltreCompetenze != value)
        {
          RaiseNotifyPropertyChanging("AltreCompetenze");
          mAltreCompetenze = value;
          RaiseNotifyPropertyChanged("AltreCompetenze");
        }
      }
    }
    [DataMember]
    [Column(Name="Totale")]
    public decimal Totale
    {
      get { return mTotale; }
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
    [DataMember]
    [Column(Name="DataDistinta")]
    public DateTime DataDistinta
    {
      get { return mDataDistinta; }
      set
      {
        // DateTime equality compares ticks and ignores Kind, so the same instant tagged Utc or
        // Local is not treated as a change.
        if (mDataDistinta != value)
        {
          RaiseNotifyPropertyChanging("DataDistinta");
          mDataDistinta = value;
          RaiseNotifyPropertyChanged("DataDistinta");
        }
      }
    }
    /// <summary>
    /// Mapped to column DataCompetenzaDal, while change notifications use DataCompetenzaDa.
    /// </summary>
    [DataMember]
    [Column(Name="DataCompetenzaDal")]
    public DateTime DataCompetenzaDa
    {
      get { return mDataCompetenzaDa; }
      set
      {
        if (mDataCompetenzaDa != value)
        {
          RaiseNotifyPropertyChanging("DataCompetenzaDa");
          mDataCompetenzaDa = value;
          RaiseNotifyPropertyChanged("DataCompetenzaDa");
        }
      }
    }
    /// <summary>
    /// Mapped to column DataCompetenzaAl, while notifications say DataCompetenzaA.
    /// </summary>
    [DataMember]
    [Column(Name="DataCompetenzaAl")]
    public DateTime DataCompetenzaA
    {
      get { return mDataCompetenzaA; }
      set
      {
        if (mDataCompetenzaA != value)
        {
          RaiseNotifyPropertyChanging("DataCompetenzaA");
          mDataCompetenzaA = value;
          RaiseNotifyPropertyChanged("DataCompetenzaA");
        }
      }
    }
    [DataMember]
    [Column(Name="Trimestre")]
    public Enum.TipoDecodificaPeriodo Trimestre
    {
      get { return mTrimestre; }
      set
      {
        if (mTrimestre != value)
        {
          RaiseNotifyPropertyChanging("Trimestre");
          mTrimestre = value;
          RaiseNotifyPropertyChanged("Trimestre");
        }
      }
    }
    [DataMember]
    [Column(Name="Periodicita")]
    public Enum.TipoPeriodicitaBlackList Periodicita
    {
      get { return mPeriodicita; }
      set
      {
        if (mPeriodicita != value)
        {
          RaiseNotifyPropertyChanging("Periodicita");
          mPeriodicita = value;
          RaiseNotifyPropertyChanged("Periodicita");
        }
      }
    }
    [DataMember]
    [Column(Name="TipoMandato")]
    public Enum.TipologiaMandatoAgente TipoMandato
    {
      get { return mTipoMandato; }
      set
      {
        if (mTipoMandato != value)
        {
          RaiseNotifyPropertyChanging("TipoMandato");
          mTipoMandato = value;
          RaiseNotifyPropertyChanged("TipoMandato");
        }
      }
    }
    
    #endregion
  }
}
