/*
 * Models a consolidation balance-sheet journal entry: a header with company, period, causal code,
 * currency and fixing rates, plus a collection of rows held in RigheScrittureBilanci. Related
 * entities such as the causal codes, the exchange data, the company parameters and the balancing
 * accounts are injected through the Set methods. The arithmetic methods read those injected
 * entities without null checks, so callers must supply them first. Totals and the imbalances
 * Scostamento and ScostamentoVB are recomputed by CalcolaTotali after every change to rows. The
 * balancing and validation logic works from those totals. OnIsValid prunes zero rows, then applies
 * header checks, per-row rules and a final balance check.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Entity;
using Pellarex.Enum;
using System.Linq;

namespace Pellarex.Consolidati
{
  #region CLASS ScrittureBilanciEntity
  /// <summary>
  /// The KnownType attributes let the data-contract serializer handle the listed imported-row type
  /// and lists of it when they appear in place of a declared type.
  /// </summary>
  [DataContract(Namespace = "http://schemas.example/entity")]
  [KnownType(typeof(List<RigaScritturaConsolidatiImportata>))]
  [KnownType(typeof(RigaScritturaConsolidatiImportata))]
  public class ScrittureBilanciEntity : AbstractCardEntity
  {
    #region 1. ATTRIBUTI COLONNE

    /// <summary>
    /// Backing fields for the mapped header columns; each is written only through its property
    /// setter so that change notifications are raised.
    /// </summary>
    private int mIdScrittura;
    private string mPeriodo;
    private string mCausale;
    private string mAzienda;
    private string mCommento;
    private string mDivisa;
    private decimal mFixingPatrimoniale;
    private decimal mFixingEconomico;
    private decimal mTotaleDareVB;
    private decimal mTotaleAvereVB;
    private decimal mScostamentoVB;
    private decimal mTotaleDare;
    private decimal mTotaleAvere;
    private decimal mScostamento;
    /// <summary>
    /// Unlike the fields above, this backs a property with no Column attribute.
    /// </summary>
    private decimal mSaldoConto;

    #endregion 1. ATTRIBUTI COLONNE

    /// <summary>
    /// CausaleScritturaEDI is created here because SetAzienda, SetAziendaRighe, AddRigheImportate
    /// and OnIsValid read its flags directly. SetCausaleScrittura ignores invalid causal codes, so
    /// this instance remains until a valid one is supplied.
    /// </summary>
    public ScrittureBilanciEntity()
    {
      CausaleScritturaEDI = new CausaliScritture();
    }

    #region PROPERTY COLONNE

    /// <summary>
    /// Idscrittura formata da nnnnnnnnn
    /// </summary>
    [DataMember]
    [Column(Name = "IdScrittura")]
    public int IdScrittura
    {
      get
      {
        return this.mIdScrittura;
      }
      set
      {
        // The equality check means assigning the current value raises no changing or changed
        // notification; every mapped property below follows the same pattern.
        if (this.mIdScrittura != value)
        {
          this.RaiseNotifyPropertyChanging("IdScrittura");
          this.mIdScrittura = value;
          this.RaiseNotifyPropertyChanged("IdScrittura");
        }
      }
    }

    /// <summary>
    /// Codice periodo formato da nnnnAnn
    /// nnnn = anno formato da 4 cifre
    /// A = pedici
    /// nn = numero formato da 2 cifre
    /// </summary>

    [DataMember]
    [Required]
    [Column(Name = "CodPeriodo")]
    public string Periodo
    {
      get { return this.mPeriodo; }
      set
      {
        if (this.mPeriodo != value)
        {
          this.RaiseNotifyPropertyChanging("Periodo");
          this.mPeriodo = value;
          this.RaiseNotifyPropertyChanged("Periodo");
        }
      }
    }

    [DataMember]
    [Required]
    [Column(Name = "CodCausale")]
    public string Causale
    {
      get { return this.mCausale; }
      set
      {
        if (this.mCausale != value)
        {
          this.RaiseNotifyPropertyChanging("Causale");
          this.mCausale = value;
          this.RaiseNotifyPropertyChanged("Causale");
        }
      }
    }

    /// <summary>
    /// Copies account code, description, nature and type from an aggregated chart-of-accounts entry
    /// onto a row. The nature is what the exchange conversions use, and the type is what the
    /// SottoConto row rule in OnIsValid checks.
    /// </summary>
    public void SetRigaConto(ScrittureBilanciRiga rigaScrittureBilanci, PianoDeiContiAggregato pianoDeiContiAggregato)
    {
      rigaScrittureBilanci.Conto = pianoDeiContiAggregato.Conto;
      rigaScrittureBilanci.DescrizioneConto = pianoDeiContiAggregato.Descrizione;
      rigaScrittureBilanci.NaturaConto = pianoDeiContiAggregato.Natura;
      rigaScrittureBilanci.TipoConto = pianoDeiContiAggregato.TipologiaConto;
    }

    [DataMember]
    [Required]
    [Column(Name = "CodAzienda")]
    public string Azienda
    {
      get { return mAzienda; }
      set
      {
        if (mAzienda != value)
        {
          RaiseNotifyPropertyChanging("Azienda");
          mAzienda = value;
          RaiseNotifyPropertyChanged("Azienda");
        }
      }
    }

    /// <summary>
    /// Commento per la scrittura
    /// </summary>
    [DataMember]
    [Column(Name = "Commento")]
    public string Commento
    {
      get { return mCommento; }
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

    [DataMember]
    [Required]
    [Column(Name = "CodDivisa")]
    public string Divisa
    {
      get { return this.mDivisa; }
      set
      {
        if (this.mDivisa != value)
        {
          RaiseNotifyPropertyChanging("Divisa");
          this.mDivisa = value;
          RaiseNotifyPropertyChanged("Divisa");
        }
      }
    }

    [DataMember]
    [Column(Name = "FixingPatrimoniale")]
    public decimal FixingPatrimoniale
    {
      get { return this.mFixingPatrimoniale; }
      set
      {
        if (this.mFixingPatrimoniale != value)
        {
          RaiseNotifyPropertyChanging("FixingPatrimoniale");
          mFixingPatrimoniale = value;
          RaiseNotifyPropertyChanged("FixingPatrimoniale");
        }
      }
    }

    [DataMember]
    [Column(Name = "FixingEconomico")]
    public decimal FixingEconomico
    {
      get { return this.mFixingEconomico; }
      set
      {
        if (this.mFixingEconomico != value)
        {
          RaiseNotifyPropertyChanging("FixingEconomico");
          mFixingEconomico = value;
          RaiseNotifyPropertyChanged("FixingEconomico");
        }
      }
    }

    [DataMember]
    [Column(Name = "TotaleDareVB")]
    public decimal TotaleDareVB
    {
      get { return this.mTotaleDareVB; }
      set
      {
        if (this.mTotaleDareVB != value)
        {
          RaiseNotifyPropertyChanging("TotaleDareVB");
          mTotaleDareVB = value;
          RaiseNotifyPropertyChanged("TotaleDareVB");
        }
      }
    }

    [DataMember]
    [Column(Name = "TotaleAvereVB")]
    public decimal TotaleAvereVB
    {
      get { return this.mTotaleAvereVB; }
      set
      {
        if (this.mTotaleAvereVB != value)
        {
          RaiseNotifyPropertyChanging("TotaleAvereVB");
          mTotaleAvereVB = value;
          RaiseNotifyPropertyChanged("TotaleAvereVB");
        }
      }
    }

    [DataMember]
    [Column(Name = "ScostamentoVB")]
    public decimal ScostamentoVB
    {
      get { return this.mScostamentoVB; }
      set
      {
        if (this.mScostamentoVB != value)
        {
          RaiseNotifyPropertyChanging("ScostamentoVB");
          mScostamentoVB = value;
          RaiseNotifyPropertyChanged("ScostamentoVB");
        }
      }
    }

    [DataMember]
    [Column(Name = "TotaleDare")]
    public decimal TotaleDare
    {
      get { return this.mTotaleDare; }
      set
      {
        if (this.mTotaleDare != value)
        {
          RaiseNotifyPropertyChanging("TotaleDare");
          mTotaleDare = value;
          RaiseNotifyPropertyChanged("TotaleDare");
        }
      }
    }

    [DataMember]
    [Column(Name = "TotaleAvere")]
    public decimal TotaleAvere
    {
      get { return this.mTotaleAvere; }
      set
      {
        if (this.mTotaleAvere != value)
        {
          RaiseNotifyPropertyChanging("TotaleAvere");
          mTotaleAvere = value;
          RaiseNotifyPropertyChanged("TotaleAvere");
        }
      }
    }

    [DataMember]
    [Column(Name = "Scostamento")]
    public decimal Scostamento
    {
      get { return this.mScostamento; }
      set
      {
        if (this.mScostamento != value)
        {
          RaiseNotifyPropertyChanging("Scostamento");
          mScostamento = value;
          RaiseNotifyPropertyChanged("Scostamento");
        }
      }
    }

    /// <summary>
    /// Auto-property: unlike the other columns, changes to it raise no property notifications;
    /// SetAzienda and SetAziendaRighe fill it.
    /// </summary>
    [DataMember]
    [Column(Name = "DescrizioneAzienda")]
    public string DescrizioneAzienda
    {
      get;
      set;
    }

    #endregion PROPERTY COLONNE

    #region VIRTUAL PROPERTY

    /// <summary>
    /// Meant to hold an account balance; it is serialized but carries no Column attribute, unlike
    /// the header columns.
    /// </summary>
    [DataMember]
    public decimal SaldoConto
    {
      get { return this.mSaldoConto; }
      set
      {
        if (this.mSaldoConto != value)
        {
          RaiseNotifyPropertyChanging("SaldoConto");
          mSaldoConto = value;
          RaiseNotifyPropertyChanged("SaldoConto");
        }
      }
    }
    #endregion VIRTUAL PROPERTY

    #region ENTITY

    /// <summary>
    /// The EDI properties hold related entities that the calculation and validation methods depend
    /// on; they can be replaced from outside only through the matching Set methods.
    /// </summary>
    [DataMember]
    public CausaliScritture CausaleScritturaEDI
    {
      get;
      protected set;
    }

    [DataMember]
    public CambioConsolidati CambioConsolidatiEDI
    {
      get;
      protected set;
    }


    [DataMember]
    public ParametriAziendaConsolidati ParametriAziendaConsolidatiEDI
    {
      get;
      protected set;
    }

    [DataMember]
    public CausaliScritture CausaleBilancioEDI
    {
      get;
      protected set;
    }

    [DataMember]
    public PerimetroConsolidamento AziendaEDI
    {
      get;
      protected set;
    }

    [DataMember]
    public CausaliScritture CausaleInterCompanyEDI
    {
      get;
      protected set;
    }
    [DataMember]
    public PianoDeiContiAggregato ContoSquadraturaBilancioEDI
    {
      get;
      protected set;
    }
    [DataMember]
    public PianoDeiContiAggregato ContoDiffCambioAttivaEDI
    {
      get;
      protected set;
    }
    [DataMember]
    public PianoDeiContiAggregato ContoDiffCambioPassivaEDI
    {
      get;
      protected set;
    }

    [DataMember]
    public PeriodiBilanci PeriodiBilanciEDI
    {
      get;
      protected set;
    }
    [DataMember]
    public string ItemName
    {
      get;
      set;
    }

    /// <summary>
    /// Set to true by AddRigheImportate when it adds a balancing row on the imbalance account;
    /// nothing in this class sets it back to false.
    /// </summary>
    [DataMember]
    public bool SquadraturaAutomatica
    {
      get;
      set;
    }

    /// <summary>
    /// An invalid causal code is silently ignored, leaving the previously set one (initially the
    /// constructor's instance) in place.
    /// </summary>
    public void SetCausaleScrittura(CausaliScritture causaleScritturaEDI)
    {
      if (causaleScritturaEDI.IsValid)
      {
        this.CausaleScritturaEDI = causaleScritturaEDI;
      }
    }

    /// <summary>
    /// Copies the company description into the header and, only when the entry's causal code allows
    /// foreign-currency entries, takes the company's currency as the document currency. It
    /// dereferences the argument, so a null company fails here.
    /// </summary>
    public void SetAzienda(PerimetroConsolidamento azienda)
    {
      AziendaEDI = azienda;
      DescrizioneAzienda = AziendaEDI.Descrizione;
      if (CausaleScritturaEDI.ScritturaInDivisa)
      {
        this.Divisa = AziendaEDI.CodiceDivisa;
      }
    }

    /// <summary>
    /// Pushes the header company onto every row, but only when the causal code is valid and does
    /// not allow a company per row; otherwise rows keep their own company.
    /// </summary>
    public void SetAziendaRighe()
    {
      if (CausaleScritturaEDI.IsValid && !this.CausaleScritturaEDI.AziendaSulleRighe)
      {
        foreach (ScrittureBilanciRiga item in RigheScrittureBilanci)
        {
          item.Azienda = this.Azienda;
          item.DescrizioneAzienda = this.DescrizioneAzienda;
        }
      }
    }

    public void SetParametriConsolidati(ParametriAziendaConsolidati parametriAziendaConsolidatiEDI)
    {
      ParametriAziendaConsolidatiEDI = parametriAziendaConsolidatiEDI;
    }

    public void SetCausaleBilancio(CausaliScritture causaleBilancio)
    {
      CausaleBilancioEDI = causaleBilancio;
    }

    public void SetCausaleInterCompany(CausaliScritture causaleInterCompany)
    {
      CausaleInterCompanyEDI = causaleInterCompany;
    }

    public void SetContoSquadraturaBilancio(PianoDeiContiAggregato contoSquadraturaBilancio)
    {
      ContoSquadraturaBilancioEDI = contoSquadraturaBilancio;
    }

    public void SetContoDiffCambioAttiva(PianoDeiContiAggregato contoDiffCambioAttiva)
    {
      ContoDiffCambioAttivaEDI = contoDiffCambioAttiva;
    }

    public void SetContoDiffCambioPassiva(PianoDeiContiAggregato contoDiffCambioPassiva)
    {
      ContoDiffCambioPassivaEDI = contoDiffCambioPassiva;
    }

    public void SetPeriodoBilanci(PeriodiBilanci periodiBilanci)
    {
      PeriodiBilanciEDI = periodiBilanci;
    }

    /// <summary>
    /// Appends imported rows with numbers continuing after the highest existing NumeroRiga (or from
    /// 1 when there are none). It recomputes base-currency amounts and totals, then, if
    /// generaQuadratura is set, optionally adds balancing rows. CambioConsolidatiEDI,
    /// CausaleBilancioEDI, CausaleInterCompanyEDI and the balancing accounts are read without null
    /// checks, so they must be set beforehand.
    /// </summary>
    public void AddRigheImportate(List<ScrittureBilanciRiga> lista, ScrittureBilanciRiga rigaScrittureBilanci, bool generaQuadratura)
    {
      int nrRiga = 0;
      if (RigheScrittureBilanci != null && RigheScrittureBilanci.Count > 0)
      {
        nrRiga = RigheScrittureBilanci.Max(p => p.NumeroRiga) + 1;
      }
      else
      {
        nrRiga = 1;
      }
      ScrittureBilanciRiga rigaNuova = null;
      // Each source row is copied into a freshly created row, skipping identity and numbering
      // fields so the new row takes this entry's id and the next sequential number.
      lista.ForEach(p =>
      {
        rigaNuova = RigheScrittureBilanci.CreateRow();
        RigheScrittureBilanci.Add(rigaNuova);
        // IdRiga, NumeroRiga and IdScrittura are excluded from the copy because they are assigned
        // here or belong to the new row, not the imported one.
        EntityMapper.Copy(p, rigaNuova, new List<string>() { "IdRiga", "NumeroRiga", "IdScrittura" });
        rigaNuova.IdScrittura = IdScrittura;
        rigaNuova.NumeroRiga = nrRiga;
        rigaNuova.State = Pellarex.EstroAF.EntityState.Added;
        // With per-row causal codes allowed, a non-intercompany row takes the balance causal code
        // and an intercompany row takes the intercompany one, each only when valid. Otherwise, and
        // whenever per-row codes are not allowed, the row takes the entry's own causal code.
        if (this.CausaleScritturaEDI.CausaleSulleRighe)
        {
          if (!p.Intercompany && CausaleBilancioEDI.IsValid)
          {
            rigaNuova.Causale = CausaleBilancioEDI.CodCausale;
            rigaNuova.DescrizioneCausale = CausaleBilancioEDI.Descrizione;
          }
          else if (p.Intercompany && CausaleInterCompanyEDI.IsValid)
          {
            rigaNuova.Causale = CausaleInterCompanyEDI.CodCausale;
            rigaNuova.DescrizioneCausale = CausaleInterCompanyEDI.Descrizione;
          }
          else
          {
            rigaNuova.Causale = CausaleScritturaEDI.CodCausale;
            rigaNuova.DescrizioneCausale = CausaleScritturaEDI.Descrizione;
          }
        }
        else
        {
          rigaNuova.Causale = CausaleScritturaEDI.CodCausale;
          rigaNuova.DescrizioneCausale = CausaleScritturaEDI.Descrizione;
        }
        nrRiga++;
      });
      // Passing false recomputes every row's base-currency amounts from its document amount and
      // account nature without adjusting the last row, so any imbalance is left for the explicit
      // balancing rows below.
      CalcolaCambiRighe(false);
      CalcolaTotali();
      if (generaQuadratura)
      {
        // A document-currency imbalance is closed with a row on the imbalance account, placed on
        // the opposite side. For example, Scostamento 20 (Dare exceeds Avere by 20) yields
        // ImportoAvere 20 and ImportoDare 0; Scostamento -20 yields ImportoDare 20.
        if (this.Scostamento != decimal.Zero && this.ContoSquadraturaBilancioEDI.IsValid)
        {
          SquadraturaAutomatica = true;
          rigaNuova = RigheScrittureBilanci.CreateRow();
          RigheScrittureBilanci.Add(rigaNuova);
          rigaNuova.Conto = ContoSquadraturaBilancioEDI.Conto;
          SetRigaConto(rigaNuova, ContoSquadraturaBilancioEDI);
          rigaNuova.Causale = CausaleScritturaEDI.CodCausale;
          rigaNuova.DescrizioneCausale = CausaleScritturaEDI.Descrizione;
          rigaNuova.Azienda = this.Azienda;
          rigaNuova.DescrizioneAzienda = this.DescrizioneAzienda;
          rigaNuova.NumeroRiga = nrRiga;
          rigaNuova.ImportoDare = Math.Abs(Scostamento < decimal.Zero ? Scostamento : decimal.Zero);
          rigaNuova.ImportoAvere = Math.Abs(Scostamento > decimal.Zero ? Scostamento : decimal.Zero);
          // The base-currency side of the balancing row is derived through the exchange data using
          // the imbalance account's nature, and taken as an absolute value.
          rigaNuova.ImportoDareVB = Math.Abs(CambioConsolidatiEDI.ControvaloreVB(rigaNuova.ImportoDare, ContoSquadraturaBilancioEDI.Natura));
          rigaNuova.ImportoAvereVB = Math.Abs(CambioConsolidatiEDI.ControvaloreVB(rigaNuova.ImportoAvere, ContoSquadraturaBilancioEDI.Natura));
          CalcolaTotali();
        }
        // Runs after the totals were recomputed with any balancing row above, so it sees only the
        // base-currency imbalance left over. A negative ScostamentoVB picks the passive
        // exchange-difference account and a positive one the active account, each only if that
        // account is valid.
        if (this.ScostamentoVB != decimal.Zero)
        {
          if ((this.ContoDiffCambioPassivaEDI.IsValid && this.ScostamentoVB < decimal.Zero) || (this.ContoDiffCambioAttivaEDI.IsValid && this.ScostamentoVB > decimal.Zero))
          {
            PianoDeiContiAggregato contoSquadratura = this.ScostamentoVB < decimal.Zero ? ContoDiffCambioPassivaEDI : ContoDiffCambioAttivaEDI;
            rigaNuova = RigheScrittureBilanci.CreateRow();
            RigheScrittureBilanci.Add(rigaNuova);
            rigaNuova.Conto = contoSquadratura.Conto;
            SetRigaConto(rigaNuova, contoSquadratura);
            rigaNuova.Causale = CausaleScritturaEDI.CodCausale;
            rigaNuova.DescrizioneCausale = CausaleScritturaEDI.Descrizione;
            rigaNuova.Azienda = this.Azienda;
            rigaNuova.DescrizioneAzienda = this.DescrizioneAzienda;
            rigaNuova.NumeroRiga = nrRiga;
            // Only the base-currency amounts are set, so this row corrects
            // TotaleDareVB/TotaleAvereVB without changing the document-currency totals. For
            // example, ScostamentoVB -0.03 gives ImportoDareVB 0.03.
            rigaNuova.ImportoDareVB = Math.Abs(this.ScostamentoVB < decimal.Zero ? this.ScostamentoVB : decimal.Zero);
            rigaNuova.ImportoAvereVB = Math.Abs(this.ScostamentoVB < decimal.Zero ? decimal.Zero : this.ScostamentoVB);
            CalcolaTotali();
          }
        }
      }
    }
    /// <summary>
    /// Each row amount is rounded with the document currency's rounding before summing, and the
    /// imbalances are Dare minus Avere. For example, rounded Dare 100 and Avere 80 give Scostamento
    /// 20. The base-currency totals also use the document currency's rounding. With rows present,
    /// CambioConsolidatiEDI must already be set.
    /// </summary>
    public void CalcolaTotali()
    {
      this.TotaleAvere = RigheScrittureBilanci.Sum(p => CambioConsolidatiEDI.ValutaDocumento.Arrotonda(p.ImportoAvere));
      this.TotaleDare = RigheScrittureBilanci.Sum(p => CambioConsolidatiEDI.ValutaDocumento.Arrotonda(p.ImportoDare));
      this.Scostamento = this.TotaleDare - this.TotaleAvere;

      this.TotaleAvereVB = RigheScrittureBilanci.Sum(p => CambioConsolidatiEDI.ValutaDocumento.Arrotonda(p.ImportoAvereVB));
      this.TotaleDareVB = RigheScrittureBilanci.Sum(p => CambioConsolidatiEDI.ValutaDocumento.Arrotonda(p.ImportoDareVB));
      this.ScostamentoVB = this.TotaleDareVB - this.TotaleAvereVB;
    }

    /// <summary>
    /// Fills a row from the current imbalance when the row has no amount on the opposite side, then
    /// sets its base-currency amounts as document amount times FixingPatrimoniale. This replaces
    /// any base-currency value SettaImportoDare/SettaImportoAvere just wrote. It recomputes totals
    /// and defaults the row's causal code and company from the header when empty.
    /// </summary>
    public void SetRigaScrittura(ScrittureBilanciRiga rigaScrittureBilanci)
    {
      // Worked example: with Scostamento -50 and an empty row, SettaImportoDare sets ImportoDare
      // 50. SettaImportoAvere then returns early because Dare is no longer zero, and with
      // FixingPatrimoniale 1.2 the row ends with ImportoDareVB 60.
      SettaImportoDare(rigaScrittureBilanci);
      SettaImportoAvere(rigaScrittureBilanci);
      rigaScrittureBilanci.ImportoDareVB = rigaScrittureBilanci.ImportoDare * FixingPatrimoniale;
      rigaScrittureBilanci.ImportoAvereVB = rigaScrittureBilanci.ImportoAvere * FixingPatrimoniale;
      CalcolaTotali();
      if (String.IsNullOrEmpty(rigaScrittureBilanci.Causale))
      {
        rigaScrittureBilanci.Causale = this.Causale;
      }
      if (String.IsNullOrEmpty(rigaScrittureBilanci.Azienda))
      {
        rigaScrittureBilanci.Azienda = this.Azienda;
      }
    }
    /// <summary>
    /// Suggests a Dare amount only for a row with no Avere in either currency, and only when the
    /// entry currently has more Avere than Dare (negative Scostamento). The amount is that
    /// difference made positive.
    /// </summary>
    public void SettaImportoDare(ScrittureBilanciRiga riga)
    {
      if (riga.ImportoAvere != decimal.Zero || riga.ImportoAvereVB != decimal.Zero)
      {
        return;
      }

      if (riga.ImportoDare == decimal.Zero && Scostamento < decimal.Zero)
      {
        riga.ImportoDare = Math.Abs(Scostamento);
        riga.ImportoAvere = decimal.Zero;
      }
      if (riga.ImportoDareVB == decimal.Zero)
      {
        if (ScostamentoVB < decimal.Zero || Scostamento < decimal.Zero)
        {
          riga.ImportoDareVB = Math.Abs(Scostamento);
          riga.ImportoAvereVB = decimal.Zero;
        }
      }
    }
    /// <summary>
    /// Mirror of SettaImportoDare: acts only on rows with no Dare in either currency and when
    /// Scostamento is positive, putting the surplus on the Avere side.
    /// </summary>
    public void SettaImportoAvere(ScrittureBilanciRiga riga)
    {
      if (riga.ImportoDare != decimal.Zero || riga.ImportoDareVB != decimal.Zero)
      {
        return;
      }

      if (riga.ImportoAvere == decimal.Zero && Scostamento > decimal.Zero)
      {
        riga.ImportoAvere = Scostamento;
        riga.ImportoDare = decimal.Zero;
      }
      if (riga.ImportoAvereVB == decimal.Zero)
      {
        if (ScostamentoVB > decimal.Zero || Scostamento > decimal.Zero)
        {
          riga.ImportoAvereVB = Math.Abs(Scostamento);
          riga.ImportoDareVB = decimal.Zero;
        }
      }
    }
    /// <summary>
    /// Renumbers rows 1..n in their current collection order, discarding any previous numbering and
    /// gaps.
    /// </summary>
    public void Rinumera()
    {
      if (RigheScrittureBilanci != null && RigheScrittureBilanci.Count > 0)
      {
        for (int i = 0; i < RigheScrittureBilanci.Count; i++)
        {
          RigheScrittureBilanci[i].NumeroRiga = i + 1;
        }
      }
    }

    /// <summary>
    /// True when the document currency differs from the current user's base currency; the
    /// conversion methods below use it to decide whether to convert at all.
    /// </summary>
    public bool DocumentoInDivisa
    {
      get
      {
        return this.Divisa != CurrentUserContext.DivisaBase(UserContext.Current);
      }
    }

    /// <summary>
    /// Converts a document-currency amount to base currency through the exchange data and account
    /// nature only for a foreign-currency document; otherwise the amount is returned unchanged.
    /// </summary>
    public decimal CalcolaControvaloreVB(decimal importoValuta, NaturaContoAggregato naturaConto)
    {
      decimal importoVB = new decimal();
      if (DocumentoInDivisa)
      {
        importoVB = this.CambioConsolidatiEDI.ControvaloreVB(importoValuta, naturaConto);
      }
      else
      {
        importoVB = importoValuta;
      }
      return importoVB;
    }
    /// <summary>
    /// Inverse of CalcolaControvaloreVB: converts from base currency back to document currency only
    /// when the document is in a foreign currency, otherwise passes the amount through.
    /// </summary>
    public decimal CalcolaControvalore(decimal importoValutaVB, NaturaContoAggregato naturaConto)
    {
      decimal importo = new decimal();
      if (DocumentoInDivisa)
      {
        importo = this.CambioConsolidatiEDI.Controvalore(importoValutaVB, naturaConto);
      }
      else
      {
        importo = importoValutaVB;
      }
      return importo;
    }

    /// <summary>
    /// Recomputes every row's base-currency amounts from its document amounts and account nature,
    /// then the totals. By default it absorbs any remaining base-currency imbalance into the last
    /// row. An empty row collection leaves everything untouched.
    /// </summary>
    public void CalcolaCambiRighe(bool generaSquadrature = true)
    {
      if (RigheScrittureBilanci.Count() == 0)
      {
        return;
      }
      else
      {
        foreach (ScrittureBilanciRiga riga in RigheScrittureBilanci)
        {
          riga.ImportoDareVB = CambioConsolidatiEDI.ControvaloreVB(riga.ImportoDare, riga.NaturaConto);
          riga.ImportoAvereVB = CambioConsolidatiEDI.ControvaloreVB(riga.ImportoAvere, riga.NaturaConto);
        }
        CalcolaTotali();
        if (generaSquadrature)
        {
          // The last row is adjusted by ScostamentoVB on whichever side it uses. For example,
          // totals DareVB 100.01 and AvereVB 100 give ScostamentoVB 0.01. A last row with DareVB
          // 50 becomes 49.99; a last row on the Avere side instead gains 0.01, and either way the
          // totals balance. When only Scostamento is non-zero, ScostamentoVB is zero and the row
          // is unchanged.
          if (Scostamento != decimal.Zero || ScostamentoVB != decimal.Zero)
          {
            ScrittureBilanciRiga ultimaScrittureBilanciRiga = RigheScrittureBilanci.Last();
            if (ultimaScrittureBilanciRiga.ImportoDareVB != decimal.Zero)
            {
              ultimaScrittureBilanciRiga.ImportoDareVB -= (ScostamentoVB);
            }
            else
            {
              ultimaScrittureBilanciRiga.ImportoAvereVB += (ScostamentoVB);
            }
            CalcolaTotali();
          }
        }
      }
    }
    /// <summary>
    /// Closes imbalances on the given account with up to two new rows. The first balances the
    /// document currency and converts that amount to base currency. After totals are recomputed, a
    /// second row carries only the base-currency residue, if any. nrRiga 0 leaves the new rows'
    /// numbers unset.
    /// </summary>
    public void QuadraScostamento(PianoDeiContiAggregato contoSquadratura, int nrRiga = 0)
    {
      if (Scostamento != decimal.Zero || ScostamentoVB != decimal.Zero)
      {
        ScrittureBilanciRiga rigaNuova = null;
        if (this.Scostamento != decimal.Zero)
        {
          // The Dare/Avere split follows the sign of Scostamento as in AddRigheImportate: a
          // positive imbalance goes to Avere, a negative one to Dare.
          SetRigaQuadratura(ref rigaNuova, contoSquadratura, ref nrRiga);
          rigaNuova.ImportoDare = Math.Abs(Scostamento < decimal.Zero ? Scostamento : decimal.Zero);
          rigaNuova.ImportoAvere = Math.Abs(Scostamento > decimal.Zero ? Scostamento : decimal.Zero);
          rigaNuova.ImportoDareVB = CambioConsolidatiEDI.ControvaloreVB(rigaNuova.ImportoDare, rigaNuova.NaturaConto);
          rigaNuova.ImportoAvereVB = CambioConsolidatiEDI.ControvaloreVB(rigaNuova.ImportoAvere, rigaNuova.NaturaConto);
          CalcolaTotali();
        }
        if (this.ScostamentoVB != decimal.Zero)
        {
          // Reached with the ScostamentoVB left after the first row's totals were recomputed, so
          // this row only adds base-currency amounts.
          SetRigaQuadratura(ref rigaNuova, contoSquadratura, ref nrRiga);
          rigaNuova.ImportoDareVB = Math.Abs(this.ScostamentoVB < decimal.Zero ? this.ScostamentoVB : decimal.Zero);
          rigaNuova.ImportoAvereVB = Math.Abs(this.ScostamentoVB > decimal.Zero ? this.ScostamentoVB : decimal.Zero);
          CalcolaTotali();
        }
      }
    }
    /// <summary>
    /// Creates and appends a row bound to the given account with the entry's causal code and
    /// company. rigaNuova and nrRiga are passed by reference so the caller gets the new row and,
    /// when numbering is active (nrRiga &gt; 0), the next number for a following row.
    /// </summary>
    private void SetRigaQuadratura(ref ScrittureBilanciRiga rigaNuova, PianoDeiContiAggregato contoSquadratura, ref int nrRiga)
    {
      rigaNuova = RigheScrittureBilanci.CreateRow();
      RigheScrittureBilanci.Add(rigaNuova);
      rigaNuova.Conto = contoSquadratura.Conto;
      SetRigaConto(rigaNuova, contoSquadratura);
      rigaNuova.Causale = CausaleScritturaEDI.CodCausale;
      rigaNuova.DescrizioneCausale = CausaleScritturaEDI.Descrizione;
      rigaNuova.Azienda = this.Azienda;
      if (nrRiga > 0)
      {
        rigaNuova.NumeroRiga = nrRiga;
        nrRiga++;
      }
      rigaNuova.DescrizioneAzienda = this.DescrizioneAzienda;
    }

    /// <summary>
    /// Row collection of the entry; it is not created by the constructor, so it must be assigned
    /// before any of the row methods above are used.
    /// </summary>
    [DataMember()]
    public ObservableSlave1N<ScrittureBilanciRiga> RigheScrittureBilanci { get; set; }

    /// <summary>
    /// Besides storing the exchange data, this overwrites the document currency and both fixing
    /// rates from it. A later SetAzienda may change Divisa again.
    /// </summary>
    public void SetCambioConsolidati(CambioConsolidati cambioConsolidatiNuovo)
    {
      CambioConsolidatiEDI = cambioConsolidatiNuovo;
      this.Divisa = CambioConsolidatiEDI.ValutaDocumento.Divisa;
      this.FixingPatrimoniale = CambioConsolidatiEDI.FixingPatrimoniale;
      this.FixingEconomico = CambioConsolidatiEDI.FixingEconomico;
    }

    /// <summary>
    /// Validation order matters: zero rows are pruned first, then header-level checks, then per-row
    /// rules, and finally the balance check. Totals are not recomputed here, so the balance check
    /// sees the values from the last CalcolaTotali call.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
      EliminaRigheZero();

      if (!CausaleScritturaEDI.RettificaRisultato)
      {
        // Unless the causal code allows result adjustments, all rows must share one account
        // nature; two distinct natures produce the error.
        if (RigheScrittureBilanci.GroupBy(p => p.NaturaConto).Count() > 1 && !CausaleScritturaEDI.RettificaRisultato)
        {
          messageList.Add(new MessageItem("La causale non permette l'inserimento di conti di natura diversa", -1));
        }
      }
      // When the economic intercompany account is used, the other rows, grouped by account and row
      // number, may form at most one group. Rows IC, A (row 1) and A (row 2) form two groups and
      // fail.
      if (RigheScrittureBilanci.Any(p => p.Conto == ParametriAziendaConsolidatiEDI.ContoIntercompanyEconomico))
      {
        if (RigheScrittureBilanci.Where(p => p.Conto != ParametriAziendaConsolidatiEDI.ContoIntercompanyEconomico).GroupBy(p => new { p.Conto, p.NumeroRiga }).Count() > 1)
        {
          messageList.Add(new MessageItem("E' possibile utilizzare solo un conto diverso dal conto Intercompany Economico", -1));
        }
      }
      if (RigheScrittureBilanci.Any(p => p.Conto == ParametriAziendaConsolidatiEDI.ContoIntercompanyPatrimoniale))
      {
        if (RigheScrittureBilanci.Where(p => p.Conto != ParametriAziendaConsolidatiEDI.ContoIntercompanyPatrimoniale).GroupBy(p => new { p.Conto, p.NumeroRiga }).Count() > 1)
        {
          messageList.Add(new MessageItem("E' possibile utilizzare solo un conto diverso dal conto Intercompany Patrimoniale", -1));
        }
      }
      // Operator precedence makes this "no rows, or both totals zero".
      if (RigheScrittureBilanci.Count == 0 || this.TotaleAvere == decimal.Zero && this.TotaleDare == decimal.Zero)
      {
        messageList.Add(new MessageItem("Inserire Almeno un valore", -1));
      }
      // A foreign-currency document is rejected when its causal code does not allow currency
      // entries.
      if (!CausaleScritturaEDI.ScritturaInDivisa && this.Divisa != CurrentUserContext.DivisaBase(UserContext.Current))
      {
        messageList.Add(new MessageItem("La causale non permette l'inserimento di valori in divisa", -1));
      }
      // A period is checked only when one was supplied through SetPeriodoBilanci.
      if (PeriodiBilanciEDI != null && PeriodiBilanciEDI.Chiuso)
      {
        messageList.Add(new MessageItem("Non è possibile creare una scrittura su un Periodo chiuso", -1));
      }
      
      // Each rule's Predicate describes the faulty case for a row, and Message builds the error
      // text from the row and its position string.
      RowValidations rowValidations = new RowValidations();

      rowValidations.Add(new RowValidation<ScrittureBilanciRiga>()
      {
        Predicate = (a) => (!String.IsNullOrEmpty(ParametriAziendaConsolidatiEDI.ContoUtilePerdita) && a.Conto == ParametriAziendaConsolidatiEDI.ContoUtilePerdita),
        Message = (row, pos) => new MessageItem("Riga: {0} - Conto automatico – non utilizzabile nelle scritture di bilancio", -1, MessageType.Error,
                                             new String[] {
                                  pos
                                             })
      });
      rowValidations.Add(new RowValidation<ScrittureBilanciRiga>()
      {
        Predicate = (a) => (a.TipoConto != TipologiaContoAggregato.SottoConto),
        Message = (row, pos) => new MessageItem("Riga: {0} - I conti possonono essere solo di tipo SottoConto", -1, MessageType.Error,
                                             new String[] {
                                  pos
                                             })
      });

      rowValidations.Add(new RowValidation<ScrittureBilanciRiga>()
      {
        Predicate = (a) => (a.Conto == ParametriAziendaConsolidatiEDI.ContoUtilePerdita),
        Message = (row, pos) => new MessageItem("Riga: {0} - Non è possibile utilizzare il conto di Utile/Perdita", -1, MessageType.Error,
                                             new String[] {
                                  pos
                                             })
      });
      // For a row without an account, the message reports the Dare amount if non-zero, otherwise
      // the Avere amount, formatted with two decimals.
      rowValidations.Add(new RowValidation<ScrittureBilanciRiga>()
      {
        Predicate = (a) => (String.IsNullOrEmpty(a.Conto)),
        Message = (row, pos) => new MessageItem("Riga: {0} Importo {1}: {2} - Codice conto assente", -1, MessageType.Error,
                                             new String[] {
                                  pos,
                                  row.ImportoDare != decimal.Zero ? "Dare" : "Avere",
                                  row.ImportoDare != decimal.Zero ? row.ImportoDare.ToString("0.00") : row.ImportoAvere.ToString("0.00")
                                             })
      });
      rowValidations.Add(new RowValidation<ScrittureBilanciRiga>()
      {
        Predicate = (a) => (a.ImportoDare == decimal.Zero && a.ImportoAvere == decimal.Zero && a.ImportoDareVB == decimal.Zero && a.ImportoAvereVB == decimal.Zero),
        Message = (row, pos) => new MessageItem("Riga: {0} - Impostare un Valore", -1, MessageType.Error,
                                             new String[] {
                                  pos
                                             })
      });
      rowValidations.Add(new RowValidation<ScrittureBilanciRiga>()
      {
        Predicate = (a) => (String.IsNullOrEmpty(a.Azienda)),
        Message = (row, pos) => new MessageItem("Riga: {0} - Impostare l'Azienda", -1, MessageType.Error,
                                             new String[] {
                                  pos
                                             })
      });
      rowValidations.Add(new RowValidation<ScrittureBilanciRiga>()
      {
        Predicate = (a) => (String.IsNullOrEmpty(a.Causale)),
        Message = (row, pos) => new MessageItem("Riga: {0} - Impostare una Causale", -1, MessageType.Error,
                                             new String[] {
                                  pos
                                             })
      });
      // These two rules enforce the header value on each row whenever the causal code does not
      // allow a per-row company or per-row causal code respectively.
      rowValidations.Add(new RowValidation<ScrittureBilanciRiga>()
      {
        Predicate = (a) => (!this.CausaleScritturaEDI.AziendaSulleRighe && this.Azienda != a.Azienda),
        Message = (row, pos) => new MessageItem("Riga: {0} - La causale non permette di avere sulle righe aziende diverse da quella di testa", -1, MessageType.Error,
                                             new String[] {
                                  pos
                                             })
      });
      rowValidations.Add(new RowValidation<ScrittureBilanciRiga>()
      {
        Predicate = (a) => (!this.CausaleScritturaEDI.CausaleSulleRighe && this.Causale != a.Causale),
        Message = (row, pos) => new MessageItem("Riga: {0} - La causale non permette di avere sulle righe causali diverse da quella di testa", -1, MessageType.Error,
                                             new String[] {
                                  pos
                                             })
      });
      // A row may carry an amount on only one side, checked separately for base currency and
      // document currency.
      rowValidations.Add(new RowValidation<ScrittureBilanciRiga>()
      {
        Predicate = (a) => (a.ImportoAvereVB != decimal.Zero && a.ImportoDareVB != decimal.Zero)
        ,
        Message = (row, pos) => new MessageItem("Riga: {0} - Non è possibile valorizzare sia DareVB che  AvereVB", -1, MessageType.Error,
                                             new String[] {
                                  pos
                                             })
      });
      rowValidations.Add(new RowValidation<ScrittureBilanciRiga>()
      {
        Predicate = (a) => (a.ImportoAvere != decimal.Zero && a.ImportoDare != decimal.Zero),
        Message = (row, pos) => new MessageItem("Riga: {0} - Non è possibile valorizzare sia Dare che  Avere", -1, MessageType.Error,
                                             new String[] {
                                  pos
                                             })
      });

      RigheScrittureBilanci.CheckValidationRules(rowValidations, messageList);
      // Reported after the row rules, so an unbalanced entry also lists every row-level error.
      if (this.Scostamento != decimal.Zero || this.ScostamentoVB != decimal.Zero)
      {
        messageList.Add(new MessageItem("Totale Dare diverso da Totale Avere.", -1));
      }
    }
    /// <summary>
    /// Removes rows whose four amounts are all zero, only when the company parameters ask for it.
    /// The matches are copied to a list first so the collection is not modified while being
    /// enumerated.
    /// </summary>
    private void EliminaRigheZero()
    {
      if (ParametriAziendaConsolidatiEDI.EliminaRigheAZero)
      {
        List<ScrittureBilanciRiga> ScrittureBilanciRigaRigheZero = RigheScrittureBilanci.Where(a => a.ImportoDare == decimal.Zero && a.ImportoDareVB == decimal.Zero && a.ImportoAvere == decimal.Zero && a.ImportoAvereVB == decimal.Zero).ToList();
        if (ScrittureBilanciRigaRigheZero.Count() != 0)
        {
          foreach (ScrittureBilanciRiga riga in ScrittureBilanciRigaRigheZero)
          {
            RigheScrittureBilanci.Remove(riga);
          }
        }
      }
    }
    #endregion ENTITY
  }

  #endregion CLASS ScrittureBilanciEntity
}
