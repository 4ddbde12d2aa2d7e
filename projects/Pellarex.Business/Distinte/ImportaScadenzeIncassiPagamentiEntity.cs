/*
 * Holds filter criteria, totals and exchange settings for a modal entity, and recomputes amounts
 * on single RigaScadenzaDistinteDettagliata rows. Every property setter follows one pattern: it
 * skips an unchanged value, raises PropertyChanging, stores the value, then raises
 * PropertyChanged. The recalculation methods read shared entity state. Divisa and DivisaSuRighe
 * pick the conversion path, Cambio supplies the rate and the base-currency rounding, and
 * TipoDistinta sets the sign of the exchange difference. RicalcolaValoriPercipienti rescales
 * withholdings and the net balance when a row's closing amount changes, RicalcolaValoriVB derives
 * base-currency counter-values, and RicalcolaDifferenzaCambio compares the closing amount at the
 * current and the opening rate.
 */
namespace Pellarex.Distinte;

[System.Runtime.Serialization.DataContract(Namespace = "http://www.pellarex.example/entity")]
public class ImportaScadenzeIncassiPagamentiEntity : Pellarex.EstroAF.AbstractModalEntity
{
  private Pellarex.EstroAF.TempTable1N mRigheDistintaEsistenti;
  private System.DateTime mDallaDataScadenza;
  private System.DateTime mAllaDataScadenza;
  private int mIdAnagrafica;
  private int mBancaIncasso;
  private int mTipologiaPagamento;
  private int mBancaDitta;
  private string mPartita;
  private bool mAncheProvvisorie;
  private bool mAncheAltreAnagrafiche;
  private bool mIncludiEffetti;
  /// <summary>
  /// Read by RicalcolaDifferenzaCambio to pick the preferred opening side and the sign of the
  /// result; only VENIL is singled out there.
  /// </summary>
  private Pellarex.Enum.TipologiaDocumento mTipoDistinta;
  /// <summary>
  /// Backs the RigheNuove property despite its name, and changes are announced under RigheNuove.
  /// </summary>
  private Pellarex.EstroAF.TempTable mRighe;
  private string mDivisa;
  /// <summary>
  /// When true, RicalcolaValoriVB converts with the rate passed for the row instead of the
  /// entity-wide Cambio, even if Divisa is the base currency.
  /// </summary>
  private bool mDivisaSuRighe;
  /// <summary>
  /// Entity-wide rate: RicalcolaValoriPercipienti rounds through its ValutaBase and the overloads
  /// without a Cambio argument fall back to it, so it must be assigned before those calls, as it is
  /// dereferenced without a null check.
  /// </summary>
  private Pellarex.Common.Cambio mCambio;
  /// <summary>
  /// The decimal totals here and below are only stored and announced; nothing in this class
  /// computes them.
  /// </summary>
  private decimal mTotaleDaChiudere;
  private int mIdDistinta;
  private decimal mTotaleSelezione;
  private decimal mTotaleDistinta;
  private decimal mTotaleSelezioneDistinta;
  private bool mGestisciPrimeNoteInfragruppo;
  private System.DateTime mDataFixing;
  private bool mUsaContoCassa;
  /// <summary>
  /// The counters, mMaxNrScadenzeDistinta included, are likewise only stored; no code here checks a
  /// count against the maximum.
  /// </summary>
  private int mNrScadenzeSelezionate;
  private int mNrScadenzeDistinta;
  private int mNrScadenzeSelezioneDistinta;
  private int mMaxNrScadenzeDistinta;
  private bool mSoloAutorizzate;

  [System.Runtime.Serialization.DataMember]
  public Pellarex.EstroAF.TempTable1N RigheDistintaEsistenti
  {
    get
    {
      return mRigheDistintaEsistenti;
    }
    set
    {
      // Reference properties compare identity through the object cast: a different instance
      // notifies even with equal content, while the same instance or a repeated null does not.
      if ((object)mRigheDistintaEsistenti != value)
      {
        RaiseNotifyPropertyChanging("RigheDistintaEsistenti");
        mRigheDistintaEsistenti = value;
        RaiseNotifyPropertyChanged("RigheDistintaEsistenti");
      }
    }
  }

  /// <summary>
  /// Tagged with a DataParameter in the Refresh group and named DataDal rather than after the
  /// property; BancaIncasso, the totals and the counters carry no such attribute.
  /// </summary>
  [System.Runtime.Serialization.DataMember]
  [Pellarex.EstroAF.DataParameter(Group = "Refresh", Name = "DataDal")]
  public System.DateTime DallaDataScadenza
  {
    get
    {
      return mDallaDataScadenza;
    }
    set
    {
      // Value-type setters notify only on an actual change, PropertyChanging before the write and
      // PropertyChanged after, so handlers of the first still read the old value.
      if (mDallaDataScadenza != value)
      {
        RaiseNotifyPropertyChanging("DallaDataScadenza");
        mDallaDataScadenza = value;
        RaiseNotifyPropertyChanged("DallaDataScadenza");
      }
    }
  }

  [System.Runtime.Serialization.DataMember]
  [Pellarex.EstroAF.DataParameter(Group = "Refresh", Name = "DataAl")]
  public System.DateTime AllaDataScadenza
  {
    get
    {
      return mAllaDataScadenza;
    }
    set
    {
      if (mAllaDataScadenza != value)
      {
        RaiseNotifyPropertyChanging("AllaDataScadenza");
        mAllaDataScadenza = value;
        RaiseNotifyPropertyChanged("AllaDataScadenza");
      }
    }
  }

  [System.Runtime.Serialization.DataMember]
  [Pellarex.EstroAF.DataParameter(Group = "Refresh")]
  public int IdAnagrafica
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

  [System.Runtime.Serialization.DataMember]
  public int BancaIncasso
  {
    get
    {
      return mBancaIncasso;
    }
    set
    {
      if (mBancaIncasso != value)
      {
        RaiseNotifyPropertyChanging("BancaIncasso");
        mBancaIncasso = value;
        RaiseNotifyPropertyChanged("BancaIncasso");
      }
    }
  }

  [System.Runtime.Serialization.DataMember]
  [Pellarex.EstroAF.DataParameter(Group = "Refresh", Name = "IdTipologiaPagamento")]
  public int TipologiaPagamento
  {
    get
    {
      return mTipologiaPagamento;
    }
    set
    {
      if (mTipologiaPagamento != value)
      {
        RaiseNotifyPropertyChanging("TipologiaPagamento");
        mTipologiaPagamento = value;
        RaiseNotifyPropertyChanged("TipologiaPagamento");
      }
    }
  }

  [System.Runtime.Serialization.DataMember]
  [Pellarex.EstroAF.DataParameter(Group = "Refresh", Name = "IdBancaDitta")]
  public int BancaDitta
  {
    get
    {
      return mBancaDitta;
    }
    set
    {
      if (mBancaDitta != value)
      {
        RaiseNotifyPropertyChanging("BancaDitta");
        mBancaDitta = value;
        RaiseNotifyPropertyChanged("BancaDitta");
      }
    }
  }

  [System.Runtime.Serialization.DataMember]
  [Pellarex.EstroAF.DataParameter(Group = "Refresh")]
  public string Partita
  {
    get
    {
      return mPartita;
    }
    set
    {
      // String != compares text, so assigning equal text held in another instance raises nothing,
      // while null and empty count as different.
      if (mPartita != value)
      {
        RaiseNotifyPropertyChanging("Partita");
        mPartita = value;
        RaiseNotifyPropertyChanged("Partita");
      }
    }
  }

  [System.Runtime.Serialization.DataMember]
  [Pellarex.EstroAF.DataParameter(Group = "Refresh", Name = "ConsideraProvvisorie")]
  public bool AncheProvvisorie
  {
    get
    {
      return mAncheProvvisorie;
    }
    set
    {
      if (mAncheProvvisorie != value)
      {
        RaiseNotifyPropertyChanging("AncheProvvisorie");
        mAncheProvvisorie = value;
        RaiseNotifyPropertyChanged("AncheProvvisorie");
      }
    }
  }

  [System.Runtime.Serialization.DataMember]
  [Pellarex.EstroAF.DataParameter(Group = "Refresh", Name = "ConsideraAncheAltreAnagrafiche")]
  public bool AncheAltreAnagrafiche
  {
    get
    {
      return mAncheAltreAnagrafiche;
    }
    set
    {
      if (mAncheAltreAnagrafiche != value)
      {
        RaiseNotifyPropertyChanging("AncheAltreAnagrafiche");
        mAncheAltreAnagrafiche = value;
        RaiseNotifyPropertyChanged("AncheAltreAnagrafiche");
      }
    }
  }

  [System.Runtime.Serialization.DataMember]
  [Pellarex.EstroAF.DataParameter(Group = "Refresh")]
  public bool IncludiEffetti
  {
    get
    {
      return mIncludiEffetti;
    }
    set
    {
      if (mIncludiEffetti != value)
      {
        RaiseNotifyPropertyChanging("IncludiEffetti");
        mIncludiEffetti = value;
        RaiseNotifyPropertyChanged("IncludiEffetti");
      }
    }
  }

  [System.Runtime.Serialization.DataMember]
  [Pellarex.EstroAF.DataParameter(Group = "Refresh", Name = "TipoDistinta")]
  public Pellarex.Enum.TipologiaDocumento TipoDistinta
  {
    get
    {
      return mTipoDistinta;
    }
    set
    {
      if (mTipoDistinta != value)
      {
        RaiseNotifyPropertyChanging("TipoDistinta");
        mTipoDistinta = value;
        RaiseNotifyPropertyChanged("TipoDistinta");
      }
    }
  }

  [System.Runtime.Serialization.DataMember]
  public Pellarex.EstroAF.TempTable RigheNuove
  {
    get
    {
      return mRighe;
    }
    set
    {
      if ((object)mRighe != value)
      {
        RaiseNotifyPropertyChanging("RigheNuove");
        mRighe = value;
        RaiseNotifyPropertyChanged("RigheNuove");
      }
    }
  }

  [System.Runtime.Serialization.DataMember]
  [Pellarex.EstroAF.DataParameter(Group = "Refresh")]
  public string Divisa
  {
    get
    {
      return mDivisa;
    }
    set
    {
      if (mDivisa != value)
      {
        RaiseNotifyPropertyChanging("Divisa");
        mDivisa = value;
        RaiseNotifyPropertyChanged("Divisa");
      }
    }
  }

  [System.Runtime.Serialization.DataMember]
  public bool DivisaSuRighe
  {
    get
    {
      return mDivisaSuRighe;
    }
    set
    {
      if (mDivisaSuRighe != value)
      {
        RaiseNotifyPropertyChanging("DivisaSuRighe");
        mDivisaSuRighe = value;
        RaiseNotifyPropertyChanged("DivisaSuRighe");
      }
    }
  }

  [System.Runtime.Serialization.DataMember]
  public Pellarex.Common.Cambio Cambio
  {
    get
    {
      return mCambio;
    }
    set
    {
      if ((object)mCambio != value)
      {
        RaiseNotifyPropertyChanging("Cambio");
        mCambio = value;
        RaiseNotifyPropertyChanged("Cambio");
      }
    }
  }

  [System.Runtime.Serialization.DataMember]
  public decimal TotaleDaChiudere
  {
    get
    {
      return mTotaleDaChiudere;
    }
    set
    {
      if (mTotaleDaChiudere != value)
      {
        RaiseNotifyPropertyChanging("TotaleDaChiudere");
        mTotaleDaChiudere = value;
        RaiseNotifyPropertyChanged("TotaleDaChiudere");
      }
    }
  }

  [System.Runtime.Serialization.DataMember]
  [Pellarex.EstroAF.DataParameter(Group = "Refresh")]
  public int IdDistinta
  {
    get
    {
      return mIdDistinta;
    }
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

  [System.Runtime.Serialization.DataMember]
  public decimal TotaleSelezione
  {
    get
    {
      return mTotaleSelezione;
    }
    set
    {
      if (mTotaleSelezione != value)
      {
        RaiseNotifyPropertyChanging("TotaleSelezione");
        mTotaleSelezione = value;
        RaiseNotifyPropertyChanged("TotaleSelezione");
      }
    }
  }

  [System.Runtime.Serialization.DataMember]
  public decimal TotaleDistinta
  {
    get
    {
      return mTotaleDistinta;
    }
    set
    {
      if (mTotaleDistinta != value)
      {
        RaiseNotifyPropertyChanging("TotaleDistinta");
        mTotaleDistinta = value;
        RaiseNotifyPropertyChanged("TotaleDistinta");
      }
    }
  }

  [System.Runtime.Serialization.DataMember]
  public decimal TotaleSelezioneDistinta
  {
    get
    {
      return mTotaleSelezioneDistinta;
    }
    set
    {
      if (mTotaleSelezioneDistinta != value)
      {
        RaiseNotifyPropertyChanging("TotaleSelezioneDistinta");
        mTotaleSelezioneDistinta = value;
        RaiseNotifyPropertyChanged("TotaleSelezioneDistinta");
      }
    }
  }

  [System.Runtime.Serialization.DataMember]
  public bool GestisciPrimeNoteInfragruppo
  {
    get
    {
      return mGestisciPrimeNoteInfragruppo;
    }
    set
    {
      if (mGestisciPrimeNoteInfragruppo != value)
      {
        RaiseNotifyPropertyChanging("GestisciPrimeNoteInfragruppo");
        mGestisciPrimeNoteInfragruppo = value;
        RaiseNotifyPropertyChanged("GestisciPrimeNoteInfragruppo");
      }
    }
  }

  [System.Runtime.Serialization.DataMember]
  public System.DateTime DataFixing
  {
    get
    {
      return mDataFixing;
    }
    set
    {
      if (mDataFixing != value)
      {
        RaiseNotifyPropertyChanging("DataFixing");
        mDataFixing = value;
        RaiseNotifyPropertyChanged("DataFixing");
      }
    }
  }

  /// <summary>
  /// Carries a Column mapping instead of a Refresh DataParameter, unlike the filter properties
  /// above.
  /// </summary>
  [System.Runtime.Serialization.DataMember]
  [Pellarex.EstroAF.Column(Name = "UsaContoCassa")]
  public bool UsaContoCassa
  {
    get
    {
      return mUsaContoCassa;
    }
    set
    {
      if (mUsaContoCassa != value)
      {
        RaiseNotifyPropertyChanging("UsaContoCassa");
        mUsaContoCassa = value;
        RaiseNotifyPropertyChanged("UsaContoCassa");
      }
    }
  }

  [System.Runtime.Serialization.DataMember]
  public int NrScadenzeSelezionate
  {
    get
    {
      return mNrScadenzeSelezionate;
    }
    set
    {
      if (mNrScadenzeSelezionate != value)
      {
        RaiseNotifyPropertyChanging("NrScadenzeSelezionate");
        mNrScadenzeSelezionate = value;
        RaiseNotifyPropertyChanged("NrScadenzeSelezionate");
      }
    }
  }

  [System.Runtime.Serialization.DataMember]
  public int NrScadenzeDistinta
  {
    get
    {
      return mNrScadenzeDistinta;
    }
    set
    {
      if (mNrScadenzeDistinta != value)
      {
        RaiseNotifyPropertyChanging("NrScadenzeDistinta");
        mNrScadenzeDistinta = value;
        RaiseNotifyPropertyChanged("NrScadenzeDistinta");
      }
    }
  }

  [System.Runtime.Serialization.DataMember]
  public int NrScadenzeSelezioneDistinta
  {
    get
    {
      return mNrScadenzeSelezioneDistinta;
    }
    set
    {
      if (mNrScadenzeSelezioneDistinta != value)
      {
        RaiseNotifyPropertyChanging("NrScadenzeSelezioneDistinta");
        mNrScadenzeSelezioneDistinta = value;
        RaiseNotifyPropertyChanged("NrScadenzeSelezioneDistinta");
      }
    }
  }

  [System.Runtime.Serialization.DataMember]
  public int MaxNrScadenzeDistinta
  {
    get
    {
      return mMaxNrScadenzeDistinta;
    }
    set
    {
      if (mMaxNrScadenzeDistinta != value)
      {
        RaiseNotifyPropertyChanging("MaxNrScadenzeDistinta");
        mMaxNrScadenzeDistinta = value;
        RaiseNotifyPropertyChanged("MaxNrScadenzeDistinta");
      }
    }
  }

  [System.Runtime.Serialization.DataMember]
  public bool SoloAutorizzate
  {
    get
    {
      return mSoloAutorizzate;
    }
    set
    {
      if (mSoloAutorizzate != value)
      {
        RaiseNotifyPropertyChanging("SoloAutorizzate");
        mSoloAutorizzate = value;
        RaiseNotifyPropertyChanged("SoloAutorizzate");
      }
    }
  }

  /// <summary>
  /// Rescales a base-currency row's withholding and contribution amounts by the ratio of the new
  /// closing amount to the old one, then rebuilds its net balance; a row in any other currency is
  /// returned untouched.
  /// </summary>
  public void RicalcolaValoriPercipienti(RigaScadenzaDistinteDettagliata riga, decimal importoChiuso, decimal oldImportoChiusura)
  {
    if (riga.Divisa != Pellarex.Common.CurrentUserContext.DivisaBase(Pellarex.EstroAF.UserContext.Current))
    {
      return;
    }
    // Ratio of new to old closing amount: importoChiuso 50 over oldImportoChiusura 200 gives 0.25,
    // so an ImportoIrpef of 40 becomes Arrotonda(10). An old amount of zero yields a ratio of
    // zero, which multiplies every amount below by zero instead of dividing by zero.
    decimal num = oldImportoChiusura == 0M ? 0M : importoChiuso / oldImportoChiusura;
    riga.ImportoIrpef = Cambio.ValutaBase.Arrotonda(riga.ImportoIrpef * num);
    // The row is in base currency, so each VB twin is a plain copy of the rescaled value rather
    // than a conversion.
    riga.ImportoIrpefVB = riga.ImportoIrpef;
    riga.ImportoEnasarco = Cambio.ValutaBase.Arrotonda(riga.ImportoEnasarco * num);
    riga.ImportoEnasarcoVB = riga.ImportoEnasarco;
    riga.EnasarcoPercipienti = Cambio.ValutaBase.Arrotonda(riga.EnasarcoPercipienti * num);
    riga.EnasarcoPercipientiVB = riga.EnasarcoPercipienti;
    riga.EnasarcoAzienda = Cambio.ValutaBase.Arrotonda(riga.EnasarcoAzienda * num);
    riga.EnasarcoAziendaVB = riga.EnasarcoAzienda;
    riga.ImportoInps = Cambio.ValutaBase.Arrotonda(riga.ImportoInps * num);
    riga.ImportoInpsVB = riga.ImportoInps;
    riga.ImportoInail = Cambio.ValutaBase.Arrotonda(riga.ImportoInail * num);
    riga.ImportoInailVB = riga.ImportoInail;
    riga.ImportoInailAzienda = Cambio.ValutaBase.Arrotonda(riga.ImportoInailAzienda * num);
    riga.ImportoInailAziendaVB = riga.ImportoInailAzienda;
    // The two Perc VB amounts are scaled without Arrotonda and keep full precision; they are
    // rounded only where SaldoNetto subtracts or adds them.
    riga.ImportoInailPercVB *= num;
    riga.ImportoInpsAzienda = Cambio.ValutaBase.Arrotonda(riga.ImportoInpsAzienda * num);
    riga.ImportoInpsAziendaVB = riga.ImportoInpsAzienda;
    riga.ImportoInpsPercVB *= num;
    // Withholdings move the net toward zero on either sign. With ImportoIncassatoPagato 100, Irpef
    // 10, EnasarcoPercipienti 2, rounded InpsPerc 3 and InailPerc 0 the net is 85; with -100 and
    // the same amounts it is -85. This runs after the rescaling, so it uses the new values, and
    // ImportoEnasarco and the Azienda amounts take no part in it.
    if (riga.ImportoIncassatoPagato >= 0M)
      riga.SaldoNetto = riga.ImportoIncassatoPagato - riga.ImportoIrpef - riga.EnasarcoPercipienti - Cambio.ValutaBase.Arrotonda(riga.ImportoInpsPercVB) - Cambio.ValutaBase.Arrotonda(riga.ImportoInailPercVB);
    else
      riga.SaldoNetto = riga.ImportoIncassatoPagato + riga.ImportoIrpef + riga.EnasarcoPercipienti + Cambio.ValutaBase.Arrotonda(riga.ImportoInpsPercVB) + Cambio.ValutaBase.Arrotonda(riga.ImportoInailPercVB);
    riga.SaldoNettoVB = riga.SaldoNetto;
  }

  /// <summary>
  /// Fills a row's VB fields from its document-currency amounts along one of three paths, and sets
  /// DifferenzaCambioRiga on each.
  /// </summary>
  public void RicalcolaValoriVB(RigaScadenzaDistinteDettagliata rigaSelezionata, Pellarex.Common.Cambio cambioRiga)
  {
    // Header currency equals the user's base currency and rows carry no own currency, so values
    // are copied one to one with no exchange difference; only this path sets ImportoDareVB and
    // ImportoAvereVB, the others leave them as they were.
    if (Divisa == Pellarex.Common.CurrentUserContext.DivisaBase(Pellarex.EstroAF.UserContext.Current) && !DivisaSuRighe)
    {
      rigaSelezionata.ImportoIncassatoPagatoVB = rigaSelezionata.ImportoIncassatoPagato;
      rigaSelezionata.ImportoChiusuraVB = rigaSelezionata.ImportoChiusura;
      rigaSelezionata.ArrotondamentoVB = rigaSelezionata.Arrotondamento;
      rigaSelezionata.ImportoDareVB = rigaSelezionata.ImportoDare;
      rigaSelezionata.ImportoAvereVB = rigaSelezionata.ImportoAvere;
      rigaSelezionata.SaldoNettoVB = rigaSelezionata.SaldoNetto;
      rigaSelezionata.DifferenzaCambioRiga = 0M;
    }
    else
    {
      // Rows have their own currency, so cambioRiga converts even when Divisa is the base
      // currency, and the exchange difference uses that same rate.
      if (DivisaSuRighe)
      {
        rigaSelezionata.ImportoIncassatoPagatoVB = cambioRiga.ControvaloreVB(rigaSelezionata.ImportoIncassatoPagato);
        rigaSelezionata.ImportoChiusuraVB = cambioRiga.ControvaloreVB(rigaSelezionata.ImportoChiusura);
        rigaSelezionata.ArrotondamentoVB = cambioRiga.ControvaloreVB(rigaSelezionata.Arrotondamento);
        rigaSelezionata.SaldoNettoVB = cambioRiga.ControvaloreVB(rigaSelezionata.SaldoNetto);
        rigaSelezionata.DifferenzaCambioRiga = RicalcolaDifferenzaCambio(rigaSelezionata.ImportoChiusura, rigaSelezionata.ImportoDareVBApertura, rigaSelezionata.ImportoDareApertura, rigaSelezionata.ImportoAvereVBApertura, rigaSelezionata.ImportoAvereApertura, cambioRiga);
      }
      else
      {
        // The header currency differs from base, so the entity-wide Cambio converts, cambioRiga is
        // ignored, and the exchange difference is taken at Cambio too.
        rigaSelezionata.ImportoIncassatoPagatoVB = Cambio.ControvaloreVB(rigaSelezionata.ImportoIncassatoPagato);
        rigaSelezionata.ImportoChiusuraVB = Cambio.ControvaloreVB(rigaSelezionata.ImportoChiusura);
        rigaSelezionata.ArrotondamentoVB = Cambio.ControvaloreVB(rigaSelezionata.Arrotondamento);
        rigaSelezionata.SaldoNettoVB = Cambio.ControvaloreVB(rigaSelezionata.SaldoNetto);
        rigaSelezionata.DifferenzaCambioRiga = RicalcolaDifferenzaCambio(rigaSelezionata.ImportoChiusura, rigaSelezionata.ImportoDareVBApertura, rigaSelezionata.ImportoDareApertura, rigaSelezionata.ImportoAvereVBApertura, rigaSelezionata.ImportoAvereApertura);
      }
    }
  }

  /// <summary>
  /// Passes the entity Cambio as the row rate, so with DivisaSuRighe set the rows are still
  /// converted at the header rate.
  /// </summary>
  public void RicalcolaValoriVB(RigaScadenzaDistinteDettagliata rigaSelezionata)
  {
    RicalcolaValoriVB(rigaSelezionata, Cambio);
  }

  /// <summary>
  /// Returns the base-currency gain or loss on closing importoChiusura: the amount at the current
  /// rate through cambio.ControvaloreVB, set against the same amount at the opening rate, taken as
  /// the VB-to-currency ratio of the opening dare or avere amounts.
  /// </summary>
  public decimal RicalcolaDifferenzaCambio(decimal importoChiusura, decimal dareVBApertura, decimal dareApertura, decimal avereVBApertura, decimal avereApertura, Pellarex.Common.Cambio cambio)
  {
    // For VENIL the dare side gives the opening rate when nonzero, else avere, and the result is
    // current minus opening: closing 100 with dareVBApertura 900 over dareApertura 1000 (rate 0.9)
    // and ControvaloreVB(100) = 95 gives 95 - 90 = 5.
    if (TipoDistinta == Pellarex.Enum.TipologiaDocumento.VENIL)
    {
      return dareApertura != 0M ? cambio.ControvaloreVB(importoChiusura) - importoChiusura * (dareVBApertura / dareApertura) : cambio.ControvaloreVB(importoChiusura) - importoChiusura * (avereVBApertura / avereApertura);
    }

    // Any other type prefers the avere side and reverses the sign, opening minus current: avere
    // 900 over 1000 with the same 95 gives 90 - 95 = -5. Here the product is formed before
    // dividing, not the ratio first.
    return avereApertura != 0M ? importoChiusura * avereVBApertura / avereApertura - cambio.ControvaloreVB(importoChiusura) : importoChiusura * dareVBApertura / dareApertura - cambio.ControvaloreVB(importoChiusura);
  }

  /// <summary>
  /// Takes the entity Cambio as the current rate; RicalcolaValoriVB calls this overload on its
  /// header-currency path.
  /// </summary>
  public decimal RicalcolaDifferenzaCambio(decimal importoChiusura, decimal dareVBApertura, decimal dareApertura, decimal avereVBApertura, decimal avereApertura)
  {
    return RicalcolaDifferenzaCambio(importoChiusura, dareVBApertura, dareApertura, avereVBApertura, avereApertura, Cambio);
  }
}
