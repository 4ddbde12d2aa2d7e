/*
 * Represents one article row of a warehouse movement document. It maps row fields from the base
 * class, plus its own listino, fornitore, commessa, analytic and quantity fields, to columns and
 * to short RM-prefixed data member names. Most properties use a backing field whose setter raises
 * changing before and changed after the assignment, and only when the value differs. TipoRiga is
 * fixed to Articolo, and QuantitaNetta and QuantitaNonFatturataBase compute their getters from
 * other quantities. Setting QuantitaNonFatturata is what tells listeners that both derived values
 * moved.
 */
namespace Pellarex.Magazzino;

using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

[DataContract(Namespace = "http://www.pellarex.it/entity")]
public class RigaDocumento : Common.RigaDocumentoBase
{
  /// <summary>
  /// The parent document key is stored in the column IdMovMag and serialized as RM1.
  /// </summary>
  [NoTemplate]
    [DataMember(Name = "RM1")]
    [Column(Name = "IdMovMag")]
    public override int IdDocumento
    {
        get => mIdDocumento;
        set
        {
            if (mIdDocumento != value)
            {
                RaiseNotifyPropertyChanging("IdDocumento");
                mIdDocumento = value;
                RaiseNotifyPropertyChanged("IdDocumento");
            }
        }

    }
    private int mIdDocumento;

  /// <summary>
  /// NumeroRiga and ImportoSconto have a Column mapping but no DataMember in this class.
  /// </summary>
  [Column(Name = "NrRiga")]
    public override int NumeroRiga
    {
        get => mNumeroRiga;
        set
        {
            if ((mNumeroRiga != value))
            {
                RaiseNotifyPropertyChanging("NumeroRiga");
                mNumeroRiga = value;
                RaiseNotifyPropertyChanged("NumeroRiga");
            }
        }

    }
    private int mNumeroRiga;

  /// <summary>
  /// This property and ImportoRiga are the only members here that combine DataMember and Column
  /// with Enum.IgnorePropertyInXML.
  /// </summary>
  [DataMember(Name = "RM2")]
  [Column(Name = "RigaLinkDoc")]
  [Enum.IgnorePropertyInXML]
  public int IdRigaDocumentoCollegato
  {
    get => mIdRigaDocumentoCollegato;
    set
    {
      if ((mIdRigaDocumentoCollegato != value))
      {
        RaiseNotifyPropertyChanging("IdRigaDocumentoCollegato");
        mIdRigaDocumentoCollegato = value;
        RaiseNotifyPropertyChanged("IdRigaDocumentoCollegato");
      }
    }

  }
  private int mIdRigaDocumentoCollegato;

  /// <summary>
  /// Decimal equality ignores scale, so setting 1.00 over 1.0 raises no notification.
  /// </summary>
  [DataMember(Name = "RM3")]
    [Column(Name = "ValUnit")]
    public override decimal ValoreUnitario
    {
        get => mValoreUnitario;
        set
        {
            if ((mValoreUnitario != value))
            {
                RaiseNotifyPropertyChanging("ValoreUnitario");
                mValoreUnitario = value;
                RaiseNotifyPropertyChanged("ValoreUnitario");
            }
        }

    }
    private decimal mValoreUnitario;

  [Column(Name = "ImpSconto")]
    public override decimal ImportoSconto
    {
        get => mImportoSconto;
        set
        {
            if ((mImportoSconto != value))
            {
                RaiseNotifyPropertyChanging("ImportoSconto");
                mImportoSconto = value;
                RaiseNotifyPropertyChanged("ImportoSconto");
            }
        }

    }
    private decimal mImportoSconto;

  [DataMember(Name = "RM4")]
  [Column(Name = "ImpRiga")]
  [Enum.IgnorePropertyInXML]
  public decimal ImportoRiga
  {
    get => mImportoRiga;
    set
    {
      if ((mImportoRiga != value))
      {
        RaiseNotifyPropertyChanging("ImportoRiga");
        mImportoRiga = value;
        RaiseNotifyPropertyChanged("ImportoRiga");
      }
    }

  }
  private decimal mImportoRiga;

  /// <summary>
  /// The Name values are the serialized keys, so renaming a property keeps the contract, while
  /// changing a Name or reusing an RM value breaks existing serialized data.
  /// </summary>
  [DataMember(Name = "RM5")]
    [Column(Name = "IdListinoAcquisto")]
    public int IdListinoAcquisto
    {
        get => mIdListinoAcquisto;
        set
        {
            if ((mIdListinoAcquisto != value))
            {
                RaiseNotifyPropertyChanging("IdListinoAcquisto");
                mIdListinoAcquisto = value;
                RaiseNotifyPropertyChanged("IdListinoAcquisto");
            }
        }

    }
    private int mIdListinoAcquisto;

  [DataMember(Name = "RM6")]
    [Column(Name = "TipoPrezzoListino")]
    public TipoPrezzoListino TipoPrezzoListino
    {
        get => mTipoPrezzoListino;
        set
        {
            if ((mTipoPrezzoListino != value))
            {
                RaiseNotifyPropertyChanging("TipoPrezzoListino");
                mTipoPrezzoListino = value;
                RaiseNotifyPropertyChanged("TipoPrezzoListino");
            }
        }

    }
    private TipoPrezzoListino mTipoPrezzoListino;

  [DataMember(Name = "RM7")]
    [Column(Name = "DescrizioneListinoAcquisto")]
    public string DescrizioneListinoAcquisto
    {
        get => mDescrizioneListinoAcquisto;
        set
        {
            if ((mDescrizioneListinoAcquisto != value))
            {
                RaiseNotifyPropertyChanging("DescrizioneListinoAcquisto");
                mDescrizioneListinoAcquisto = value;
                RaiseNotifyPropertyChanged("DescrizioneListinoAcquisto");
            }
        }

    }
    private string mDescrizioneListinoAcquisto;

  [DataMember(Name = "RM8")]
    [Column(Name = "RagioneSociale")]
    public string RagioneSociale
    {
        get => mRagioneSociale;
        set
        {
            if ((mRagioneSociale != value))
            {
                RaiseNotifyPropertyChanging("RagioneSociale");
                mRagioneSociale = value;
                RaiseNotifyPropertyChanged("RagioneSociale");
            }
        }

    }
    private string mRagioneSociale;

  [DataMember(Name = "RM9")]
    [Column(Name = "IdAnagraficaFornitore")]
    public int IdAnagraficaFornitore
    {
        get => mIdAnagraficaFornitore;
        set
        {
            if ((mIdAnagraficaFornitore != value))
            {
                RaiseNotifyPropertyChanging("IdAnagraficaFornitore");
                mIdAnagraficaFornitore = value;
                RaiseNotifyPropertyChanged("IdAnagraficaFornitore");
            }
        }

    }
    private int mIdAnagraficaFornitore;

  [DataMember(Name = "RM10")]
    [Column(Name = "TipoListinoAcquisto")]
    public TipoListino TipoListinoAcquisto
    {
        get => mTipoListinoAcquisto;
        set
        {
            if ((mTipoListinoAcquisto != value))
            {
                RaiseNotifyPropertyChanging("TipoListinoAcquisto");
                mTipoListinoAcquisto = value;
                RaiseNotifyPropertyChanged("TipoListinoAcquisto");
            }
        }

    }
    private TipoListino mTipoListinoAcquisto;

  /// <summary>
  /// The getter always returns Articolo and the setter stores Articolo whatever is passed, so
  /// assigning or deserializing any other TipoRigaDocumento still reads as Articolo. No
  /// notification is raised.
  /// </summary>
  [DataMember(Name = "RM11")]
    public override TipoRigaDocumento TipoRiga
    {
        get => TipoRigaDocumento.Articolo;
        set => mTipoRiga = TipoRigaDocumento.Articolo;
    }
    private TipoRigaDocumento mTipoRiga;

  [DataMember(Name = "RM14")]
    [Column(Name = "CodCommessa")]
    public string Commessa
    {
        get => mCommessa;
        set
        {
            if ((mCommessa != value))
            {
                RaiseNotifyPropertyChanging("Commessa");
                mCommessa = value;
                RaiseNotifyPropertyChanged("Commessa");
            }
        }

    }
    private string mCommessa;

  [DataMember(Name = "RM15")]
    [Column(Name = "CodSottocommessa")]
    public string SottoCommessa
    {
        get => mSottoCommessa;
        set
        {
            if ((mSottoCommessa != value))
            {
                RaiseNotifyPropertyChanging("SottoCommessa");
                mSottoCommessa = value;
                RaiseNotifyPropertyChanged("SottoCommessa");
            }
        }

    }
    private string mSottoCommessa;
  /// <summary>
  /// With no Order set, data contract serialization sorts members by Name as strings, so RM10
  /// precedes RM2 whatever the declaration order.
  /// </summary>
  [DataMember(Name = "RM27")]
    [Column(Name = "CodContoAnaliticoCOM")]
    public string ContoAnaliticoCOM
    {
        get => mContoAnaliticoCOM;
        set
        {
            if ((mContoAnaliticoCOM != value))
            {
                RaiseNotifyPropertyChanging("ContoAnaliticoCOM");
                mContoAnaliticoCOM = value;
                RaiseNotifyPropertyChanged("ContoAnaliticoCOM");
            }
        }

    }
    private string mContoAnaliticoCOM;

  [DataMember(Name = "RM28")]
    [Column(Name = "CodCausaleAnalitica")]
    public string CausaleAnalitica
    {
        get => mCausaleAnalitica;
        set
        {
            if ((mCausaleAnalitica != value))
            {
                RaiseNotifyPropertyChanging("CausaleAnalitica");
                mCausaleAnalitica = value;
                RaiseNotifyPropertyChanged("CausaleAnalitica");
            }
        }

    }
    private string mCausaleAnalitica;

  [DataMember(Name = "RM17")]
    [Column(Name = "CodLineaProdotto")]
    public string LineaProdotto
    {
        get => mLineaProdotto;
        set
        {
            if ((mLineaProdotto != value))
            {
                RaiseNotifyPropertyChanging("LineaProdotto");
                mLineaProdotto = value;
                RaiseNotifyPropertyChanged("LineaProdotto");
            }
        }

    }
    private string mLineaProdotto;

  [DataMember(Name = "RM18")]
    [Column(Name = "CodUnitaBusiness")]
    public string UnitaBusiness
    {
        get => mUnitaBusiness;
        set
        {
            if ((mUnitaBusiness != value))
            {
                RaiseNotifyPropertyChanging("UnitaBusiness");
                mUnitaBusiness = value;
                RaiseNotifyPropertyChanged("UnitaBusiness");
            }
        }

    }
    private string mUnitaBusiness;

  [DataMember(Name = "RM25")]
    [Column(Name = "ValoreUnitarioAnalitico")]
    public decimal ValoreUnitarioAnalitico
    {
        get => mValoreUnitarioAnalitico;
        set
        {
            if ((mValoreUnitarioAnalitico != value))
            {
                RaiseNotifyPropertyChanging("ValoreUnitarioAnalitico");
                mValoreUnitarioAnalitico = value;
                RaiseNotifyPropertyChanged("ValoreUnitarioAnalitico");
            }
        }

    }
    private decimal mValoreUnitarioAnalitico;

  [DataMember(Name = "RM26")]
    [Column(Name = "CodDepDefault")]
    public string DepositoDefault
    {
        get => mDepositoDefault;
        set
        {
            if ((mDepositoDefault != value))
            {
                RaiseNotifyPropertyChanging("DepositoDefault");
                mDepositoDefault = value;
                RaiseNotifyPropertyChanged("DepositoDefault");
            }
        }

    }
    private string mDepositoDefault;

  /// <summary>
  /// Nothing here relates QuantitaPagata, QuantitaTotale and Quantita to each other; each is stored
  /// as assigned.
  /// </summary>
  [DataMember(Name = "RM12")]
    [Column(Name = "QtaPagata")]
    public decimal QuantitaPagata
    {
        get => mQuantitaPagata;
        set
        {
            if ((mQuantitaPagata != value))
            {
                RaiseNotifyPropertyChanging("QuantitaPagata");
                mQuantitaPagata = value;
                RaiseNotifyPropertyChanged("QuantitaPagata");
            }
        }

    }
    private decimal mQuantitaPagata;

  [DataMember(Name = "RM13")]
    [Column(Name = "QtaTotale")]
    public decimal QuantitaTotale
    {
        get => mQuantitaTotale;
        set
        {
            if ((mQuantitaTotale != value))
            {
                RaiseNotifyPropertyChanging("QuantitaTotale");
                mQuantitaTotale = value;
                RaiseNotifyPropertyChanged("QuantitaTotale");
            }
        }

    }
    private decimal mQuantitaTotale;

  [DataMember(Name = "RM19")]
    [Column(Name = "CodMerc")]
    public string CategoriaMerceologica
    {
        get => mCategoriaMerceologica;
        set
        {
            if ((mCategoriaMerceologica != value))
            {
                RaiseNotifyPropertyChanging("CategoriaMerceologica");
                mCategoriaMerceologica = value;
                RaiseNotifyPropertyChanged("CategoriaMerceologica");
            }
        }

    }
    private string mCategoriaMerceologica;

  [DataMember(Name = "RM20")]
    [Column(Name = "ScontoAValore")]
    public override decimal ScontoAValore
    {
        get => mScontoAValore;
        set
        {
            if ((mScontoAValore != value))
            {
                RaiseNotifyPropertyChanging("ScontoAValore");
                mScontoAValore = value;
                RaiseNotifyPropertyChanged("ScontoAValore");
            }
        }

    }
    private decimal mScontoAValore;

  /// <summary>
  /// The flag does not reset or check QuantitaNonFatturata, and QuantitaNetta subtracts that
  /// quantity whatever this flag holds.
  /// </summary>
  [DataMember(Name = "RM21")]
    [Column(Name = "AbilitaGestioneQuantitaNonFatturata")]
    public bool AbilitaGestioneQuantitaNonFatturata
    {
        get => mAbilitaGestioneQuantitaNonFatturata;
        set
        {
            if ((mAbilitaGestioneQuantitaNonFatturata != value))
            {
                RaiseNotifyPropertyChanging("AbilitaGestioneQuantitaNonFatturata");
                mAbilitaGestioneQuantitaNonFatturata = value;
                RaiseNotifyPropertyChanged("AbilitaGestioneQuantitaNonFatturata");
            }
        }

    }
    private bool mAbilitaGestioneQuantitaNonFatturata;

  [DataMember(Name = "RM22")]
    [Column(Name = "QtaNonFatturata")]
    public decimal QuantitaNonFatturata
    {
        get => mQuantitaNonFatturata;
        set
        {
            if ((mQuantitaNonFatturata != value))
            {
                RaiseNotifyPropertyChanging("QuantitaNonFatturata");
                mQuantitaNonFatturata = value;
                RaiseNotifyPropertyChanged("QuantitaNonFatturata");

                // Both derived getters read this value, so their listeners are told after this
                // property's own changed event.
                NotificaAggiornamentoQuantitaNetta();
                NotificaAggiornamentoQuantitaNonFatturataBase();
            }
        }

    }
    private decimal mQuantitaNonFatturata;

  [DataMember(Name = "RM23")]
    [Column(Name = "QtaNonFatturataBase")]
    public decimal QuantitaNonFatturataBase
    {
        // The value is derived rather than taken from the stored field. Example: 3 non-invoiced
        // units with FattoreConversione 12 read as 36. The setter compares against and updates
        // only the stored field, and never changes what this getter returns.
        get => QuantitaNonFatturata * FattoreConversione;
        set
        {
            if ((mQuantitaNonFatturataBase != value))
            {
                RaiseNotifyPropertyChanging("QuantitaNonFatturataBase");
                mQuantitaNonFatturataBase = value;
                RaiseNotifyPropertyChanged("QuantitaNonFatturataBase");
            }
        }

    }
    private decimal mQuantitaNonFatturataBase;

  [DataMember(Name = "RM24")]
    [Column(Name = "QtaNetta")]
    public decimal QuantitaNetta
    {
        // Example: Quantita 10 with QuantitaNonFatturata 3 reads as 7. A non-invoiced quantity
        // above Quantita yields a negative result, because nothing clamps it.
        get => Quantita - QuantitaNonFatturata;
        set
        {
            // The comparison uses the stored field, not the computed getter, so an assignment
            // equal to the current reading can still notify.
            if ((mQuantitaNetta != value))
            {
                RaiseNotifyPropertyChanging("QuantitaNetta");
                mQuantitaNetta = value;
                RaiseNotifyPropertyChanged("QuantitaNetta");
            }
        }

    }
    private decimal mQuantitaNetta;

  [DataMember(Name = "RM29")]
    [Column(Name = "GeneraMovCom")]
    public bool GeneraMovimentoCom
    {
        get => mGeneraMovimentoCom;
        set
        {
            if ((mGeneraMovimentoCom != value))
            {
                RaiseNotifyPropertyChanging("GeneraMovimentoCom");
                mGeneraMovimentoCom = value;
                RaiseNotifyPropertyChanged("GeneraMovimentoCom");
            }
        }

    }
    private bool mGeneraMovimentoCom;

  /// <summary>
  /// Raises only the changed event, with no changing event. When called from the
  /// QuantitaNonFatturata setter, the getter already reflects the new input.
  /// </summary>
  protected override void NotificaAggiornamentoQuantitaNetta()
    {
        RaiseNotifyPropertyChanged("QuantitaNetta");
    }


  /// <summary>
  /// Like the method above, this runs after mQuantitaNonFatturata is assigned, so listeners reading
  /// QuantitaNonFatturataBase get the updated product.
  /// </summary>
  protected override void NotificaAggiornamentoQuantitaNonFatturataBase()
    {
        RaiseNotifyPropertyChanged("QuantitaNonFatturataBase");
    }
  /// <summary>
  /// An auto-property with no Column and no Name, so it is serialized under its own property name
  /// and raises no notifications.
  /// </summary>
  [DataMember()]
  public TipoRipartoCdcCom TipoRipartoCommessa { get; set; }


}
