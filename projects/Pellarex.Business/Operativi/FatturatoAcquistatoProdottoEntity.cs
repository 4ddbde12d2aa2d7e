/*
 * Adds product-level parameters to the shared base: an article code range, a description filter,
 * four article type flags and two ordering flags. TipoFamiglia is not assigned here, so it keeps
 * the enum default. OnIsValid first runs the base validation, which fills years and dates, and
 * then normalizes a one-sided article range so that a single code is held in DaArticolo.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
  [DataContract(Namespace = "http://www.vendor.example/entity")]
  public abstract class FatturatoAcquistatoProdottoEntity : FatturatoAcquistatoEntity
  {
    private String mDaArticolo;
    private String mAArticolo;
    private string mDescrizione;

    private bool mTipoArticoloOmaggio;
    private bool mTipoArticoloArticolo;
    private bool mTipoArticoloServizio;
    private bool mTipoArticoloLavorazione;
    private bool mOrdinatoPerProdotto;
    private bool mOrdinatoPerFatturato;

    public FatturatoAcquistatoProdottoEntity() : base() { }

    /// <summary>
    /// Base validation runs before the article range is adjusted, so any warnings about months come
    /// first.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
      base.OnIsValid(messageList);

      // If only AArticolo is filled, its value moves to DaArticolo and AArticolo is cleared, so
      // DaArticolo empty and AArticolo "X1" become DaArticolo "X1" and AArticolo empty.
      // Whitespace-only text counts as empty.
      if(string.IsNullOrWhiteSpace(DaArticolo) && !string.IsNullOrWhiteSpace(AArticolo))
      {
        DaArticolo = AArticolo;
        // After this, a second validation run finds DaArticolo filled and does not repeat the
        // move.
        AArticolo = String.Empty;
      }
    }

    #region Helper di parametri ristampa
    /// <summary>
    /// The article code range has no DataParameter mapping; Descrizione is the only mapped filter
    /// in this class.
    /// </summary>
    [DataMember]
    [StringLen(50)]
    public String DaArticolo
    {
      get => mDaArticolo;
      set
      {
        if(mDaArticolo != value)
        {
          RaiseNotifyPropertyChanging(nameof(DaArticolo));
          mDaArticolo = value;
          RaiseNotifyPropertyChanged(nameof(DaArticolo));
        }
      }
    }
    [DataMember]
    [StringLen(50)]
    public String AArticolo
    {
      get => mAArticolo;
      set
      {
        if(mAArticolo != value)
        {
          RaiseNotifyPropertyChanging(nameof(AArticolo));
          mAArticolo = value;
          RaiseNotifyPropertyChanged(nameof(AArticolo));
        }
      }
    }
    /// <summary>
    /// Matches RIGHE.Descrizione with Operator.Like, up to 1024 characters, and is ignored when
    /// left at its default.
    /// </summary>
    [DataMember]
    [StringLen(1024)]
    [DataParameter(Group = DataParameter.RecordSelectionsGroup, TableName = "RIGHE", FieldName = "Descrizione", Operator = Operator.Like, IgnoreIfDefault = true)]
    public String Descrizione
    {
      get => mDescrizione;
      set
      {
        if(mDescrizione != value)
        {
          RaiseNotifyPropertyChanging(nameof(Descrizione));
          mDescrizione = value;
          RaiseNotifyPropertyChanged(nameof(Descrizione));
        }
      }
    }
    /// <summary>
    /// Four independent article type flags. Compared with ConsegnatoRicevutoEntity, this set adds
    /// TipoArticoloLavorazione.
    /// </summary>
    [DataMember]
    public bool TipoArticoloOmaggio
    {
      get => mTipoArticoloOmaggio;
      set
      {
        if(mTipoArticoloOmaggio != value)
        {
          RaiseNotifyPropertyChanging(nameof(TipoArticoloOmaggio));
          mTipoArticoloOmaggio = value;
          RaiseNotifyPropertyChanged(nameof(TipoArticoloOmaggio));
        }
      }
    }
    [DataMember]
    public bool TipoArticoloArticolo
    {
      get => mTipoArticoloArticolo;
      set
      {
        if(mTipoArticoloArticolo != value)
        {
          RaiseNotifyPropertyChanging(nameof(TipoArticoloArticolo));
          mTipoArticoloArticolo = value;
          RaiseNotifyPropertyChanged(nameof(TipoArticoloArticolo));
        }
      }
    }
    [DataMember]
    public bool TipoArticoloServizio
    {
      get => mTipoArticoloServizio;
      set
      {
        if(mTipoArticoloServizio != value)
        {
          RaiseNotifyPropertyChanging(nameof(TipoArticoloServizio));
          mTipoArticoloServizio = value;
          RaiseNotifyPropertyChanged(nameof(TipoArticoloServizio));
        }
      }
    }
    [DataMember]
    public bool TipoArticoloLavorazione
    {
      get => mTipoArticoloLavorazione;
      set
      {
        if(mTipoArticoloLavorazione != value)
        {
          RaiseNotifyPropertyChanging(nameof(TipoArticoloLavorazione));
          mTipoArticoloLavorazione = value;
          RaiseNotifyPropertyChanged(nameof(TipoArticoloLavorazione));
        }
      }
    }
    /// <summary>
    /// The ordering flags are independent of each other; nothing here makes them exclusive.
    /// </summary>
    [DataMember]
    public bool OrdinatoPerProdotto
    {
      get => mOrdinatoPerProdotto;
      set
      {
        if(mOrdinatoPerProdotto != value)
        {
          RaiseNotifyPropertyChanging(nameof(OrdinatoPerProdotto));
          mOrdinatoPerProdotto = value;
          RaiseNotifyPropertyChanged(nameof(OrdinatoPerProdotto));
        }
      }
    }
    [DataMember]
    public bool OrdinatoPerFatturato
    {
      get => mOrdinatoPerFatturato;
      set
      {
        if(mOrdinatoPerFatturato != value)
        {
          RaiseNotifyPropertyChanging(nameof(OrdinatoPerFatturato));
          mOrdinatoPerFatturato = value;
          RaiseNotifyPropertyChanged(nameof(OrdinatoPerFatturato));
        }
      }
    }
    #endregion Helper di parametri ristampa
  }
}
