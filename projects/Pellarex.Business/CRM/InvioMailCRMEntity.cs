/*
 * Holds, as a serializable data object, the settings, the four Allegato slots, the result tables
 * and a large set of numbered filter slots used by one CRM mail-send run. Each private field backs
 * one property. That property's setter compares the incoming value with the stored one and, only
 * when they differ, raises a changing notification, stores the value and raises a changed
 * notification. Auto-properties alongside them store values without any notification. The
 * constructor fills three collections, and the class adds to its base a fixed list of five state
 * names and a validation hook that only defers to the base.
 */
namespace Pellarex.CRM
{
  using Pellarex.EstroAF;
  using Pellarex.Enum;
  using System;
  using System.Collections.Generic;
  using System.Resources;
  using System.Runtime.Serialization;

  /// <summary>
  /// The explicit Namespace becomes part of the XML names DataContractSerializer writes and
  /// expects, so changing it stops payloads written under the current namespace from matching this
  /// type on deserialization.
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.example/entity")]
  public class InvioMailCRMEntity : FiltriCRMEntity
  {
    /// <summary>
    /// Backing fields start at their type defaults: false for bool, 0 for int and decimal, null for
    /// strings and tables, DateTime.MinValue for dates and the zero value for enums. Because
    /// setters notify only on a real change, assigning one of these defaults to a fresh entity
    /// raises no events.
    /// </summary>
    private bool mWarningBloccanti;
    /// <summary>
    /// IdTemplate defaults to 0, and nothing in this class ties it to TemplateFound, so the two can
    /// disagree until a caller sets both.
    /// </summary>
    private int mIdTemplate;
    /// <summary>
    /// The four Allegato strings are independent of each other and of BinaryResultAllegato1 to 4;
    /// setting Allegato1 leaves BinaryResultAllegato1 exactly as it was.
    /// </summary>
    private string mAllegato1;
    private string mAllegato2;
    private string mAllegato3;
    private string mAllegato4;
    /// <summary>
    /// Configurazione is stored as plain text; no parsing happens at assignment, so any string,
    /// including null or an empty one, is kept as given.
    /// </summary>
    private string mConfigurazione;
    /// <summary>
    /// The positive list and positive outcome use TempTable, while both negative ones use
    /// TempTable1N. Code moving data between a positive and a negative table must therefore deal
    /// with two different types.
    /// </summary>
    private TempTable mAnagrafiche;
    private TempTable mListaControlloPositivo;
    private TempTable1N mListaControlloNegativo;
    private TempTable mEsitoPositivo;
    private TempTable1N mEsitoNegativo;
    /// <summary>
    /// Simulazione is a table of its own, separate from the MailEntitySimulazione auto-property;
    /// filling one does not fill the other.
    /// </summary>
    private TempTable mSimulazione;
    /// <summary>
    /// The remaining general fields are independent scalars; no setter reads or updates another
    /// field, so each consistency rule among them is up to the caller.
    /// </summary>
    private bool mGeneraAttivitaInvioMail;
    private int mLabelID;
    private string mEtichetta;
    private string mIndirizzoReplyTo;
    /// <summary>
    /// OraInvio is a string, not a DateTime or TimeSpan, so a value such as "25:99" is stored
    /// without any parsing or range check.
    /// </summary>
    private string mOraInvio;
    private bool mTemplateFound;
    /// <summary>
    /// Ten text filter slots share their index with the ten TipoOperatoreText fields, but no code
    /// here links them: a slot can hold text while its operator stays at the enum's zero value.
    /// </summary>
    private string mFiltroText1;
    private string mFiltroText2;
    private string mFiltroText3;
    private string mFiltroText4;
    private string mFiltroText5;
    private string mFiltroText6;
    private string mFiltroText7;
    private string mFiltroText8;
    private string mFiltroText9;
    private string mFiltroText10;
    /// <summary>
    /// Numeric slots come in Par1 and Par2 pairs for indexes 1 to 10. Any decimal is accepted in
    /// either position, so Par1 = 10 with Par2 = 5 is stored unchanged, with no ordering check.
    /// </summary>
    private decimal mFiltroNum1Par1;
    private decimal mFiltroNum1Par2;
    private decimal mFiltroNum2Par1;
    private decimal mFiltroNum2Par2;
    private decimal mFiltroNum3Par1;
    private decimal mFiltroNum3Par2;
    private decimal mFiltroNum4Par1;
    private decimal mFiltroNum4Par2;
    private decimal mFiltroNum5Par1;
    private decimal mFiltroNum5Par2;
    private decimal mFiltroNum6Par1;
    private decimal mFiltroNum6Par2;
    private decimal mFiltroNum7Par1;
    private decimal mFiltroNum7Par2;
    private decimal mFiltroNum8Par1;
    private decimal mFiltroNum8Par2;
    private decimal mFiltroNum9Par1;
    private decimal mFiltroNum9Par2;
    private decimal mFiltroNum10Par1;
    private decimal mFiltroNum10Par2;
    /// <summary>
    /// Date slots use the same Par1 and Par2 layout. A slot the caller never set reads as
    /// DateTime.MinValue, not null, because DateTime is a value type.
    /// </summary>
    private DateTime mFiltroDate1Par1;
    private DateTime mFiltroDate1Par2;
    private DateTime mFiltroDate2Par1;
    private DateTime mFiltroDate2Par2;
    private DateTime mFiltroDate3Par1;
    private DateTime mFiltroDate3Par2;
    private DateTime mFiltroDate4Par1;
    private DateTime mFiltroDate4Par2;
    private DateTime mFiltroDate5Par1;
    private DateTime mFiltroDate5Par2;
    private DateTime mFiltroDate6Par1;
    private DateTime mFiltroDate6Par2;
    private DateTime mFiltroDate7Par1;
    private DateTime mFiltroDate7Par2;
    private DateTime mFiltroDate8Par1;
    private DateTime mFiltroDate8Par2;
    private DateTime mFiltroDate9Par1;
    private DateTime mFiltroDate9Par2;
    private DateTime mFiltroDate10Par1;
    private DateTime mFiltroDate10Par2;
    /// <summary>
    /// The ten ThreeStateBoolValue slots start at that type's default, and their setters rely on
    /// the type's own != to decide whether a notification is due.
    /// </summary>
    private ThreeStateBoolValue mFiltroBool1;
    private ThreeStateBoolValue mFiltroBool2;
    private ThreeStateBoolValue mFiltroBool3;
    private ThreeStateBoolValue mFiltroBool4;
    private ThreeStateBoolValue mFiltroBool5;
    private ThreeStateBoolValue mFiltroBool6;
    private ThreeStateBoolValue mFiltroBool7;
    private ThreeStateBoolValue mFiltroBool8;
    private ThreeStateBoolValue mFiltroBool9;
    private ThreeStateBoolValue mFiltroBool10;
    /// <summary>
    /// Text operators use TipoOperatoreFiltroTesto, while numeric and date operators both use
    /// TipoOperatoreFiltro, so operator values cannot be assigned between the text group and the
    /// other two without a conversion.
    /// </summary>
    private TipoOperatoreFiltroTesto mTipoOperatoreText1;
    private TipoOperatoreFiltroTesto mTipoOperatoreText2;
    private TipoOperatoreFiltroTesto mTipoOperatoreText3;
    private TipoOperatoreFiltroTesto mTipoOperatoreText4;
    private TipoOperatoreFiltroTesto mTipoOperatoreText5;
    private TipoOperatoreFiltroTesto mTipoOperatoreText6;
    private TipoOperatoreFiltroTesto mTipoOperatoreText7;
    private TipoOperatoreFiltroTesto mTipoOperatoreText8;
    private TipoOperatoreFiltroTesto mTipoOperatoreText9;
    private TipoOperatoreFiltroTesto mTipoOperatoreText10;
    /// <summary>
    /// The numeric operators share the TipoOperatoreFiltro type with the date operators below, so
    /// the same value can be assigned to either group directly.
    /// </summary>
    private TipoOperatoreFiltro mTipoOperatoreNum1;
    private TipoOperatoreFiltro mTipoOperatoreNum2;
    private TipoOperatoreFiltro mTipoOperatoreNum3;
    private TipoOperatoreFiltro mTipoOperatoreNum4;
    private TipoOperatoreFiltro mTipoOperatoreNum5;
    private TipoOperatoreFiltro mTipoOperatoreNum6;
    private TipoOperatoreFiltro mTipoOperatoreNum7;
    private TipoOperatoreFiltro mTipoOperatoreNum8;
    private TipoOperatoreFiltro mTipoOperatoreNum9;
    private TipoOperatoreFiltro mTipoOperatoreNum10;
    private TipoOperatoreFiltro mTipoOperatoreDate1;
    private TipoOperatoreFiltro mTipoOperatoreDate2;
    private TipoOperatoreFiltro mTipoOperatoreDate3;
    private TipoOperatoreFiltro mTipoOperatoreDate4;
    private TipoOperatoreFiltro mTipoOperatoreDate5;
    private TipoOperatoreFiltro mTipoOperatoreDate6;
    private TipoOperatoreFiltro mTipoOperatoreDate7;
    private TipoOperatoreFiltro mTipoOperatoreDate8;
    private TipoOperatoreFiltro mTipoOperatoreDate9;
    private TipoOperatoreFiltro mTipoOperatoreDate10;
    /// <summary>
    /// UtilizzaFiltriDocumenti is a plain flag; the document filter fields below keep whatever they
    /// hold whether it is true or false.
    /// </summary>
    private bool mUtilizzaFiltriDocumenti;
    /// <summary>
    /// The registration range is two separate DateTime fields. Nothing checks that
    /// DaDataRegistrazione is not later than ADataRegistrazione, and both start at
    /// DateTime.MinValue.
    /// </summary>
    private DateTime mDaDataRegistrazione;
    private DateTime mADataRegistrazione;
    /// <summary>
    /// The document filter block has six slots per group, against ten for the typed filter slots
    /// above. Slot N of each group below lines up with slot N of the others only by its numeric
    /// suffix.
    /// </summary>
    private TipoOperatoreRicercaCRM mOperatoreRicerca1;
    private TipoOperatoreRicercaCRM mOperatoreRicerca2;
    private TipoOperatoreRicercaCRM mOperatoreRicerca3;
    private TipoOperatoreRicercaCRM mOperatoreRicerca4;
    private TipoOperatoreRicercaCRM mOperatoreRicerca5;
    private TipoOperatoreRicercaCRM mOperatoreRicerca6;
    /// <summary>
    /// The six Ricerca fields use TipoRicercaCRM, a different enum type from the OperatoreRicerca
    /// fields just above, even though both are numbered 1 to 6.
    /// </summary>
    private TipoRicercaCRM mRicerca1;
    private TipoRicercaCRM mRicerca2;
    private TipoRicercaCRM mRicerca3;
    private TipoRicercaCRM mRicerca4;
    private TipoRicercaCRM mRicerca5;
    private TipoRicercaCRM mRicerca6;
    /// <summary>
    /// TipoDocumento slots hold TipologiaDocumento values; each slot starts at that enum's zero
    /// value until set.
    /// </summary>
    private TipologiaDocumento mTipoDocumento1;
    private TipologiaDocumento mTipoDocumento2;
    private TipologiaDocumento mTipoDocumento3;
    private TipologiaDocumento mTipoDocumento4;
    private TipologiaDocumento mTipoDocumento5;
    private TipologiaDocumento mTipoDocumento6;
    /// <summary>
    /// The Prodotto, CategoriaMerceologica, CategoriaStatistica and CondizionePagamento slots are
    /// plain strings; a null slot and an empty-string slot are different values to the setters.
    /// </summary>
    private string mProdotto1;
    private string mProdotto2;
    private string mProdotto3;
    private string mProdotto4;
    private string mProdotto5;
    private string mProdotto6;
    private string mCategoriaMerceologica1;
    private string mCategoriaMerceologica2;
    private string mCategoriaMerceologica3;
    private string mCategoriaMerceologica4;
    private string mCategoriaMerceologica5;
    private string mCategoriaMerceologica6;
    private string mCategoriaStatistica1;
    private string mCategoriaStatistica2;
    private string mCategoriaStatistica3;
    private string mCategoriaStatistica4;
    private string mCategoriaStatistica5;
    private string mCategoriaStatistica6;
    private string mCondizionePagamento1;
    private string mCondizionePagamento2;
    private string mCondizionePagamento3;
    private string mCondizionePagamento4;
    private string mCondizionePagamento5;
    private string mCondizionePagamento6;
    /// <summary>
    /// The OperatoreFiltro slots are typed TipoRicercaDocumentoCRM, a third enum type, so they are
    /// distinct from both the OperatoreRicerca and the Ricerca fields.
    /// </summary>
    private TipoRicercaDocumentoCRM mOperatoreFiltro1;
    private TipoRicercaDocumentoCRM mOperatoreFiltro2;
    private TipoRicercaDocumentoCRM mOperatoreFiltro3;
    private TipoRicercaDocumentoCRM mOperatoreFiltro4;
    private TipoRicercaDocumentoCRM mOperatoreFiltro5;
    private TipoRicercaDocumentoCRM mOperatoreFiltro6;
    /// <summary>
    /// ImportoDocumento slots accept any decimal, negative values and zero included; a zero here is
    /// indistinguishable from a slot that was never assigned.
    /// </summary>
    private decimal mImportoDocumento1;
    private decimal mImportoDocumento2;
    private decimal mImportoDocumento3;
    private decimal mImportoDocumento4;
    private decimal mImportoDocumento5;
    private decimal mImportoDocumento6;

    /// <summary>
    /// FincatoDefault is the only field whose property carries the Required attribute; its setter
    /// still stores null like every other string setter here.
    /// </summary>
    private string mFincatoDefault;

    /// <summary>
    /// Only the three collections below get a value here. The table properties, MessageList,
    /// ConfigurazioneRicerca, MailEntitySimulazione and the BinaryResult properties stay null until
    /// assigned. DataContractSerializer builds instances without running constructors, so a
    /// deserialized entity has these collections only when the payload carries them.
    /// </summary>
    public InvioMailCRMEntity()
    {
      // MailModificate starts empty. Dictionary.Add throws on a key already present, while the
      // indexer silently replaces the stored string for that key.
      this.MailModificate = new Dictionary<KeyMailCRMModificate, string>();
      // FiltriRicerca starts as an empty list rather than null, so callers can add
      // FiltroRicercaCRM entries to a fresh instance without creating the list first.
      this.FiltriRicerca = new List<FiltroRicercaCRM>();
      // RigheAllegatiDMS starts as an empty ObservableList, so rows can be added to a new entity
      // straight away.
      this.RigheAllegatiDMS = new ObservableList<InvioAllegatoDMS>();
    }

    #region GetSet

    /// <summary>
    /// Assigning the value already stored raises neither event. Only a real change from false to
    /// true, or back, produces the changing and changed pair.
    /// </summary>
    [DataMember]
    public bool WarningBloccanti
    {
      get
      {
        return this.mWarningBloccanti;
      }

      set
      {
        // Because of this guard, two assignments of true in a row raise one pair of events on the
        // first and nothing on the second.
        if (this.mWarningBloccanti != value)
        {
          // Changing is raised before the field is written and Changed after, so the two events
          // bracket the store. The name is a literal string that a rename would not update, so it
          // must match the property name exactly.
          this.RaiseNotifyPropertyChanging("WarningBloccanti");
          this.mWarningBloccanti = value;
          this.RaiseNotifyPropertyChanged("WarningBloccanti");
        }
      }
    }

    /// <summary>
    /// IdTemplate is an int with no range check, so negative ids are stored as given.
    /// </summary>
    [DataMember]
    public int IdTemplate
    {
      get
      {
        return this.mIdTemplate;
      }

      set
      {
        // On a fresh entity, assigning 0 raises nothing because the field already holds 0; the
        // first assignment of, say, 12 raises both events.
        if (this.mIdTemplate != value)
        {
          this.RaiseNotifyPropertyChanging("IdTemplate");
          this.mIdTemplate = value;
          this.RaiseNotifyPropertyChanged("IdTemplate");
        }
      }
    }

    /// <summary>
    /// Allegato1 to Allegato4 are the only properties in this class marked NoTemplate in addition
    /// to DataMember.
    /// </summary>
    [NoTemplate]
    [DataMember]
    public string Allegato1
    {
      get
      {
        return this.mAllegato1;
      }

      set
      {
        // String != compares contents ordinally, so an equal string from another instance raises
        // nothing. Null and "" count as different, so replacing null with "" does raise both
        // events.
        if (this.mAllegato1 != value)
        {
          this.RaiseNotifyPropertyChanging("Allegato1");
          this.mAllegato1 = value;
          this.RaiseNotifyPropertyChanged("Allegato1");
        }
      }
    }

    /// <summary>
    /// Allegato2 mirrors Allegato1, NoTemplate marker included; changing it touches no other
    /// Allegato slot.
    /// </summary>
    [NoTemplate]
    [DataMember]
    public string Allegato2
    {
      get
      {
        return this.mAllegato2;
      }

      set
      {
        if (this.mAllegato2 != value)
        {
          this.RaiseNotifyPropertyChanging("Allegato2");
          this.mAllegato2 = value;
          this.RaiseNotifyPropertyChanged("Allegato2");
        }
      }
    }

    /// <summary>
    /// Allegato3 follows the same pattern; its value is kept apart from BinaryResultAllegato3.
    /// </summary>
    [NoTemplate]
    [DataMember]
    public string Allegato3
    {
      get
      {
        return this.mAllegato3;
      }

      set
      {
        if (this.mAllegato3 != value)
        {
          this.RaiseNotifyPropertyChanging("Allegato3");
          this.mAllegato3 = value;
          this.RaiseNotifyPropertyChanged("Allegato3");
        }
      }
    }

    /// <summary>
    /// Allegato4 is the last of the four Allegato slots; there is no fifth property, so a caller
    /// with more values has to use RigheAllegatiDMS or another member.
    /// </summary>
    [NoTemplate]
    [DataMember]
    public string Allegato4
    {
      get
      {
        return this.mAllegato4;
      }

      set
      {
        if (this.mAllegato4 != value)
        {
          this.RaiseNotifyPropertyChanging("Allegato4");
          this.mAllegato4 = value;
          this.RaiseNotifyPropertyChanged("Allegato4");
        }
      }
    }

    [DataMember]
    public string Configurazione
    {
      get
      {
        return this.mConfigurazione;
      }
      set
      {
        // Case matters in this comparison: "abc" replacing "ABC" is a change and raises both
        // events.
        if (this.mConfigurazione != value)
        {
          this.RaiseNotifyPropertyChanging("Configurazione");
          this.mConfigurazione = value;
          this.RaiseNotifyPropertyChanged("Configurazione");
        }
      }
    }

    /// <summary>
    /// The setter compares TempTable values with !=, so whatever equality that type defines decides
    /// whether a new assignment raises notifications.
    /// </summary>
    [DataMember]
    public TempTable Anagrafiche
    {
      get
      {
        return this.mAnagrafiche;
      }

      set
      {
        // With reference comparison, assigning a different instance holding identical rows still
        // raises both events, while assigning the same instance again after editing its rows
        // raises none.
        if (this.mAnagrafiche != value)
        {
          this.RaiseNotifyPropertyChanging("Anagrafiche");
          this.mAnagrafiche = value;
          this.RaiseNotifyPropertyChanged("Anagrafiche");
        }
      }
    }

    /// <summary>
    /// Like ListaControlloNegativo, this property is a [DataMember]. DataContractSerializer
    /// therefore carries it in the payload, and a deserialized copy of the entity holds what the
    /// sender had set.
    /// </summary>
    [DataMember]
    public TempTable ListaControlloPositivo
    {
      get
      {
        return this.mListaControlloPositivo;
      }

      set
      {
        // Assigning null over a stored table counts as a change and raises both events, which is
        // the way to clear this list.
        if (this.mListaControlloPositivo != value)
        {
          this.RaiseNotifyPropertyChanging("ListaControlloPositivo");
          this.mListaControlloPositivo = value;
          this.RaiseNotifyPropertyChanged("ListaControlloPositivo");
        }
      }
    }

    /// <summary>
    /// ListaControlloNegativo is a TempTable1N while ListaControlloPositivo is a TempTable, so one
    /// cannot be assigned to the other without conversion.
    /// </summary>
    [DataMember]
    public TempTable1N ListaControlloNegativo
    {
      get
      {
        return this.mListaControlloNegativo;
      }

      set
      {
        if (this.mListaControlloNegativo != value)
        {
          this.RaiseNotifyPropertyChanging("ListaControlloNegativo");
          this.mListaControlloNegativo = value;
          this.RaiseNotifyPropertyChanged("ListaControlloNegativo");
        }
      }
    }

    /// <summary>
    /// EsitoPositivo is kept apart from ListaControlloPositivo, so filling one does not change the
    /// other.
    /// </summary>
    [DataMember]
    public TempTable EsitoPositivo
    {
      get
      {
        return this.mEsitoPositivo;
      }

      set
      {
        if (this.mEsitoPositivo != value)
        {
          this.RaiseNotifyPropertyChanging("EsitoPositivo");
          this.mEsitoPositivo = value;
          this.RaiseNotifyPropertyChanged("EsitoPositivo");
        }
      }
    }

    /// <summary>
    /// Like EsitoPositivo, this property is a [DataMember]. It is carried by
    /// DataContractSerializer, so both outcome tables travel with the entity.
    /// </summary>
    [DataMember]
    public TempTable1N EsitoNegativo
    {
      get
      {
        return this.mEsitoNegativo;
      }

      set
      {
        // Clearing EsitoNegativo to null raises both events, just as assigning a new table does.
        if (this.mEsitoNegativo != value)
        {
          this.RaiseNotifyPropertyChanging("EsitoNegativo");
          this.mEsitoNegativo = value;
          this.RaiseNotifyPropertyChanged("EsitoNegativo");
        }
      }
    }

    /// <summary>
    /// Simulazione holds a TempTable, unlike MailEntitySimulazione, which holds a single
    /// EMailEntity; updating one leaves the other unchanged.
    /// </summary>
    [DataMember]
    public TempTable Simulazione
    {
      get
      {
        return this.mSimulazione;
      }

      set
      {
        if (this.mSimulazione != value)
        {
          this.RaiseNotifyPropertyChanging("Simulazione");
          this.mSimulazione = value;
          this.RaiseNotifyPropertyChanged("Simulazione");
        }
      }
    }

    /// <summary>
    /// GeneraAttivitaInvioMail is a plain flag defaulting to false; changing it has no effect
    /// inside this class beyond the two notifications.
    /// </summary>
    [DataMember]
    public bool GeneraAttivitaInvioMail
    {
      get
      {
        return this.mGeneraAttivitaInvioMail;
      }

      set
      {
        if (this.mGeneraAttivitaInvioMail != value)
        {
          this.RaiseNotifyPropertyChanging("GeneraAttivitaInvioMail");
          this.mGeneraAttivitaInvioMail = value;
          this.RaiseNotifyPropertyChanged("GeneraAttivitaInvioMail");
        }
      }
    }

    /// <summary>
    /// LabelID and Etichetta are stored separately. Setting LabelID leaves Etichetta unchanged, so
    /// a caller changing one must decide what the other should hold.
    /// </summary>
    [DataMember]
    public int LabelID
    {
      get
      {
        return this.mLabelID;
      }

      set
      {
        // An int compare, so assigning 7 over 7 raises nothing while 7 over 0 raises both events.
        if (this.mLabelID != value)
        {
          this.RaiseNotifyPropertyChanging("LabelID");
          this.mLabelID = value;
          this.RaiseNotifyPropertyChanged("LabelID");
        }
      }
    }

    /// <summary>
    /// Etichetta accepts any string, including null, with the same ordinal change test as the other
    /// string setters.
    /// </summary>
    [DataMember]
    public string Etichetta
    {
      get
      {
        return this.mEtichetta;
      }

      set
      {
        if (this.mEtichetta != value)
        {
          this.RaiseNotifyPropertyChanging("Etichetta");
          this.mEtichetta = value;
          this.RaiseNotifyPropertyChanged("Etichetta");
        }
      }
    }

    /// <summary>
    /// IndirizzoReplyTo is not checked for address format here; an empty string or malformed text
    /// is stored as given.
    /// </summary>
    [DataMember]
    public string IndirizzoReplyTo
    {
      get
      {
        return this.mIndirizzoReplyTo;
      }

      set
      {
        if (this.mIndirizzoReplyTo != value)
        {
          this.RaiseNotifyPropertyChanging("IndirizzoReplyTo");
          this.mIndirizzoReplyTo = value;
          this.RaiseNotifyPropertyChanged("IndirizzoReplyTo");
        }
      }
    }

    /// <summary>
    /// Because OraInvio is text, "9:00" and "09:00" are different values and switching between them
    /// raises both events.
    /// </summary>
    [DataMember]
    public string OraInvio
    {
      get
      {
        return this.mOraInvio;
      }

      set
      {
        if (this.mOraInvio != value)
        {
          this.RaiseNotifyPropertyChanging("OraInvio");
          this.mOraInvio = value;
          this.RaiseNotifyPropertyChanged("OraInvio");
        }
      }
    }

    /// <summary>
    /// TemplateFound is stored without reference to IdTemplate: setting it to true does not require
    /// or set a non-zero IdTemplate.
    /// </summary>
    [DataMember]
    public bool TemplateFound
    {
      get
      {
        return this.mTemplateFound;
      }

      set
      {
        // Only a change between false and true raises events; repeated lookups that set the same
        // result stay silent.
        if (this.mTemplateFound != value)
        {
          this.RaiseNotifyPropertyChanging("TemplateFound");
          this.mTemplateFound = value;
          this.RaiseNotifyPropertyChanged("TemplateFound");
        }
      }
    }
    #endregion

    #region AlwaysVirtual
    /// <summary>
    /// These auto-properties skip notification, so assigning a new BinaryResultEntity raises no
    /// Changing or Changed, and listeners relying on those events miss the update. They are still
    /// serialized like any other DataMember.
    /// </summary>
    [DataMember]
    public BinaryResultEntity BinaryResultAllegato1 { get; set; }
    [DataMember]
    public BinaryResultEntity BinaryResultAllegato2 { get; set; }
    [DataMember]
    public BinaryResultEntity BinaryResultAllegato3 { get; set; }
    [DataMember]
    public BinaryResultEntity BinaryResultAllegato4 { get; set; }
    #endregion

    #region Generali
    /// <summary>
    /// The setter lets a caller replace the whole dictionary, null included, so later readers
    /// cannot assume it is still the empty instance built in the constructor.
    /// </summary>
    [DataMember]
    public Dictionary<KeyMailCRMModificate, string> MailModificate { get; set; }
    /// <summary>
    /// MailEntitySimulazione starts null and has no notification, unlike the Simulazione table
    /// above.
    /// </summary>
    [DataMember]
    public EMailEntity MailEntitySimulazione { get; set; }

    /// <summary>
    /// The property shares its name with its type. In OnIsValid the parameter type resolves to the
    /// type, and the list passed to the base is that parameter, not this property.
    /// </summary>
    [DataMember]
    public MessageList MessageList { get; set; }

    /// <summary>
    /// ConfigurazioneRicerca also shares its type's name; it starts null and raises no
    /// notifications when replaced.
    /// </summary>
    [DataMember]
    public ConfigurazioneRicerca ConfigurazioneRicerca { get; set; }
    /// <summary>
    /// RigheAllegatiDMS can be replaced wholesale through this setter; doing so raises no property
    /// notification here, whatever the new list itself reports.
    /// </summary>
    [DataMember]
    public ObservableList<InvioAllegatoDMS> RigheAllegatiDMS { get; set; }

    /// <summary>
    /// Overrides only to forward the same list to the base implementation, so validation of this
    /// entity consists of whatever the base adds; a null FincatoDefault, for example, is not
    /// checked here.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
      base.OnIsValid(messageList);
    }

    /// <summary>
    /// Each call builds a fresh five-element list in the order Filtri, Selezione, Simulazione,
    /// ListaControllo, Esito, so a caller that edits the returned list does not change what later
    /// calls return.
    /// </summary>
    protected override List<string> GetEntityStates()
    {
      return new List<string>() { "Filtri", "Selezione", "Simulazione", "ListaControllo", "Esito" };
    }
    #endregion


    #region FiltriRicerca

    /// <summary>
    /// FiltriRicerca lives alongside the numbered slots below without any syncing: adding a
    /// FiltroRicercaCRM leaves FiltroText1 and the others untouched, and as an auto-property it
    /// raises no notification when replaced.
    /// </summary>
    [DataMember]
    public List<FiltroRicercaCRM> FiltriRicerca { get; set; }


    /// <summary>
    /// FiltroText1 is the first of ten text slots; its operator is held separately in
    /// TipoOperatoreText1.
    /// </summary>
    [DataMember]
    public string FiltroText1
    {
      get
      {
        return this.mFiltroText1;
      }

      set
      {
        // Same ordinal string test as elsewhere: "Rossi" over "rossi" is a change, and "" over
        // null is a change too.
        if (this.mFiltroText1 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroText1");
          this.mFiltroText1 = value;
          this.RaiseNotifyPropertyChanged("FiltroText1");
        }
      }
    }

    /// <summary>
    /// FiltroText2 follows the same pattern and does not affect FiltroText1 or any other slot.
    /// </summary>
    [DataMember]
    public string FiltroText2
    {
      get
      {
        return this.mFiltroText2;
      }

      set
      {
        if (this.mFiltroText2 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroText2");
          this.mFiltroText2 = value;
          this.RaiseNotifyPropertyChanged("FiltroText2");
        }
      }
    }

    [DataMember]
    public string FiltroText3
    {
      get
      {
        return this.mFiltroText3;
      }

      set
      {
        if (this.mFiltroText3 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroText3");
          this.mFiltroText3 = value;
          this.RaiseNotifyPropertyChanged("FiltroText3");
        }
      }
    }

    [DataMember]
    public string FiltroText4
    {
      get
      {
        return this.mFiltroText4;
      }

      set
      {
        if (this.mFiltroText4 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroText4");
          this.mFiltroText4 = value;
          this.RaiseNotifyPropertyChanged("FiltroText4");
        }
      }
    }

    [DataMember]
    public string FiltroText5
    {
      get
      {
        return this.mFiltroText5;
      }

      set
      {
        if (this.mFiltroText5 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroText5");
          this.mFiltroText5 = value;
          this.RaiseNotifyPropertyChanged("FiltroText5");
        }
      }
    }

    /// <summary>
    /// FiltroText6 to FiltroText10 repeat the same pattern; each stores its own string
    /// independently.
    /// </summary>
    [DataMember]
    public string FiltroText6
    {
      get
      {
        return this.mFiltroText6;
      }

      set
      {
        if (this.mFiltroText6 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroText6");
          this.mFiltroText6 = value;
          this.RaiseNotifyPropertyChanged("FiltroText6");
        }
      }
    }

    [DataMember]
    public string FiltroText7
    {
      get
      {
        return this.mFiltroText7;
      }

      set
      {
        if (this.mFiltroText7 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroText7");
          this.mFiltroText7 = value;
          this.RaiseNotifyPropertyChanged("FiltroText7");
        }
      }
    }

    [DataMember]
    public string FiltroText8
    {
      get
      {
        return this.mFiltroText8;
      }

      set
      {
        if (this.mFiltroText8 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroText8");
          this.mFiltroText8 = value;
          this.RaiseNotifyPropertyChanged("FiltroText8");
        }
      }
    }

    [DataMember]
    public string FiltroText9
    {
      get
      {
        return this.mFiltroText9;
      }

      set
      {
        if (this.mFiltroText9 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroText9");
          this.mFiltroText9 = value;
          this.RaiseNotifyPropertyChanged("FiltroText9");
        }
      }
    }

    /// <summary>
    /// FiltroText10 is the last text slot; there is no eleventh property, so a filter set with more
    /// text conditions has to use FiltriRicerca instead.
    /// </summary>
    [DataMember]
    public string FiltroText10
    {
      get
      {
        return this.mFiltroText10;
      }

      set
      {
        if (this.mFiltroText10 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroText10");
          this.mFiltroText10 = value;
          this.RaiseNotifyPropertyChanged("FiltroText10");
        }
      }
    }


    /// <summary>
    /// FiltroNum1Par1 is the first bound of numeric slot 1; TipoOperatoreNum1 is stored separately
    /// and is not consulted here.
    /// </summary>
    [DataMember]
    public decimal FiltroNum1Par1
    {
      get
      {
        return this.mFiltroNum1Par1;
      }

      set
      {
        // Decimal != compares numeric value and ignores scale. With 1.0m stored, assigning 1.00m
        // tests equal, raises nothing and leaves the field at 1.0m, so the stored scale stays that
        // of the earlier value.
        if (this.mFiltroNum1Par1 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroNum1Par1");
          this.mFiltroNum1Par1 = value;
          this.RaiseNotifyPropertyChanged("FiltroNum1Par1");
        }
      }
    }

    /// <summary>
    /// Par2 is stored without reference to Par1; the setter does not reorder or reject a Par2
    /// smaller than Par1.
    /// </summary>
    [DataMember]
    public decimal FiltroNum1Par2
    {
      get
      {
        return this.mFiltroNum1Par2;
      }

      set
      {
        // Assigning 0 to an unset Par2 raises nothing because 0 is already the default; a reader
        // cannot tell a deliberate 0 from an unset slot.
        if (this.mFiltroNum1Par2 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroNum1Par2");
          this.mFiltroNum1Par2 = value;
          this.RaiseNotifyPropertyChanged("FiltroNum1Par2");
        }
      }
    }

    [DataMember]
    public decimal FiltroNum2Par1
    {
      get
      {
        return this.mFiltroNum2Par1;
      }

      set
      {
        if (this.mFiltroNum2Par1 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroNum2Par1");
          this.mFiltroNum2Par1 = value;
          this.RaiseNotifyPropertyChanged("FiltroNum2Par1");
        }
      }
    }

    [DataMember]
    public decimal FiltroNum2Par2
    {
      get
      {
        return this.mFiltroNum2Par2;
      }

      set
      {
        if (this.mFiltroNum2Par2 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroNum2Par2");
          this.mFiltroNum2Par2 = value;
          this.RaiseNotifyPropertyChanged("FiltroNum2Par2");
        }
      }
    }

    [DataMember]
    public decimal FiltroNum3Par1
    {
      get
      {
        return this.mFiltroNum3Par1;
      }

      set
      {
        if (this.mFiltroNum3Par1 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroNum3Par1");
          this.mFiltroNum3Par1 = value;
          this.RaiseNotifyPropertyChanged("FiltroNum3Par1");
        }
      }
    }

    [DataMember]
    public decimal FiltroNum3Par2
    {
      get
      {
        return this.mFiltroNum3Par2;
      }

      set
      {
        if (this.mFiltroNum3Par2 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroNum3Par2");
          this.mFiltroNum3Par2 = value;
          this.RaiseNotifyPropertyChanged("FiltroNum3Par2");
        }
      }
    }

    [DataMember]
    public decimal FiltroNum4Par1
    {
      get
      {
        return this.mFiltroNum4Par1;
      }

      set
      {
        if (this.mFiltroNum4Par1 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroNum4Par1");
          this.mFiltroNum4Par1 = value;
          this.RaiseNotifyPropertyChanged("FiltroNum4Par1");
        }
      }
    }

    [DataMember]
    public decimal FiltroNum4Par2
    {
      get
      {
        return this.mFiltroNum4Par2;
      }

      set
      {
        if (this.mFiltroNum4Par2 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroNum4Par2");
          this.mFiltroNum4Par2 = value;
          this.RaiseNotifyPropertyChanged("FiltroNum4Par2");
        }
      }
    }

    [DataMember]
    public decimal FiltroNum5Par1
    {
      get
      {
        return this.mFiltroNum5Par1;
      }

      set
      {
        if (this.mFiltroNum5Par1 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroNum5Par1");
          this.mFiltroNum5Par1 = value;
          this.RaiseNotifyPropertyChanged("FiltroNum5Par1");
        }
      }
    }

    [DataMember]
    public decimal FiltroNum5Par2
    {
      get
      {
        return this.mFiltroNum5Par2;
      }

      set
      {
        if (this.mFiltroNum5Par2 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroNum5Par2");
          this.mFiltroNum5Par2 = value;
          this.RaiseNotifyPropertyChanged("FiltroNum5Par2");
        }
      }
    }

    [DataMember]
    public decimal FiltroNum6Par1
    {
      get
      {
        return this.mFiltroNum6Par1;
      }

      set
      {
        if (this.mFiltroNum6Par1 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroNum6Par1");
          this.mFiltroNum6Par1 = value;
          this.RaiseNotifyPropertyChanged("FiltroNum6Par1");
        }
      }
    }

    [DataMember]
    public decimal FiltroNum6Par2
    {
      get
      {
        return this.mFiltroNum6Par2;
      }

      set
      {
        if (this.mFiltroNum6Par2 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroNum6Par2");
          this.mFiltroNum6Par2 = value;
          this.RaiseNotifyPropertyChanged("FiltroNum6Par2");
        }
      }
    }

    [DataMember]
    public decimal FiltroNum7Par1
    {
      get
      {
        return this.mFiltroNum7Par1;
      }

      set
      {
        if (this.mFiltroNum7Par1 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroNum7Par1");
          this.mFiltroNum7Par1 = value;
          this.RaiseNotifyPropertyChanged("FiltroNum7Par1");
        }
      }
    }

    [DataMember]
    public decimal FiltroNum7Par2
    {
      get
      {
        return this.mFiltroNum7Par2;
      }

      set
      {
        if (this.mFiltroNum7Par2 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroNum7Par2");
          this.mFiltroNum7Par2 = value;
          this.RaiseNotifyPropertyChanged("FiltroNum7Par2");
        }
      }
    }

    [DataMember]
    public decimal FiltroNum8Par1
    {
      get
      {
        return this.mFiltroNum8Par1;
      }

      set
      {
        if (this.mFiltroNum8Par1 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroNum8Par1");
          this.mFiltroNum8Par1 = value;
          this.RaiseNotifyPropertyChanged("FiltroNum8Par1");
        }
      }
    }

    [DataMember]
    public decimal FiltroNum8Par2
    {
      get
      {
        return this.mFiltroNum8Par2;
      }

      set
      {
        if (this.mFiltroNum8Par2 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroNum8Par2");
          this.mFiltroNum8Par2 = value;
          this.RaiseNotifyPropertyChanged("FiltroNum8Par2");
        }
      }
    }

    [DataMember]
    public decimal FiltroNum9Par1
    {
      get
      {
        return this.mFiltroNum9Par1;
      }

      set
      {
        if (this.mFiltroNum9Par1 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroNum9Par1");
          this.mFiltroNum9Par1 = value;
          this.RaiseNotifyPropertyChanged("FiltroNum9Par1");
        }
      }
    }

    [DataMember]
    public decimal FiltroNum9Par2
    {
      get
      {
        return this.mFiltroNum9Par2;
      }

      set
      {
        if (this.mFiltroNum9Par2 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroNum9Par2");
          this.mFiltroNum9Par2 = value;
          this.RaiseNotifyPropertyChanged("FiltroNum9Par2");
        }
      }
    }

    /// <summary>
    /// FiltroNum10Par1 opens the last numeric pair; the layout stops at index 10.
    /// </summary>
    [DataMember]
    public decimal FiltroNum10Par1
    {
      get
      {
        return this.mFiltroNum10Par1;
      }

      set
      {
        if (this.mFiltroNum10Par1 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroNum10Par1");
          this.mFiltroNum10Par1 = value;
          this.RaiseNotifyPropertyChanged("FiltroNum10Par1");
        }
      }
    }

    [DataMember]
    public decimal FiltroNum10Par2
    {
      get
      {
        return this.mFiltroNum10Par2;
      }

      set
      {
        if (this.mFiltroNum10Par2 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroNum10Par2");
          this.mFiltroNum10Par2 = value;
          this.RaiseNotifyPropertyChanged("FiltroNum10Par2");
        }
      }
    }


    /// <summary>
    /// FiltroDate1Par1 starts at DateTime.MinValue; code reading the entity sees that value, not
    /// null, for a slot the caller never set.
    /// </summary>
    [DataMember]
    public DateTime FiltroDate1Par1
    {
      get
      {
        return this.mFiltroDate1Par1;
      }

      set
      {
        // DateTime != compares ticks only and ignores Kind. A Utc value with the same ticks as a
        // stored Local value raises nothing, and the field keeps its old Kind.
        if (this.mFiltroDate1Par1 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroDate1Par1");
          this.mFiltroDate1Par1 = value;
          this.RaiseNotifyPropertyChanged("FiltroDate1Par1");
        }
      }
    }

    /// <summary>
    /// FiltroDate1Par2 is independent of Par1; a Par2 earlier than Par1 is stored as given.
    /// </summary>
    [DataMember]
    public DateTime FiltroDate1Par2
    {
      get
      {
        return this.mFiltroDate1Par2;
      }

      set
      {
        // Time of day takes part in the comparison: midnight and noon on the same date are
        // different values and raise both events.
        if (this.mFiltroDate1Par2 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroDate1Par2");
          this.mFiltroDate1Par2 = value;
          this.RaiseNotifyPropertyChanged("FiltroDate1Par2");
        }
      }
    }

    [DataMember]
    public DateTime FiltroDate2Par1
    {
      get
      {
        return this.mFiltroDate2Par1;
      }

      set
      {
        if (this.mFiltroDate2Par1 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroDate2Par1");
          this.mFiltroDate2Par1 = value;
          this.RaiseNotifyPropertyChanged("FiltroDate2Par1");
        }
      }
    }

    [DataMember]
    public DateTime FiltroDate2Par2
    {
      get
      {
        return this.mFiltroDate2Par2;
      }

      set
      {
        if (this.mFiltroDate2Par2 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroDate2Par2");
          this.mFiltroDate2Par2 = value;
          this.RaiseNotifyPropertyChanged("FiltroDate2Par2");
        }
      }
    }


    [DataMember]
    public DateTime FiltroDate3Par1
    {
      get
      {
        return this.mFiltroDate3Par1;
      }

      set
      {
        if (this.mFiltroDate3Par1 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroDate3Par1");
          this.mFiltroDate3Par1 = value;
          this.RaiseNotifyPropertyChanged("FiltroDate3Par1");
        }
      }
    }

    [DataMember]
    public DateTime FiltroDate3Par2
    {
      get
      {
        return this.mFiltroDate3Par2;
      }

      set
      {
        if (this.mFiltroDate3Par2 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroDate3Par2");
          this.mFiltroDate3Par2 = value;
          this.RaiseNotifyPropertyChanged("FiltroDate3Par2");
        }
      }
    }

    [DataMember]
    public DateTime FiltroDate4Par1
    {
      get
      {
        return this.mFiltroDate4Par1;
      }

      set
      {
        if (this.mFiltroDate4Par1 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroDate4Par1");
          this.mFiltroDate4Par1 = value;
          this.RaiseNotifyPropertyChanged("FiltroDate4Par1");
        }
      }
    }

    [DataMember]
    public DateTime FiltroDate4Par2
    {
      get
      {
        return this.mFiltroDate4Par2;
      }

      set
      {
        if (this.mFiltroDate4Par2 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroDate4Par2");
          this.mFiltroDate4Par2 = value;
          this.RaiseNotifyPropertyChanged("FiltroDate4Par2");
        }
      }
    }


    [DataMember]
    public DateTime FiltroDate5Par1
    {
      get
      {
        return this.mFiltroDate5Par1;
      }

      set
      {
        if (this.mFiltroDate5Par1 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroDate5Par1");
          this.mFiltroDate5Par1 = value;
          this.RaiseNotifyPropertyChanged("FiltroDate5Par1");
        }
      }
    }

    [DataMember]
    public DateTime FiltroDate5Par2
    {
      get
      {
        return this.mFiltroDate5Par2;
      }

      set
      {
        if (this.mFiltroDate5Par2 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroDate5Par2");
          this.mFiltroDate5Par2 = value;
          this.RaiseNotifyPropertyChanged("FiltroDate5Par2");
        }
      }
    }


    [DataMember]
    public DateTime FiltroDate6Par1
    {
      get
      {
        return this.mFiltroDate6Par1;
      }

      set
      {
        if (this.mFiltroDate6Par1 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroDate6Par1");
          this.mFiltroDate6Par1 = value;
          this.RaiseNotifyPropertyChanged("FiltroDate6Par1");
        }
      }
    }

    [DataMember]
    public DateTime FiltroDate6Par2
    {
      get
      {
        return this.mFiltroDate6Par2;
      }

      set
      {
        if (this.mFiltroDate6Par2 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroDate6Par2");
          this.mFiltroDate6Par2 = value;
          this.RaiseNotifyPropertyChanged("FiltroDate6Par2");
        }
      }
    }


    [DataMember]
    public DateTime FiltroDate7Par1
    {
      get
      {
        return this.mFiltroDate7Par1;
      }

      set
      {
        if (this.mFiltroDate7Par1 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroDate7Par1");
          this.mFiltroDate7Par1 = value;
          this.RaiseNotifyPropertyChanged("FiltroDate7Par1");
        }
      }
    }

    [DataMember]
    public DateTime FiltroDate7Par2
    {
      get
      {
        return this.mFiltroDate7Par2;
      }

      set
      {
        if (this.mFiltroDate7Par2 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroDate7Par2");
          this.mFiltroDate7Par2 = value;
          this.RaiseNotifyPropertyChanged("FiltroDate7Par2");
        }
      }
    }


    [DataMember]
    public DateTime FiltroDate8Par1
    {
      get
      {
        return this.mFiltroDate8Par1;
      }

      set
      {
        if (this.mFiltroDate8Par1 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroDate8Par1");
          this.mFiltroDate8Par1 = value;
          this.RaiseNotifyPropertyChanged("FiltroDate8Par1");
        }
      }
    }

    [DataMember]
    public DateTime FiltroDate8Par2
    {
      get
      {
        return this.mFiltroDate8Par2;
      }

      set
      {
        if (this.mFiltroDate8Par2 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroDate8Par2");
          this.mFiltroDate8Par2 = value;
          this.RaiseNotifyPropertyChanged("FiltroDate8Par2");
        }
      }
    }


    [DataMember]
    public DateTime FiltroDate9Par1
    {
      get
      {
        return this.mFiltroDate9Par1;
      }

      set
      {
        if (this.mFiltroDate9Par1 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroDate9Par1");
          this.mFiltroDate9Par1 = value;
          this.RaiseNotifyPropertyChanged("FiltroDate9Par1");
        }
      }
    }

    [DataMember]
    public DateTime FiltroDate9Par2
    {
      get
      {
        return this.mFiltroDate9Par2;
      }

      set
      {
        if (this.mFiltroDate9Par2 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroDate9Par2");
          this.mFiltroDate9Par2 = value;
          this.RaiseNotifyPropertyChanged("FiltroDate9Par2");
        }
      }
    }


    /// <summary>
    /// FiltroDate10Par1 opens the last date pair; there is no index 11 for dates either.
    /// </summary>
    [DataMember]
    public DateTime FiltroDate10Par1
    {
      get
      {
        return this.mFiltroDate10Par1;
      }

      set
      {
        if (this.mFiltroDate10Par1 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroDate10Par1");
          this.mFiltroDate10Par1 = value;
          this.RaiseNotifyPropertyChanged("FiltroDate10Par1");
        }
      }
    }

    [DataMember]
    public DateTime FiltroDate10Par2
    {
      get
      {
        return this.mFiltroDate10Par2;
      }

      set
      {
        if (this.mFiltroDate10Par2 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroDate10Par2");
          this.mFiltroDate10Par2 = value;
          this.RaiseNotifyPropertyChanged("FiltroDate10Par2");
        }
      }
    }


    /// <summary>
    /// FiltroBool1 is the first of ten ThreeStateBoolValue slots, compared with that type's own !=
    /// operator.
    /// </summary>
    [DataMember]
    public ThreeStateBoolValue FiltroBool1
    {
      get
      {
        return this.mFiltroBool1;
      }

      set
      {
        // Whether re-assigning an equal value stays silent depends on how ThreeStateBoolValue
        // defines !=; the guard itself adds no further check.
        if (this.mFiltroBool1 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroBool1");
          this.mFiltroBool1 = value;
          this.RaiseNotifyPropertyChanged("FiltroBool1");
        }
      }
    }

    [DataMember]
    public ThreeStateBoolValue FiltroBool2
    {
      get
      {
        return this.mFiltroBool2;
      }

      set
      {
        if (this.mFiltroBool2 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroBool2");
          this.mFiltroBool2 = value;
          this.RaiseNotifyPropertyChanged("FiltroBool2");
        }
      }
    }

    [DataMember]
    public ThreeStateBoolValue FiltroBool3
    {
      get
      {
        return this.mFiltroBool3;
      }

      set
      {
        if (this.mFiltroBool3 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroBool3");
          this.mFiltroBool3 = value;
          this.RaiseNotifyPropertyChanged("FiltroBool3");
        }
      }
    }

    [DataMember]
    public ThreeStateBoolValue FiltroBool4
    {
      get
      {
        return this.mFiltroBool4;
      }

      set
      {
        if (this.mFiltroBool4 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroBool4");
          this.mFiltroBool4 = value;
          this.RaiseNotifyPropertyChanged("FiltroBool4");
        }
      }
    }

    [DataMember]
    public ThreeStateBoolValue FiltroBool5
    {
      get
      {
        return this.mFiltroBool5;
      }

      set
      {
        if (this.mFiltroBool5 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroBool5");
          this.mFiltroBool5 = value;
          this.RaiseNotifyPropertyChanged("FiltroBool5");
        }
      }
    }

    [DataMember]
    public ThreeStateBoolValue FiltroBool6
    {
      get
      {
        return this.mFiltroBool6;
      }

      set
      {
        if (this.mFiltroBool6 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroBool6");
          this.mFiltroBool6 = value;
          this.RaiseNotifyPropertyChanged("FiltroBool6");
        }
      }
    }

    [DataMember]
    public ThreeStateBoolValue FiltroBool7
    {
      get
      {
        return this.mFiltroBool7;
      }

      set
      {
        if (this.mFiltroBool7 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroBool7");
          this.mFiltroBool7 = value;
          this.RaiseNotifyPropertyChanged("FiltroBool7");
        }
      }
    }

    [DataMember]
    public ThreeStateBoolValue FiltroBool8
    {
      get
      {
        return this.mFiltroBool8;
      }

      set
      {
        if (this.mFiltroBool8 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroBool8");
          this.mFiltroBool8 = value;
          this.RaiseNotifyPropertyChanged("FiltroBool8");
        }
      }
    }

    [DataMember]
    public ThreeStateBoolValue FiltroBool9
    {
      get
      {
        return this.mFiltroBool9;
      }

      set
      {
        if (this.mFiltroBool9 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroBool9");
          this.mFiltroBool9 = value;
          this.RaiseNotifyPropertyChanged("FiltroBool9");
        }
      }
    }

    /// <summary>
    /// FiltroBool10 closes the boolean slots; unlike the numeric and date slots, these have no Par1
    /// and Par2 pair.
    /// </summary>
    [DataMember]
    public ThreeStateBoolValue FiltroBool10
    {
      get
      {
        return this.mFiltroBool10;
      }

      set
      {
        if (this.mFiltroBool10 != value)
        {
          this.RaiseNotifyPropertyChanging("FiltroBool10");
          this.mFiltroBool10 = value;
          this.RaiseNotifyPropertyChanged("FiltroBool10");
        }
      }
    }


    /// <summary>
    /// TipoOperatoreText1 holds a TipoOperatoreFiltroTesto value and starts at that enum's zero
    /// value.
    /// </summary>
    [DataMember]
    public TipoOperatoreFiltroTesto TipoOperatoreText1
    {
      get
      {
        return this.mTipoOperatoreText1;
      }

      set
      {
        // Enum != compares underlying values, so casting an undefined number into
        // TipoOperatoreFiltroTesto is still stored and notified like any other value.
        if (this.mTipoOperatoreText1 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoOperatoreText1");
          this.mTipoOperatoreText1 = value;
          this.RaiseNotifyPropertyChanged("TipoOperatoreText1");
        }
      }
    }

    [DataMember]
    public TipoOperatoreFiltroTesto TipoOperatoreText2
    {
      get
      {
        return this.mTipoOperatoreText2;
      }

      set
      {
        if (this.mTipoOperatoreText2 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoOperatoreText2");
          this.mTipoOperatoreText2 = value;
          this.RaiseNotifyPropertyChanged("TipoOperatoreText2");
        }
      }
    }

    [DataMember]
    public TipoOperatoreFiltroTesto TipoOperatoreText3
    {
      get
      {
        return this.mTipoOperatoreText3;
      }

      set
      {
        if (this.mTipoOperatoreText3 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoOperatoreText3");
          this.mTipoOperatoreText3 = value;
          this.RaiseNotifyPropertyChanged("TipoOperatoreText3");
        }
      }
    }

    [DataMember]
    public TipoOperatoreFiltroTesto TipoOperatoreText4
    {
      get
      {
        return this.mTipoOperatoreText4;
      }

      set
      {
        if (this.mTipoOperatoreText4 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoOperatoreText4");
          this.mTipoOperatoreText4 = value;
          this.RaiseNotifyPropertyChanged("TipoOperatoreText4");
        }
      }
    }

    [DataMember]
    public TipoOperatoreFiltroTesto TipoOperatoreText5
    {
      get
      {
        return this.mTipoOperatoreText5;
      }

      set
      {
        if (this.mTipoOperatoreText5 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoOperatoreText5");
          this.mTipoOperatoreText5 = value;
          this.RaiseNotifyPropertyChanged("TipoOperatoreText5");
        }
      }
    }

    [DataMember]
    public TipoOperatoreFiltroTesto TipoOperatoreText6
    {
      get
      {
        return this.mTipoOperatoreText6;
      }

      set
      {
        if (this.mTipoOperatoreText6 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoOperatoreText6");
          this.mTipoOperatoreText6 = value;
          this.RaiseNotifyPropertyChanged("TipoOperatoreText6");
        }
      }
    }

    [DataMember]
    public TipoOperatoreFiltroTesto TipoOperatoreText7
    {
      get
      {
        return this.mTipoOperatoreText7;
      }

      set
      {
        if (this.mTipoOperatoreText7 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoOperatoreText7");
          this.mTipoOperatoreText7 = value;
          this.RaiseNotifyPropertyChanged("TipoOperatoreText7");
        }
      }
    }

    [DataMember]
    public TipoOperatoreFiltroTesto TipoOperatoreText8
    {
      get
      {
        return this.mTipoOperatoreText8;
      }

      set
      {
        if (this.mTipoOperatoreText8 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoOperatoreText8");
          this.mTipoOperatoreText8 = value;
          this.RaiseNotifyPropertyChanged("TipoOperatoreText8");
        }
      }
    }

    [DataMember]
    public TipoOperatoreFiltroTesto TipoOperatoreText9
    {
      get
      {
        return this.mTipoOperatoreText9;
      }

      set
      {
        if (this.mTipoOperatoreText9 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoOperatoreText9");
          this.mTipoOperatoreText9 = value;
          this.RaiseNotifyPropertyChanged("TipoOperatoreText9");
        }
      }
    }

    /// <summary>
    /// TipoOperatoreText10 is the last text operator, matching FiltroText10 by index only.
    /// </summary>
    [DataMember]
    public TipoOperatoreFiltroTesto TipoOperatoreText10
    {
      get
      {
        return this.mTipoOperatoreText10;
      }

      set
      {
        if (this.mTipoOperatoreText10 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoOperatoreText10");
          this.mTipoOperatoreText10 = value;
          this.RaiseNotifyPropertyChanged("TipoOperatoreText10");
        }
      }
    }


    /// <summary>
    /// TipoOperatoreNum1 shares its enum type with the date operators, so a value read from a date
    /// slot can be assigned here as is.
    /// </summary>
    [DataMember]
    public TipoOperatoreFiltro TipoOperatoreNum1
    {
      get
      {
        return this.mTipoOperatoreNum1;
      }

      set
      {
        // Assigning the enum's zero value on a fresh entity raises nothing, since the field
        // already holds it.
        if (this.mTipoOperatoreNum1 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoOperatoreNum1");
          this.mTipoOperatoreNum1 = value;
          this.RaiseNotifyPropertyChanged("TipoOperatoreNum1");
        }
      }
    }

    [DataMember]
    public TipoOperatoreFiltro TipoOperatoreNum2
    {
      get
      {
        return this.mTipoOperatoreNum2;
      }

      set
      {
        if (this.mTipoOperatoreNum2 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoOperatoreNum2");
          this.mTipoOperatoreNum2 = value;
          this.RaiseNotifyPropertyChanged("TipoOperatoreNum2");
        }
      }
    }

    [DataMember]
    public TipoOperatoreFiltro TipoOperatoreNum3
    {
      get
      {
        return this.mTipoOperatoreNum3;
      }

      set
      {
        if (this.mTipoOperatoreNum3 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoOperatoreNum3");
          this.mTipoOperatoreNum3 = value;
          this.RaiseNotifyPropertyChanged("TipoOperatoreNum3");
        }
      }
    }

    [DataMember]
    public TipoOperatoreFiltro TipoOperatoreNum4
    {
      get
      {
        return this.mTipoOperatoreNum4;
      }

      set
      {
        if (this.mTipoOperatoreNum4 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoOperatoreNum4");
          this.mTipoOperatoreNum4 = value;
          this.RaiseNotifyPropertyChanged("TipoOperatoreNum4");
        }
      }
    }

    [DataMember]
    public TipoOperatoreFiltro TipoOperatoreNum5
    {
      get
      {
        return this.mTipoOperatoreNum5;
      }

      set
      {
        if (this.mTipoOperatoreNum5 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoOperatoreNum5");
          this.mTipoOperatoreNum5 = value;
          this.RaiseNotifyPropertyChanged("TipoOperatoreNum5");
        }
      }
    }

    [DataMember]
    public TipoOperatoreFiltro TipoOperatoreNum6
    {
      get
      {
        return this.mTipoOperatoreNum6;
      }

      set
      {
        if (this.mTipoOperatoreNum6 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoOperatoreNum6");
          this.mTipoOperatoreNum6 = value;
          this.RaiseNotifyPropertyChanged("TipoOperatoreNum6");
        }
      }
    }

    [DataMember]
    public TipoOperatoreFiltro TipoOperatoreNum7
    {
      get
      {
        return this.mTipoOperatoreNum7;
      }

      set
      {
        if (this.mTipoOperatoreNum7 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoOperatoreNum7");
          this.mTipoOperatoreNum7 = value;
          this.RaiseNotifyPropertyChanged("TipoOperatoreNum7");
        }
      }
    }

    [DataMember]
    public TipoOperatoreFiltro TipoOperatoreNum8
    {
      get
      {
        return this.mTipoOperatoreNum8;
      }

      set
      {
        if (this.mTipoOperatoreNum8 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoOperatoreNum8");
          this.mTipoOperatoreNum8 = value;
          this.RaiseNotifyPropertyChanged("TipoOperatoreNum8");
        }
      }
    }

    [DataMember]
    public TipoOperatoreFiltro TipoOperatoreNum9
    {
      get
      {
        return this.mTipoOperatoreNum9;
      }

      set
      {
        if (this.mTipoOperatoreNum9 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoOperatoreNum9");
          this.mTipoOperatoreNum9 = value;
          this.RaiseNotifyPropertyChanged("TipoOperatoreNum9");
        }
      }
    }

    /// <summary>
    /// TipoOperatoreNum10 ends the numeric operator slots.
    /// </summary>
    [DataMember]
    public TipoOperatoreFiltro TipoOperatoreNum10
    {
      get
      {
        return this.mTipoOperatoreNum10;
      }

      set
      {
        if (this.mTipoOperatoreNum10 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoOperatoreNum10");
          this.mTipoOperatoreNum10 = value;
          this.RaiseNotifyPropertyChanged("TipoOperatoreNum10");
        }
      }
    }


    /// <summary>
    /// TipoOperatoreDate1 uses the same TipoOperatoreFiltro type as the numeric operators, not the
    /// text operator type.
    /// </summary>
    [DataMember]
    public TipoOperatoreFiltro TipoOperatoreDate1
    {
      get
      {
        return this.mTipoOperatoreDate1;
      }

      set
      {
        // Same enum compare as the numeric group: only a different underlying value raises the two
        // events.
        if (this.mTipoOperatoreDate1 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoOperatoreDate1");
          this.mTipoOperatoreDate1 = value;
          this.RaiseNotifyPropertyChanged("TipoOperatoreDate1");
        }
      }
    }

    [DataMember]
    public TipoOperatoreFiltro TipoOperatoreDate2
    {
      get
      {
        return this.mTipoOperatoreDate2;
      }

      set
      {
        if (this.mTipoOperatoreDate2 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoOperatoreDate2");
          this.mTipoOperatoreDate2 = value;
          this.RaiseNotifyPropertyChanged("TipoOperatoreDate2");
        }
      }
    }

    [DataMember]
    public TipoOperatoreFiltro TipoOperatoreDate3
    {
      get
      {
        return this.mTipoOperatoreDate3;
      }

      set
      {
        if (this.mTipoOperatoreDate3 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoOperatoreDate3");
          this.mTipoOperatoreDate3 = value;
          this.RaiseNotifyPropertyChanged("TipoOperatoreDate3");
        }
      }
    }

    [DataMember]
    public TipoOperatoreFiltro TipoOperatoreDate4
    {
      get
      {
        return this.mTipoOperatoreDate4;
      }

      set
      {
        if (this.mTipoOperatoreDate4 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoOperatoreDate4");
          this.mTipoOperatoreDate4 = value;
          this.RaiseNotifyPropertyChanged("TipoOperatoreDate4");
        }
      }
    }

    [DataMember]
    public TipoOperatoreFiltro TipoOperatoreDate5
    {
      get
      {
        return this.mTipoOperatoreDate5;
      }

      set
      {
        if (this.mTipoOperatoreDate5 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoOperatoreDate5");
          this.mTipoOperatoreDate5 = value;
          this.RaiseNotifyPropertyChanged("TipoOperatoreDate5");
        }
      }
    }

    [DataMember]
    public TipoOperatoreFiltro TipoOperatoreDate6
    {
      get
      {
        return this.mTipoOperatoreDate6;
      }

      set
      {
        if (this.mTipoOperatoreDate6 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoOperatoreDate6");
          this.mTipoOperatoreDate6 = value;
          this.RaiseNotifyPropertyChanged("TipoOperatoreDate6");
        }
      }
    }

    [DataMember]
    public TipoOperatoreFiltro TipoOperatoreDate7
    {
      get
      {
        return this.mTipoOperatoreDate7;
      }

      set
      {
        if (this.mTipoOperatoreDate7 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoOperatoreDate7");
          this.mTipoOperatoreDate7 = value;
          this.RaiseNotifyPropertyChanged("TipoOperatoreDate7");
        }
      }
    }

    [DataMember]
    public TipoOperatoreFiltro TipoOperatoreDate8
    {
      get
      {
        return this.mTipoOperatoreDate8;
      }

      set
      {
        if (this.mTipoOperatoreDate8 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoOperatoreDate8");
          this.mTipoOperatoreDate8 = value;
          this.RaiseNotifyPropertyChanged("TipoOperatoreDate8");
        }
      }
    }

    [DataMember]
    public TipoOperatoreFiltro TipoOperatoreDate9
    {
      get
      {
        return this.mTipoOperatoreDate9;
      }

      set
      {
        if (this.mTipoOperatoreDate9 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoOperatoreDate9");
          this.mTipoOperatoreDate9 = value;
          this.RaiseNotifyPropertyChanged("TipoOperatoreDate9");
        }
      }
    }

    /// <summary>
    /// TipoOperatoreDate10 ends the date operator slots; from here on the groups hold six slots
    /// instead of ten.
    /// </summary>
    [DataMember]
    public TipoOperatoreFiltro TipoOperatoreDate10
    {
      get
      {
        return this.mTipoOperatoreDate10;
      }

      set
      {
        if (this.mTipoOperatoreDate10 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoOperatoreDate10");
          this.mTipoOperatoreDate10 = value;
          this.RaiseNotifyPropertyChanged("TipoOperatoreDate10");
        }
      }
    }

    /// <summary>
    /// UtilizzaFiltriDocumenti only stores a flag; switching it off does not clear any of the
    /// document filter slots below.
    /// </summary>
    [DataMember]
    public bool UtilizzaFiltriDocumenti
    {
      get
      {
        return this.mUtilizzaFiltriDocumenti;
      }

      set
      {
        // Turning the flag on twice in a row raises events only on the first assignment.
        if (this.mUtilizzaFiltriDocumenti != value)
        {
          this.RaiseNotifyPropertyChanging("UtilizzaFiltriDocumenti");
          this.mUtilizzaFiltriDocumenti = value;
          this.RaiseNotifyPropertyChanged("UtilizzaFiltriDocumenti");
        }
      }
    }

    /// <summary>
    /// DaDataRegistrazione starts at DateTime.MinValue and follows the same tick-only DateTime
    /// comparison as the date filter slots.
    /// </summary>
    [DataMember]
    public DateTime DaDataRegistrazione
    {
      get
      {
        return this.mDaDataRegistrazione;
      }

      set
      {
        if (this.mDaDataRegistrazione != value)
        {
          this.RaiseNotifyPropertyChanging("DaDataRegistrazione");
          this.mDaDataRegistrazione = value;
          this.RaiseNotifyPropertyChanged("DaDataRegistrazione");
        }
      }
    }

    /// <summary>
    /// ADataRegistrazione is stored independently, so a range such as Da later than A is accepted
    /// as given.
    /// </summary>
    [DataMember]
    public DateTime ADataRegistrazione
    {
      get
      {
        return this.mADataRegistrazione;
      }

      set
      {
        if (this.mADataRegistrazione != value)
        {
          this.RaiseNotifyPropertyChanging("ADataRegistrazione");
          this.mADataRegistrazione = value;
          this.RaiseNotifyPropertyChanged("ADataRegistrazione");
        }
      }
    }

    /// <summary>
    /// OperatoreRicerca1 opens six TipoOperatoreRicercaCRM slots, each starting at that enum's zero
    /// value.
    /// </summary>
    [DataMember]
    public TipoOperatoreRicercaCRM OperatoreRicerca1
    {
      get
      {
        return this.mOperatoreRicerca1;
      }

      set
      {
        // Only a change of underlying enum value raises events, so assigning the current operator
        // again stays silent.
        if (this.mOperatoreRicerca1 != value)
        {
          this.RaiseNotifyPropertyChanging("OperatoreRicerca1");
          this.mOperatoreRicerca1 = value;
          this.RaiseNotifyPropertyChanged("OperatoreRicerca1");
        }
      }
    }

    [DataMember]
    public TipoOperatoreRicercaCRM OperatoreRicerca2
    {
      get
      {
        return this.mOperatoreRicerca2;
      }

      set
      {
        if (this.mOperatoreRicerca2 != value)
        {
          this.RaiseNotifyPropertyChanging("OperatoreRicerca2");
          this.mOperatoreRicerca2 = value;
          this.RaiseNotifyPropertyChanged("OperatoreRicerca2");
        }
      }
    }

    [DataMember]
    public TipoOperatoreRicercaCRM OperatoreRicerca3
    {
      get
      {
        return this.mOperatoreRicerca3;
      }

      set
      {
        if (this.mOperatoreRicerca3 != value)
        {
          this.RaiseNotifyPropertyChanging("OperatoreRicerca3");
          this.mOperatoreRicerca3 = value;
          this.RaiseNotifyPropertyChanged("OperatoreRicerca3");
        }
      }
    }

    [DataMember]
    public TipoOperatoreRicercaCRM OperatoreRicerca4
    {
      get
      {
        return this.mOperatoreRicerca4;
      }

      set
      {
        if (this.mOperatoreRicerca4 != value)
        {
          this.RaiseNotifyPropertyChanging("OperatoreRicerca4");
          this.mOperatoreRicerca4 = value;
          this.RaiseNotifyPropertyChanged("OperatoreRicerca4");
        }
      }
    }

    [DataMember]
    public TipoOperatoreRicercaCRM OperatoreRicerca5
    {
      get
      {
        return this.mOperatoreRicerca5;
      }

      set
      {
        if (this.mOperatoreRicerca5 != value)
        {
          this.RaiseNotifyPropertyChanging("OperatoreRicerca5");
          this.mOperatoreRicerca5 = value;
          this.RaiseNotifyPropertyChanged("OperatoreRicerca5");
        }
      }
    }

    /// <summary>
    /// OperatoreRicerca6 is the last of the six OperatoreRicerca slots.
    /// </summary>
    [DataMember]
    public TipoOperatoreRicercaCRM OperatoreRicerca6
    {
      get
      {
        return this.mOperatoreRicerca6;
      }

      set
      {
        if (this.mOperatoreRicerca6 != value)
        {
          this.RaiseNotifyPropertyChanging("OperatoreRicerca6");
          this.mOperatoreRicerca6 = value;
          this.RaiseNotifyPropertyChanged("OperatoreRicerca6");
        }
      }
    }


    /// <summary>
    /// Ricerca1 opens six TipoRicercaCRM slots, kept apart from the OperatoreRicerca slot with the
    /// same number.
    /// </summary>
    [DataMember]
    public TipoRicercaCRM Ricerca1
    {
      get
      {
        return this.mRicerca1;
      }

      set
      {
        // Changing Ricerca1 raises events only for Ricerca1; OperatoreRicerca1 is neither read nor
        // reset.
        if (this.mRicerca1 != value)
        {
          this.RaiseNotifyPropertyChanging("Ricerca1");
          this.mRicerca1 = value;
          this.RaiseNotifyPropertyChanged("Ricerca1");
        }
      }
    }

    [DataMember]
    public TipoRicercaCRM Ricerca2
    {
      get
      {
        return this.mRicerca2;
      }

      set
      {
        if (this.mRicerca2 != value)
        {
          this.RaiseNotifyPropertyChanging("Ricerca2");
          this.mRicerca2 = value;
          this.RaiseNotifyPropertyChanged("Ricerca2");
        }
      }
    }

    [DataMember]
    public TipoRicercaCRM Ricerca3
    {
      get
      {
        return this.mRicerca3;
      }

      set
      {
        if (this.mRicerca3 != value)
        {
          this.RaiseNotifyPropertyChanging("Ricerca3");
          this.mRicerca3 = value;
          this.RaiseNotifyPropertyChanged("Ricerca3");
        }
      }
    }

    [DataMember]
    public TipoRicercaCRM Ricerca4
    {
      get
      {
        return this.mRicerca4;
      }

      set
      {
        if (this.mRicerca4 != value)
        {
          this.RaiseNotifyPropertyChanging("Ricerca4");
          this.mRicerca4 = value;
          this.RaiseNotifyPropertyChanged("Ricerca4");
        }
      }
    }

    [DataMember]
    public TipoRicercaCRM Ricerca5
    {
      get
      {
        return this.mRicerca5;
      }

      set
      {
        if (this.mRicerca5 != value)
        {
          this.RaiseNotifyPropertyChanging("Ricerca5");
          this.mRicerca5 = value;
          this.RaiseNotifyPropertyChanged("Ricerca5");
        }
      }
    }

    /// <summary>
    /// Ricerca6 ends this group of six.
    /// </summary>
    [DataMember]
    public TipoRicercaCRM Ricerca6
    {
      get
      {
        return this.mRicerca6;
      }

      set
      {
        if (this.mRicerca6 != value)
        {
          this.RaiseNotifyPropertyChanging("Ricerca6");
          this.mRicerca6 = value;
          this.RaiseNotifyPropertyChanged("Ricerca6");
        }
      }
    }


    /// <summary>
    /// TipoDocumento1 opens six TipologiaDocumento slots, each starting at that enum's zero value.
    /// </summary>
    [DataMember]
    public TipologiaDocumento TipoDocumento1
    {
      get
      {
        return this.mTipoDocumento1;
      }

      set
      {
        // Assigning a TipologiaDocumento equal to the stored one raises nothing, including the
        // zero value on a fresh entity.
        if (this.mTipoDocumento1 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoDocumento1");
          this.mTipoDocumento1 = value;
          this.RaiseNotifyPropertyChanged("TipoDocumento1");
        }
      }
    }

    [DataMember]
    public TipologiaDocumento TipoDocumento2
    {
      get
      {
        return this.mTipoDocumento2;
      }

      set
      {
        if (this.mTipoDocumento2 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoDocumento2");
          this.mTipoDocumento2 = value;
          this.RaiseNotifyPropertyChanged("TipoDocumento2");
        }
      }
    }

    [DataMember]
    public TipologiaDocumento TipoDocumento3
    {
      get
      {
        return this.mTipoDocumento3;
      }

      set
      {
        if (this.mTipoDocumento3 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoDocumento3");
          this.mTipoDocumento3 = value;
          this.RaiseNotifyPropertyChanged("TipoDocumento3");
        }
      }
    }

    [DataMember]
    public TipologiaDocumento TipoDocumento4
    {
      get
      {
        return this.mTipoDocumento4;
      }

      set
      {
        if (this.mTipoDocumento4 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoDocumento4");
          this.mTipoDocumento4 = value;
          this.RaiseNotifyPropertyChanged("TipoDocumento4");
        }
      }
    }

    [DataMember]
    public TipologiaDocumento TipoDocumento5
    {
      get
      {
        return this.mTipoDocumento5;
      }

      set
      {
        if (this.mTipoDocumento5 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoDocumento5");
          this.mTipoDocumento5 = value;
          this.RaiseNotifyPropertyChanged("TipoDocumento5");
        }
      }
    }

    /// <summary>
    /// TipoDocumento6 is the last document type slot.
    /// </summary>
    [DataMember]
    public TipologiaDocumento TipoDocumento6
    {
      get
      {
        return this.mTipoDocumento6;
      }

      set
      {
        if (this.mTipoDocumento6 != value)
        {
          this.RaiseNotifyPropertyChanging("TipoDocumento6");
          this.mTipoDocumento6 = value;
          this.RaiseNotifyPropertyChanged("TipoDocumento6");
        }
      }
    }


    /// <summary>
    /// Prodotto1 opens six string slots for the document filter, stored as given without lookup or
    /// trimming.
    /// </summary>
    [DataMember]
    public string Prodotto1
    {
      get
      {
        return this.mProdotto1;
      }

      set
      {
        // Leading or trailing spaces count in this comparison: "A1 " over "A1" is a change and
        // raises both events.
        if (this.mProdotto1 != value)
        {
          this.RaiseNotifyPropertyChanging("Prodotto1");
          this.mProdotto1 = value;
          this.RaiseNotifyPropertyChanged("Prodotto1");
        }
      }
    }

    [DataMember]
    public string Prodotto2
    {
      get
      {
        return this.mProdotto2;
      }

      set
      {
        if (this.mProdotto2 != value)
        {
          this.RaiseNotifyPropertyChanging("Prodotto2");
          this.mProdotto2 = value;
          this.RaiseNotifyPropertyChanged("Prodotto2");
        }
      }
    }

    [DataMember]
    public string Prodotto3
    {
      get
      {
        return this.mProdotto3;
      }

      set
      {
        if (this.mProdotto3 != value)
        {
          this.RaiseNotifyPropertyChanging("Prodotto3");
          this.mProdotto3 = value;
          this.RaiseNotifyPropertyChanged("Prodotto3");
        }
      }
    }

    [DataMember]
    public string Prodotto4
    {
      get
      {
        return this.mProdotto4;
      }

      set
      {
        if (this.mProdotto4 != value)
        {
          this.RaiseNotifyPropertyChanging("Prodotto4");
          this.mProdotto4 = value;
          this.RaiseNotifyPropertyChanged("Prodotto4");
        }
      }
    }

    [DataMember]
    public string Prodotto5
    {
      get
      {
        return this.mProdotto5;
      }

      set
      {
        if (this.mProdotto5 != value)
        {
          this.RaiseNotifyPropertyChanging("Prodotto5");
          this.mProdotto5 = value;
          this.RaiseNotifyPropertyChanged("Prodotto5");
        }
      }
    }

    /// <summary>
    /// Prodotto6 ends the product string slots.
    /// </summary>
    [DataMember]
    public string Prodotto6
    {
      get
      {
        return this.mProdotto6;
      }

      set
      {
        if (this.mProdotto6 != value)
        {
          this.RaiseNotifyPropertyChanging("Prodotto6");
          this.mProdotto6 = value;
          this.RaiseNotifyPropertyChanged("Prodotto6");
        }
      }
    }

    /// <summary>
    /// CategoriaMerceologica1 opens six more string slots with the same ordinal change test.
    /// </summary>
    [DataMember]
    public string CategoriaMerceologica1
    {
      get
      {
        return this.mCategoriaMerceologica1;
      }

      set
      {
        // Null over a stored code counts as a change, which is how a slot is cleared with
        // notification.
        if (this.mCategoriaMerceologica1 != value)
        {
          this.RaiseNotifyPropertyChanging("CategoriaMerceologica1");
          this.mCategoriaMerceologica1 = value;
          this.RaiseNotifyPropertyChanged("CategoriaMerceologica1");
        }
      }
    }

    [DataMember]
    public string CategoriaMerceologica2
    {
      get
      {
        return this.mCategoriaMerceologica2;
      }

      set
      {
        if (this.mCategoriaMerceologica2 != value)
        {
          this.RaiseNotifyPropertyChanging("CategoriaMerceologica2");
          this.mCategoriaMerceologica2 = value;
          this.RaiseNotifyPropertyChanged("CategoriaMerceologica2");
        }
      }
    }

    [DataMember]
    public string CategoriaMerceologica3
    {
      get
      {
        return this.mCategoriaMerceologica3;
      }

      set
      {
        if (this.mCategoriaMerceologica3 != value)
        {
          this.RaiseNotifyPropertyChanging("CategoriaMerceologica3");
          this.mCategoriaMerceologica3 = value;
          this.RaiseNotifyPropertyChanged("CategoriaMerceologica3");
        }
      }
    }

    [DataMember]
    public string CategoriaMerceologica4
    {
      get
      {
        return this.mCategoriaMerceologica4;
      }

      set
      {
        if (this.mCategoriaMerceologica4 != value)
        {
          this.RaiseNotifyPropertyChanging("CategoriaMerceologica4");
          this.mCategoriaMerceologica4 = value;
          this.RaiseNotifyPropertyChanged("CategoriaMerceologica4");
        }
      }
    }

    [DataMember]
    public string CategoriaMerceologica5
    {
      get
      {
        return this.mCategoriaMerceologica5;
      }

      set
      {
        if (this.mCategoriaMerceologica5 != value)
        {
          this.RaiseNotifyPropertyChanging("CategoriaMerceologica5");
          this.mCategoriaMerceologica5 = value;
          this.RaiseNotifyPropertyChanged("CategoriaMerceologica5");
        }
      }
    }

    /// <summary>
    /// CategoriaMerceologica6 ends this group.
    /// </summary>
    [DataMember]
    public string CategoriaMerceologica6
    {
      get
      {
        return this.mCategoriaMerceologica6;
      }

      set
      {
        if (this.mCategoriaMerceologica6 != value)
        {
          this.RaiseNotifyPropertyChanging("CategoriaMerceologica6");
          this.mCategoriaMerceologica6 = value;
          this.RaiseNotifyPropertyChanged("CategoriaMerceologica6");
        }
      }
    }


    /// <summary>
    /// CategoriaStatistica1 opens another six independent string slots.
    /// </summary>
    [DataMember]
    public string CategoriaStatistica1
    {
      get
      {
        return this.mCategoriaStatistica1;
      }

      set
      {
        // A different letter case counts as a different value, so "x" over "X" raises both events.
        if (this.mCategoriaStatistica1 != value)
        {
          this.RaiseNotifyPropertyChanging("CategoriaStatistica1");
          this.mCategoriaStatistica1 = value;
          this.RaiseNotifyPropertyChanged("CategoriaStatistica1");
        }
      }
    }

    [DataMember]
    public string CategoriaStatistica2
    {
      get
      {
        return this.mCategoriaStatistica2;
      }

      set
      {
        if (this.mCategoriaStatistica2 != value)
        {
          this.RaiseNotifyPropertyChanging("CategoriaStatistica2");
          this.mCategoriaStatistica2 = value;
          this.RaiseNotifyPropertyChanged("CategoriaStatistica2");
        }
      }
    }

    [DataMember]
    public string CategoriaStatistica3
    {
      get
      {
        return this.mCategoriaStatistica3;
      }

      set
      {
        if (this.mCategoriaStatistica3 != value)
        {
          this.RaiseNotifyPropertyChanging("CategoriaStatistica3");
          this.mCategoriaStatistica3 = value;
          this.RaiseNotifyPropertyChanged("CategoriaStatistica3");
        }
      }
    }

    [DataMember]
    public string CategoriaStatistica4
    {
      get
      {
        return this.mCategoriaStatistica4;
      }

      set
      {
        if (this.mCategoriaStatistica4 != value)
        {
          this.RaiseNotifyPropertyChanging("CategoriaStatistica4");
          this.mCategoriaStatistica4 = value;
          this.RaiseNotifyPropertyChanged("CategoriaStatistica4");
        }
      }
    }

    [DataMember]
    public string CategoriaStatistica5
    {
      get
      {
        return this.mCategoriaStatistica5;
      }

      set
      {
        if (this.mCategoriaStatistica5 != value)
        {
          this.RaiseNotifyPropertyChanging("CategoriaStatistica5");
          this.mCategoriaStatistica5 = value;
          this.RaiseNotifyPropertyChanged("CategoriaStatistica5");
        }
      }
    }

    /// <summary>
    /// CategoriaStatistica6 ends the group.
    /// </summary>
    [DataMember]
    public string CategoriaStatistica6
    {
      get
      {
        return this.mCategoriaStatistica6;
      }

      set
      {
        if (this.mCategoriaStatistica6 != value)
        {
          this.RaiseNotifyPropertyChanging("CategoriaStatistica6");
          this.mCategoriaStatistica6 = value;
          this.RaiseNotifyPropertyChanged("CategoriaStatistica6");
        }
      }
    }


    /// <summary>
    /// CondizionePagamento1 opens the last six string slots of the document filter.
    /// </summary>
    [DataMember]
    public string CondizionePagamento1
    {
      get
      {
        return this.mCondizionePagamento1;
      }

      set
      {
        // The same ordinal test applies here; an equal string from another source raises nothing.
        if (this.mCondizionePagamento1 != value)
        {
          this.RaiseNotifyPropertyChanging("CondizionePagamento1");
          this.mCondizionePagamento1 = value;
          this.RaiseNotifyPropertyChanged("CondizionePagamento1");
        }
      }
    }

    [DataMember]
    public string CondizionePagamento2
    {
      get
      {
        return this.mCondizionePagamento2;
      }

      set
      {
        if (this.mCondizionePagamento2 != value)
        {
          this.RaiseNotifyPropertyChanging("CondizionePagamento2");
          this.mCondizionePagamento2 = value;
          this.RaiseNotifyPropertyChanged("CondizionePagamento2");
        }
      }
    }

    [DataMember]
    public string CondizionePagamento3
    {
      get
      {
        return this.mCondizionePagamento3;
      }

      set
      {
        if (this.mCondizionePagamento3 != value)
        {
          this.RaiseNotifyPropertyChanging("CondizionePagamento3");
          this.mCondizionePagamento3 = value;
          this.RaiseNotifyPropertyChanged("CondizionePagamento3");
        }
      }
    }

    [DataMember]
    public string CondizionePagamento4
    {
      get
      {
        return this.mCondizionePagamento4;
      }

      set
      {
        if (this.mCondizionePagamento4 != value)
        {
          this.RaiseNotifyPropertyChanging("CondizionePagamento4");
          this.mCondizionePagamento4 = value;
          this.RaiseNotifyPropertyChanged("CondizionePagamento4");
        }
      }
    }

    [DataMember]
    public string CondizionePagamento5
    {
      get
      {
        return this.mCondizionePagamento5;
      }

      set
      {
        if (this.mCondizionePagamento5 != value)
        {
          this.RaiseNotifyPropertyChanging("CondizionePagamento5");
          this.mCondizionePagamento5 = value;
          this.RaiseNotifyPropertyChanged("CondizionePagamento5");
        }
      }
    }

    /// <summary>
    /// CondizionePagamento6 ends the string groups.
    /// </summary>
    [DataMember]
    public string CondizionePagamento6
    {
      get
      {
        return this.mCondizionePagamento6;
      }

      set
      {
        if (this.mCondizionePagamento6 != value)
        {
          this.RaiseNotifyPropertyChanging("CondizionePagamento6");
          this.mCondizionePagamento6 = value;
          this.RaiseNotifyPropertyChanged("CondizionePagamento6");
        }
      }
    }

    /// <summary>
    /// OperatoreFiltro1 opens six TipoRicercaDocumentoCRM slots, a type distinct from both
    /// OperatoreRicerca and Ricerca.
    /// </summary>
    [DataMember]
    public TipoRicercaDocumentoCRM OperatoreFiltro1
    {
      get
      {
        return this.mOperatoreFiltro1;
      }

      set
      {
        // An enum compare: only a different underlying value raises events, and no other slot is
        // touched.
        if (this.mOperatoreFiltro1 != value)
        {
          this.RaiseNotifyPropertyChanging("OperatoreFiltro1");
          this.mOperatoreFiltro1 = value;
          this.RaiseNotifyPropertyChanged("OperatoreFiltro1");
        }
      }
    }

    [DataMember]
    public TipoRicercaDocumentoCRM OperatoreFiltro2
    {
      get
      {
        return this.mOperatoreFiltro2;
      }

      set
      {
        if (this.mOperatoreFiltro2 != value)
        {
          this.RaiseNotifyPropertyChanging("OperatoreFiltro2");
          this.mOperatoreFiltro2 = value;
          this.RaiseNotifyPropertyChanged("OperatoreFiltro2");
        }
      }
    }

    [DataMember]
    public TipoRicercaDocumentoCRM OperatoreFiltro3
    {
      get
      {
        return this.mOperatoreFiltro3;
      }

      set
      {
        if (this.mOperatoreFiltro3 != value)
        {
          this.RaiseNotifyPropertyChanging("OperatoreFiltro3");
          this.mOperatoreFiltro3 = value;
          this.RaiseNotifyPropertyChanged("OperatoreFiltro3");
        }
      }
    }

    [DataMember]
    public TipoRicercaDocumentoCRM OperatoreFiltro4
    {
      get
      {
        return this.mOperatoreFiltro4;
      }

      set
      {
        if (this.mOperatoreFiltro4 != value)
        {
          this.RaiseNotifyPropertyChanging("OperatoreFiltro4");
          this.mOperatoreFiltro4 = value;
          this.RaiseNotifyPropertyChanged("OperatoreFiltro4");
        }
      }
    }

    [DataMember]
    public TipoRicercaDocumentoCRM OperatoreFiltro5
    {
      get
      {
        return this.mOperatoreFiltro5;
      }

      set
      {
        if (this.mOperatoreFiltro5 != value)
        {
          this.RaiseNotifyPropertyChanging("OperatoreFiltro5");
          this.mOperatoreFiltro5 = value;
          this.RaiseNotifyPropertyChanged("OperatoreFiltro5");
        }
      }
    }

    /// <summary>
    /// OperatoreFiltro6 ends the operator slots of the document filter.
    /// </summary>
    [DataMember]
    public TipoRicercaDocumentoCRM OperatoreFiltro6
    {
      get
      {
        return this.mOperatoreFiltro6;
      }

      set
      {
        if (this.mOperatoreFiltro6 != value)
        {
          this.RaiseNotifyPropertyChanging("OperatoreFiltro6");
          this.mOperatoreFiltro6 = value;
          this.RaiseNotifyPropertyChanged("OperatoreFiltro6");
        }
      }
    }


    /// <summary>
    /// ImportoDocumento1 opens six decimal amount slots with no sign or range check.
    /// </summary>
    [DataMember]
    public decimal ImportoDocumento1
    {
      get
      {
        return this.mImportoDocumento1;
      }

      set
      {
        // As with the numeric filter slots, 100m and 100.00m test equal, so the second assignment
        // raises nothing and the stored scale stays that of the earlier value.
        if (this.mImportoDocumento1 != value)
        {
          this.RaiseNotifyPropertyChanging("ImportoDocumento1");
          this.mImportoDocumento1 = value;
          this.RaiseNotifyPropertyChanged("ImportoDocumento1");
        }
      }
    }

    [DataMember]
    public decimal ImportoDocumento2
    {
      get
      {
        return this.mImportoDocumento2;
      }

      set
      {
        if (this.mImportoDocumento2 != value)
        {
          this.RaiseNotifyPropertyChanging("ImportoDocumento2");
          this.mImportoDocumento2 = value;
          this.RaiseNotifyPropertyChanged("ImportoDocumento2");
        }
      }
    }

    [DataMember]
    public decimal ImportoDocumento3
    {
      get
      {
        return this.mImportoDocumento3;
      }

      set
      {
        if (this.mImportoDocumento3 != value)
        {
          this.RaiseNotifyPropertyChanging("ImportoDocumento3");
          this.mImportoDocumento3 = value;
          this.RaiseNotifyPropertyChanged("ImportoDocumento3");
        }
      }
    }

    [DataMember]
    public decimal ImportoDocumento4
    {
      get
      {
        return this.mImportoDocumento4;
      }

      set
      {
        if (this.mImportoDocumento4 != value)
        {
          this.RaiseNotifyPropertyChanging("ImportoDocumento4");
          this.mImportoDocumento4 = value;
          this.RaiseNotifyPropertyChanged("ImportoDocumento4");
        }
      }
    }

    [DataMember]
    public decimal ImportoDocumento5
    {
      get
      {
        return this.mImportoDocumento5;
      }

      set
      {
        if (this.mImportoDocumento5 != value)
        {
          this.RaiseNotifyPropertyChanging("ImportoDocumento5");
          this.mImportoDocumento5 = value;
          this.RaiseNotifyPropertyChanged("ImportoDocumento5");
        }
      }
    }

    /// <summary>
    /// ImportoDocumento6 is the last amount slot; there is no seventh, matching the six-slot layout
    /// of the other document groups.
    /// </summary>
    [DataMember]
    public decimal ImportoDocumento6
    {
      get
      {
        return this.mImportoDocumento6;
      }

      set
      {
        if (this.mImportoDocumento6 != value)
        {
          this.RaiseNotifyPropertyChanging("ImportoDocumento6");
          this.mImportoDocumento6 = value;
          this.RaiseNotifyPropertyChanged("ImportoDocumento6");
        }
      }
    }

    /// <summary>
    /// Required is the only extra marker on this property; the setter below neither checks nor
    /// rejects null or an empty string.
    /// </summary>
    [DataMember]
    [Required]
    public string FincatoDefault
    {
      get
      {
        return this.mFincatoDefault;
      }

      set
      {
        // The same ordinal test as the other strings: null over "" is a change, so clearing
        // FincatoDefault raises both events.
        if (this.mFincatoDefault != value)
        {
          this.RaiseNotifyPropertyChanging("FincatoDefault");
          this.mFincatoDefault = value;
          this.RaiseNotifyPropertyChanged("FincatoDefault");
        }
      }
    }
    #endregion
  }
}
