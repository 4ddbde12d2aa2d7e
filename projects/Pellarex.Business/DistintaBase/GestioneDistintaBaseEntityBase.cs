/*
 * Abstract base for a distinta base header: it holds the header fields, validates the code and the
 * date range, and fills header and row data from an article or from a lookup result. Each mapped
 * property raises a changing notification before it stores a new value and a changed notification
 * after. Concrete kinds supply their rows through GetRigheLegami and their kind through
 * TipoDistintaBase, and that kind decides how a row is filled. SetParametriDistintaBase must be
 * called before SetRigaLegamiDistintaBase fills a non-neutral material row, because the quantity
 * type, coefficient, movement and valuation defaults are read from those parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.DistintaBase
{


  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public abstract partial class GestioneDistintaBaseEntityBase : AbstractCardEntity
  {
    /// <summary>
    /// Protected so derived kinds can set it; the virtual TipoDistintaBase property reads it unless
    /// a kind overrides that property.
    /// </summary>
    protected Enum.TipoDistintaBase mTipoDistintaBase;
    private int mIdDistina;
    private string mCodiceDistita;
    private int mIdRevisione;
    private string mDescrizione;
    private DateTime mDataInizioLegame;
    private DateTime mDataFineLegame;
    private string mUnitaMisuraBase;
    private decimal mQuantitaRapportoDistinta;
    private TipoValorizzazioneProdottoFinitoSemilavorati mTipoValorizzazione;
    private string mDepositoProvenienza;
    private TipoProvenienza mProvenienza;
    private string mDescrizioneRevisione;
    private bool mFromManutenzioneDistintaBase;
    private TipoArticolo mTipoArticolo;

    /// <summary>
    /// Leaves every field at its default, so ParametriDistintaBase stays null until it is assigned.
    /// </summary>
    public GestioneDistintaBaseEntityBase() { }

    /// <summary>
    /// Tipo della distinta base: each kind of bill (prodotto finito, kit, bundle, neutra, reale)
    /// overrides it with its own kind.
    /// </summary>
    public virtual TipoDistintaBase TipoDistintaBase { get { return mTipoDistintaBase; } }

    /// <summary>
    /// Backing field written both by the protected setter and by SetParametriDistintaBase.
    /// </summary>
    ParametriAziendaDistintaBase parametriDistintaBase;
    /// <summary>
    /// Parametri di impostazione per la gestione della Distinta Base
    /// </summary>
    [DataMember]
    public ParametriAziendaDistintaBase ParametriDistintaBase { get => parametriDistintaBase; protected set => parametriDistintaBase = value; }

    /// <summary>
    /// Identificativo della distinta base
    /// Chiave primaria
    /// </summary>
    [DataMember(Name = "T1")]
    [Column(Name = "IdDistinta")]
    public int IdDistinta
    {
      get => mIdDistina;
      set
      {
        // Assigning an equal value does nothing and raises no notification; otherwise Changing is
        // raised while the old value is still stored, and Changed after the new value is in place.
        // Every mapped setter below follows this pattern.
        if (mIdDistina != value)
        {
          RaiseNotifyPropertyChanging(nameof(IdDistinta));
          mIdDistina = value;
          RaiseNotifyPropertyChanged(nameof(IdDistinta));
        }
      }
    }

    /// <summary>
    /// Codice della Distinta Base
    /// </summary>
    [DataMember(Name = "T2")]
    [Column(Name = "CodDistinta")]
    [Required(Title = "Codice Distinta")]
    public string CodiceDistinta
    {
      get => mCodiceDistita;
      set
      {
        // String inequality compares by value, so null to empty counts as a change and raises both
        // notifications.
        if (mCodiceDistita != value)
        {
          RaiseNotifyPropertyChanging(nameof(CodiceDistinta));
          mCodiceDistita = value;
          RaiseNotifyPropertyChanged(nameof(CodiceDistinta));
        }
      }
    }

    /// <summary>
    /// Identificativo della revisione di riferimento
    /// </summary>
    [DataMember(Name = "T3")]
    [Column(Name = "IdRevisione")]
    [Required(Title = "Revisione")]
    public int IdRevisione
    {
      get => mIdRevisione;
      set
      {
        if (mIdRevisione != value)
        {
          RaiseNotifyPropertyChanging(nameof(IdRevisione));
          mIdRevisione = value;
          RaiseNotifyPropertyChanged(nameof(IdRevisione));
        }
      }
    }

    /// <summary>
    /// Descrizione della Distinta Base
    /// </summary>
    [DataMember(Name = "T4")]
    [Column(Name = "Descrizione")]
    [Required(Title = "Descrizione")]
    public string Descrizione
    {
      get => mDescrizione;
      set
      {
        if (mDescrizione != value)
        {
          RaiseNotifyPropertyChanging(nameof(Descrizione));
          mDescrizione = value;
          RaiseNotifyPropertyChanged(nameof(Descrizione));
        }
      }
    }

    /// <summary>
    /// Data di inizio legame della Distinta Base
    /// </summary>
    [DataMember(Name = "T5")]
    [Column(Name = "DataInizioLegame")]
    public DateTime DataInizioLegame
    {
      get => mDataInizioLegame;
      set
      {
        if (mDataInizioLegame != value)
        {
          RaiseNotifyPropertyChanging(nameof(DataInizioLegame));
          mDataInizioLegame = value;
          RaiseNotifyPropertyChanged(nameof(DataInizioLegame));
        }
      }
    }

    /// <summary>
    /// Data di fine legame della Distinta Base
    /// </summary>
    [DataMember(Name = "T6")]
    [Column(Name = "DataFineLegame")]
    public DateTime DataFineLegame
    {
      get => mDataFineLegame;
      set
      {
        if (mDataFineLegame != value)
        {
          RaiseNotifyPropertyChanging(nameof(DataFineLegame));
          mDataFineLegame = value;
          RaiseNotifyPropertyChanged(nameof(DataFineLegame));
        }
      }
    }

    /// <summary>
    /// Unità di misura principale del prodotto associato alla Distinta Base
    /// </summary>
    [DataMember(Name = "T7")]
    [Column(Name = "CodUnMisBase")]
    public string UnitaMisuraBase
    {
      get => mUnitaMisuraBase;
      set
      {
        if (mUnitaMisuraBase != value)
        {
          RaiseNotifyPropertyChanging(nameof(UnitaMisuraBase));
          mUnitaMisuraBase = value;
          RaiseNotifyPropertyChanged(nameof(UnitaMisuraBase));
        }
      }
    }

    /// <summary>
    /// Quantità di unità di misura principali per ottenere la quantità necessarie di semilavorati
    /// </summary>
    [DataMember(Name = "T13")]
    [Column(Name = "QtaRapportoDistinta")]
    public decimal QuantitaRapportoDistinta
    {
      get => mQuantitaRapportoDistinta;
      set
      {
        // Decimal inequality compares numerically, so replacing 1.0 with 1.00 raises no
        // notification.
        if (mQuantitaRapportoDistinta != value)
        {
          RaiseNotifyPropertyChanging(nameof(QuantitaRapportoDistinta));
          mQuantitaRapportoDistinta = value;
          RaiseNotifyPropertyChanged(nameof(QuantitaRapportoDistinta));
        }
      }
    }

    /// <summary>
    /// Definisce la modalità di valorizzazione del prodotto in Distinta Base
    /// </summary>
    [DataMember(Name = "T8")]
    [Column(Name = "TipoValCostoPF")]
    public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazione
    {
      get => mTipoValorizzazione;
      set
      {
        if (mTipoValorizzazione != value)
        {
          RaiseNotifyPropertyChanging(nameof(TipoValorizzazione));
          mTipoValorizzazione = value;
          RaiseNotifyPropertyChanged(nameof(TipoValorizzazione));
        }
      }
    }

    /// <summary>
    /// Identificativo del deposito di provenienza a cui appartiene il prodotto associato alla distinta base
    /// </summary>
    [DataMember(Name = "T9")]
    [Column(Name = "CodDepProvenienza")]
    public string DepositoProvenienza
    {
      get => mDepositoProvenienza;
      set
      {
        if (mDepositoProvenienza != value)
        {
          RaiseNotifyPropertyChanging(nameof(DepositoProvenienza));
          mDepositoProvenienza = value;
          RaiseNotifyPropertyChanged(nameof(DepositoProvenienza));
        }
      }
    }

    /// <summary>
    /// Definisce la provenienza dell'articolo associato al distinta base espressa tramite il tipo
    /// • 1 – Acquisto
    /// • 2 – Trasformato
    /// • 3 – Terzista lavorazione
    /// • 4 - Terzista deposito
    /// </summary>
    [DataMember(Name = "T10")]
    [Column(Name = "Provenienza")]
    public TipoProvenienza Provenienza
    {
      get => mProvenienza;
      set
      {
        if (mProvenienza != value)
        {
          RaiseNotifyPropertyChanging(nameof(Provenienza));
          mProvenienza = value;
          RaiseNotifyPropertyChanged(nameof(Provenienza));
        }
      }
    }

    /// <summary>
    /// Descrizione della revisione di riferimento della Distinta Base
    /// </summary>
    [DataMember(Name = "T11")]
    [Column(Name = "DescrizioneRevisione")]
    public string DescrizioneRevisione
    {
      get => mDescrizioneRevisione;
      set
      {
        if (mDescrizioneRevisione != value)
        {
          RaiseNotifyPropertyChanging(nameof(DescrizioneRevisione));
          mDescrizioneRevisione = value;
          RaiseNotifyPropertyChanged(nameof(DescrizioneRevisione));
        }
      }
    }

    /// <summary>
    /// Flag per indicare se la Distinta Base è stata creata dalla funzione "Manutenzione Distinta Base" o da importazione
    /// </summary>
    [DataMember(Name = "T12")]
    [Column(Name = "FromManutenzioneDistintaBase")]
    public bool FromManutenzioneDistintaBase
    {
      get => mFromManutenzioneDistintaBase;
      set
      {
        if (mFromManutenzioneDistintaBase != value)
        {
          RaiseNotifyPropertyChanging(nameof(FromManutenzioneDistintaBase));
          mFromManutenzioneDistintaBase = value;
          RaiseNotifyPropertyChanged(nameof(FromManutenzioneDistintaBase));
        }
      }
    }

    /// <summary>
    /// Indica se gestire la validità della distinta o meno.
    /// </summary>
    [DataMember(Name = "TU1")]
    public bool AbilitaGestioneDateValidita { get; set; }

    /// <summary>
    /// Indica se gestire il gestione sfrido o meno.
    /// </summary>
    [DataMember(Name = "TU2")]
    public bool GestioneSfrido { get; set; }

    /// <summary>
    /// Indica se si tratta di una nuova revisione.
    /// </summary>
    [DataMember(Name = "TU3")]
    public bool NuovaRevisione { get; set; }

    /// <summary>
    /// Indica se le revisioni vengono gestite o meno.
    /// </summary>
    [DataMember(Name = "TU4")]
    public bool GestioneRevisioni { get; set; }

    /// <summary>
    /// Rappresenta se la distinta base proviene dal template.
    /// </summary>
    [DataMember(Name = "TU5")]
    public bool IsFromEntityOrFromTemplate { get; set; }

    /// <summary>
    /// Tipo articolo
    /// </summary>
    [DataMember(Name = "TU6")]
    [Column(Name = "TipoArticolo")]
    public TipoArticolo TipoArticolo
    {
      get => mTipoArticolo;
      set
      {
        if (mTipoArticolo != value)
        {
          RaiseNotifyPropertyChanging(nameof(TipoArticolo));
          mTipoArticolo = value;
          RaiseNotifyPropertyChanged(nameof(TipoArticolo));
        }
      }
    }

    /// <summary>
    /// Returned as a non-generic IList so that each kind can expose its own row type.
    /// </summary>
    public abstract IList GetRigheLegami();
    /// <summary>
    /// Cast is lazy: each element is cast only during enumeration, and an element that is not a T
    /// throws InvalidCastException at that point rather than here.
    /// </summary>
    public IEnumerable<T> GetRigheLegami<T>() => GetRigheLegami().Cast<T>();

    /// <summary>
    /// Problems are added to messageList as errors tied to a property name; nothing is thrown.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
      if (string.IsNullOrWhiteSpace(CodiceDistinta))
        messageList.Add(new MessageItem("Impostare il codice Distinta Base", -1, nameof(CodiceDistinta), MessageType.Error));

      // The range is checked only when neither date is a null date according to
      // DBHelper.IsNullDate. Start day 10 with end day 1 adds the error; equal dates pass.
      if (!DBHelper.IsNullDate(DataInizioLegame) && !DBHelper.IsNullDate(DataFineLegame) && DataInizioLegame > DataFineLegame)
        messageList.Add(new MessageItem("Impostare una Data Inizio Validità inferiore alla Data Fine Validità", -1, nameof(DataInizioLegame), MessageType.Error));
    }

    /// <summary>
    /// Assigns the field directly rather than through the protected setter; overridable by derived
    /// kinds.
    /// </summary>
    public virtual void SetParametriDistintaBase(ParametriAziendaDistintaBase parametriAziendaDistintaBase) => parametriDistintaBase = parametriAziendaDistintaBase;

    /// <summary>
    /// Copies article data only into header fields that are still blank, whitespace or at their
    /// enum default, so values already entered are kept.
    /// </summary>
    public virtual void SetCodiceDistintaBase(ProdottiArticoli articolo)
    {
      if (string.IsNullOrWhiteSpace(Descrizione))
        Descrizione = articolo.Descrizione;
      if (string.IsNullOrWhiteSpace(UnitaMisuraBase))
        UnitaMisuraBase = articolo.UnitaMisuraBase;
      // Default here is the enum's zero value, so an explicit zero member also counts as unset.
      if (Provenienza == default)
        Provenienza = articolo.Provenienza;
      if (string.IsNullOrWhiteSpace(DepositoProvenienza))
        DepositoProvenienza = articolo.DepositoProvenienza;
      if (TipoValorizzazione == default)
        TipoValorizzazione = articolo.TipoValorizzazione;

      // Unlike the fields above, the article type is always overwritten.
      TipoArticolo = articolo.TipoProdotto;

      // Every row's parent code is set to the current header code, so rows added before the code
      // changed now follow it.
      var legami = GetRigheLegami<RigaLegameDistintaBase>();
      foreach (var riga in legami)
        riga.CodicePadre = this.CodiceDistinta;
    }

    /// <summary>
    /// Fills one row from a lookup result. The parent code and sequence are always set; other
    /// fields are set only when the result is not null, and a neutral result just clears the child
    /// code.
    /// </summary>
    public virtual void SetRigaLegamiDistintaBase(RigaLegameDistintaBase riga, RigaLegameDistintaBaseResult result)
    {
      riga.CodicePadre = CodiceDistinta;
      // Zero means no sequence yet, so the next value after the highest existing one is taken.
      // Example: rows with sequences 1, 2 and 5 give 6.
      if (riga.Sequenza == 0)
        riga.Sequenza = GetRigheLegami<RigaLegameDistintaBase>().Max(b => b.Sequenza) + 1;

      if (result is not null && !result.IsCodiceDBNeutra)
      {
        // Configuration kinds store semilavorato, materia prima and terzista semilavorato children
        // as MateriaPrima; Variante and the other child types pass through unchanged.
        if ((TipoDistintaBase == TipoDistintaBase.ConfigurazioneCliente ||
          TipoDistintaBase == TipoDistintaBase.ConfigurazioneLavorazione) &&
          (result.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato ||
          result.TipoFiglio == TipoRigaLegameDistintaBase.MateriaPrima ||
          result.TipoFiglio == TipoRigaLegameDistintaBase.SemiLavTerzista))
          riga.TipoFiglio = TipoRigaLegameDistintaBase.MateriaPrima;
        else
          riga.TipoFiglio = result.TipoFiglio;

        riga.CodiceFiglio = result.CodiceFiglio;
        riga.Descrizione = result.Descrizione;
        riga.UnitaMisura = result.UnitaMisura;
        // Row validity copies the header's legame dates.
        riga.DataInizioValidita = DataInizioLegame;
        riga.DataFineValidita = DataFineLegame;
        riga.GestitoMatricole = result.GestitoMatricole;
        switch (riga.TipoFiglio)
        {
          case TipoRigaLegameDistintaBase.Semilavorato:
          case TipoRigaLegameDistintaBase.Variante:
          case TipoRigaLegameDistintaBase.SemiLavTerzista:
          case TipoRigaLegameDistintaBase.MateriaPrima:
            // Only DistintaBase and Lavorazione take the quantity type from the parameters; every
            // other kind forces plain quantity.
            if (TipoDistintaBase == TipoDistintaBase.DistintaBase || TipoDistintaBase == TipoDistintaBase.Lavorazione)
              riga.TipoQuantita = ParametriDistintaBase.TipoQuantita;
            else
              riga.TipoQuantita = TipoQuantitaDistinta.Quantita;
            riga.DepositoProvenienza = result.DepositoProvenienza;
            riga.TipoProvenienza = result.TipoProvenienza;
            riga.StopEsplosione = result.StopEsplosione;
            riga.PercentualeSfrido = result.PercentualeSfrido;
            riga.PercentualeScarto = result.PercentualeScarto;
            riga.IdRevisioneSemilavorato = result.IdRevisioneSemilavorato;
            riga.IdDistintaSemilavorato = result.IdDistintaSemilavorato;
            // Any other quantity type leaves both Quantita and Coefficiente untouched.
            switch (riga.TipoQuantita)
            {
              case TipoQuantitaDistinta.Quantita:
                riga.Quantita = 1;
                break;

              case TipoQuantitaDistinta.Coefficiente:
                // A zero default falls back to 1. Example: CoefficienteDefault 0 gives 1, while
                // 2.5 stays 2.5.
                riga.Coefficiente = ParametriDistintaBase.CoefficienteDefault != 0 ? ParametriDistintaBase.CoefficienteDefault : 1;
                break;
            }
            // The casts convert the parameter values to the Pellarex.Enum types by their
            // underlying number; a result valuation at its zero default falls back to the
            // parameter value.
            if (riga.TipoFiglio == TipoRigaLegameDistintaBase.MateriaPrima)
            {
              riga.TipoMovimentazione = (Pellarex.Enum.TipoMovimentazioneSemilavorati)ParametriDistintaBase.TipoMovimentazioneMateriePrime;
              if (result.TipoValorizzazioneMateriaPrima == default)
                riga.TipoValorizzazione = (Pellarex.Enum.TipoValorizzazioneProdottoFinitoSemilavorati)ParametriDistintaBase.TipoValorizzazioneMateriePrime;
              else
                riga.TipoValorizzazione = (Pellarex.Enum.TipoValorizzazioneProdottoFinitoSemilavorati)result.TipoValorizzazioneMateriaPrima;
            }
            else
            {
              // Semilavorato, Variante and terzista rows also carry the child's own ratio
              // quantity, which materia prima rows do not receive.
              riga.TipoMovimentazione = ParametriDistintaBase.TipoMovimentazioneSemilavorati;
              riga.QuantitaRapportoDistinta = result.QuantitaRapportoDistinta;
              if (result.TipoValorizzazioneSemilavorato == default)
                riga.TipoValorizzazione = ParametriDistintaBase.TipoValorizzazioneSemilavorati;
              else
                riga.TipoValorizzazione = result.TipoValorizzazioneSemilavorato;
            }

            break;

          // Labour and external resource rows read no parameters: quantity 1 and the unit cost
          // from the result.
          case TipoRigaLegameDistintaBase.ManodoperaInterna:
          case TipoRigaLegameDistintaBase.RisorsaEsterna:
            riga.Quantita = 1;
            riga.CostoUnitario = result.CostoUnitario;
            break;
        }
      }
      else if (result is not null && result.IsCodiceDBNeutra)
        riga.CodiceFiglio = string.Empty;
    }
  }
}
