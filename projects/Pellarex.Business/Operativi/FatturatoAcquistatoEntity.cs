/*
 * Base for report parameter entities that select documents by a year range, a month range and a
 * registration date range, with registry, category and area filters. TipoFamiglia can only be
 * assigned by subclasses. DaDataRegistrazionePrecedente and ADataRegistrazionePrecedente give the
 * same date range moved one year earlier. OnIsValid fills missing years from the application date,
 * warns about missing months and completes a one-sided date range. Values read before it runs may
 * therefore still hold zero years or an open range. Subclasses supply the four table names.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
  [DataContract(Namespace = "http://www.vendor.example/entity")]
  public abstract class FatturatoAcquistatoEntity : CategorieArticoliRptEntity
  {
    /// <summary>
    /// Backing fields start at C# defaults, so a year or month of zero means "not entered", which
    /// OnIsValid relies on.
    /// </summary>
    private int mAnnoDa;
    private int mAnnoA;
    private int mMeseDa;
    private int mMeseA;
    private DateTime mDaDataRegistrazione;
    private DateTime mADataRegistrazione;
    private int mAnagrafica;
    private string mRagioneSociale;
    private string mCategoriaAnagrafica;
    private string mArea;
    private bool mIncludiFattureNumerata;
    private bool mDecurtaCONAI;

    /// <summary>
    /// The lower bound moved back one year. DateTime.AddYears maps a leap day to the last day of
    /// February. The value is computed on each read, so it follows later changes to
    /// DaDataRegistrazione.
    /// </summary>
    public DateTime DaDataRegistrazionePrecedente => DaDataRegistrazione.AddYears(-1);
    /// <summary>
    /// The upper bound moved back one year in the same way.
    /// </summary>
    public DateTime ADataRegistrazionePrecedente => ADataRegistrazione.AddYears(-1);
    /// <summary>
    /// Tabella delle Teste dei Documenti.
    /// </summary>
    public abstract string TabellaTeste { get; }
    /// <summary>
    /// Tabella delle Righe dei Documenti.
    /// </summary>
    public abstract string TabellaRighe { get; }
    /// <summary>
    /// Tabella da abbinare alla Tabella Testa dei documenti.
    /// </summary>
    public abstract string TabellaCoda { get; }
    /// <summary>
    /// Tabella delle Anagrafiche.
    /// </summary>
    public abstract string TabellaAnagrafiche { get; }

    public FatturatoAcquistatoEntity() : base() { }

    /// <summary>
    /// Runs the base checks, then writes any defaults back through the setters, raising their
    /// notifications.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
      base.OnIsValid(messageList);

      // A zero upper year becomes the application year. This step runs first so that AnnoA is
      // never zero in the next step.
      if(AnnoA == 0)
      {
        AnnoA = UserContext.Current.DataApplicazione.Year;
      }
      if(AnnoDa == 0)
      {
        // The lower year follows the upper year only when the upper year is in the past. With
        // application year Y and AnnoA = Y-2, AnnoDa becomes Y-2; with AnnoA = Y+1 it becomes Y.
        if(AnnoA < UserContext.Current.DataApplicazione.Year)
        {
          AnnoDa = AnnoA;
        }
        else
        {
          AnnoDa = UserContext.Current.DataApplicazione.Year;
        }
      }
      // Months get no defaults: a zero in either one only adds a warning and leaves both values as
      // they are.
      if(MeseDa == 0 || MeseA == 0)
      {
        messageList.Add(new MessageItem("Inserire il mese per il periodo richiesto", -1, MessageType.Warning));
      }
      // Completes a one-sided date range from the application month, as in
      // ConsegnatoRicevutoEntity, but no order check on the resulting range follows here.
      if(DBHelper.IsNullDate(DaDataRegistrazione) && !DBHelper.IsNullDate(ADataRegistrazione))
      {
        DaDataRegistrazione = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione.Month, UserContext.Current.DataApplicazione.Year);
      }
      else if(!DBHelper.IsNullDate(DaDataRegistrazione) && DBHelper.IsNullDate(ADataRegistrazione))
      {
        ADataRegistrazione = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione.Month, UserContext.Current.DataApplicazione.Year);
      }
    }

    #region Helper di parametri ristampa
    /// <summary>
    /// Zero counts as not entered and is replaced in OnIsValid.
    /// </summary>
    [DataMember]
    [StringLen(4)]
    public int AnnoDa
    {
      get => mAnnoDa;
      set
      {
        if(mAnnoDa != value)
        {
          RaiseNotifyPropertyChanging(nameof(AnnoDa));
          mAnnoDa = value;
          RaiseNotifyPropertyChanged(nameof(AnnoDa));
        }
      }
    }
    [DataMember]
    [StringLen(4)]
    public int AnnoA
    {
      get => mAnnoA;
      set
      {
        if(mAnnoA != value)
        {
          RaiseNotifyPropertyChanging(nameof(AnnoA));
          mAnnoA = value;
          RaiseNotifyPropertyChanged(nameof(AnnoA));
        }
      }
    }
    /// <summary>
    /// Zero counts as missing and makes OnIsValid add a warning.
    /// </summary>
    [DataMember]
    public int MeseDa
    {
      get => mMeseDa;
      set
      {
        if(mMeseDa != value)
        {
          RaiseNotifyPropertyChanging(nameof(MeseDa));
          mMeseDa = value;
          RaiseNotifyPropertyChanged(nameof(MeseDa));
        }
      }
    }
    [DataMember]
    public int MeseA
    {
      get => mMeseA;
      set
      {
        if(mMeseA != value)
        {
          RaiseNotifyPropertyChanging(nameof(MeseA));
          mMeseA = value;
          RaiseNotifyPropertyChanged(nameof(MeseA));
        }
      }
    }
    /// <summary>
    /// Unlike Anagrafica, CategoriaAnagrafica and Area, the date bounds have no DataParameter
    /// mapping. DynamicDate names MinDate as the default here and MaxDate for the upper bound.
    /// </summary>
    [DataMember]
    [DynamicDate(DefaultValue = DynamicDateValues.MinDate)]
    public DateTime DaDataRegistrazione
    {
      get => mDaDataRegistrazione;
      set
      {
        if(mDaDataRegistrazione != value)
        {
          RaiseNotifyPropertyChanging(nameof(DaDataRegistrazione));
          mDaDataRegistrazione = value;
          RaiseNotifyPropertyChanged(nameof(DaDataRegistrazione));
        }
      }
    }
    [DataMember]
    [DynamicDate(DefaultValue = DynamicDateValues.MaxDate)]
    public DateTime ADataRegistrazione
    {
      get => mADataRegistrazione;
      set
      {
        if(mADataRegistrazione != value)
        {
          RaiseNotifyPropertyChanging(nameof(ADataRegistrazione));
          mADataRegistrazione = value;
          RaiseNotifyPropertyChanged(nameof(ADataRegistrazione));
        }
      }
    }
    /// <summary>
    /// Filters TESTA.IdAnagrafica by equality. Zero, the int default, is the value IgnoreIfDefault
    /// refers to.
    /// </summary>
    [DataMember]
    [DataParameter(Group = DataParameter.RecordSelectionsGroup
      , TableName = "TESTA", FieldName = "IdAnagrafica", Operator = Operator.Equal
      , IgnoreIfDefault = true)]
    public int Anagrafica
    {
      get => mAnagrafica;
      set
      {
        if(mAnagrafica != value)
        {
          RaiseNotifyPropertyChanging(nameof(Anagrafica));
          mAnagrafica = value;
          RaiseNotifyPropertyChanged(nameof(Anagrafica));
        }
      }
    }
    [DataMember]
    [StringLen(80)]
    public string RagioneSociale
    {
      get => mRagioneSociale;
      set
      {
        if(mRagioneSociale != value)
        {
          RaiseNotifyPropertyChanging(nameof(RagioneSociale));
          mRagioneSociale = value;
          RaiseNotifyPropertyChanged(nameof(RagioneSociale));
        }
      }
    }
    /// <summary>
    /// The category filter reads CodCatCliente from the ANAGRAFICACLIENTI alias.
    /// </summary>
    [DataMember]
    [StringLen(10)]
    [DataParameter(Group = DataParameter.RecordSelectionsGroup
      , TableName = "ANAGRAFICACLIENTI", FieldName = "CodCatCliente"
      , Operator = Operator.Equal, IgnoreIfDefault = true)]
    public string CategoriaAnagrafica
    {
      get => mCategoriaAnagrafica;
      set
      {
        if(mCategoriaAnagrafica != value)
        {
          RaiseNotifyPropertyChanging(nameof(CategoriaAnagrafica));
          mCategoriaAnagrafica = value;
          RaiseNotifyPropertyChanged(nameof(CategoriaAnagrafica));
        }
      }
    }
    [DataMember]
    [StringLen(10)]
    [DataParameter(Group = DataParameter.RecordSelectionsGroup
      , TableName = "TESTA", FieldName = "CodArea"
      , Operator = Operator.Equal, IgnoreIfDefault = true)]
    public string Area
    {
      get => mArea;
      set
      {
        if(mArea != value)
        {
          RaiseNotifyPropertyChanging(nameof(Area));
          mArea = value;
          RaiseNotifyPropertyChanged(nameof(Area));
        }
      }
    }
    /// <summary>
    /// This flag and DecurtaCONAI have no filter mapping; they are only stored and serialized here.
    /// </summary>
    [DataMember]
    public bool IncludiFattureNumerata
    {
      get => mIncludiFattureNumerata;
      set
      {
        if(mIncludiFattureNumerata != value)
        {
          RaiseNotifyPropertyChanging(nameof(IncludiFattureNumerata));
          mIncludiFattureNumerata = value;
          RaiseNotifyPropertyChanged(nameof(IncludiFattureNumerata));
        }
      }
    }
    [DataMember]
    public bool DecurtaCONAI
    {
      get => mDecurtaCONAI;
      set
      {
        if(mDecurtaCONAI != value)
        {
          RaiseNotifyPropertyChanging(nameof(DecurtaCONAI));
          mDecurtaCONAI = value;
          RaiseNotifyPropertyChanged(nameof(DecurtaCONAI));
        }
      }
    }
    /// <summary>
    /// The setter is protected, so only subclasses assign it. FatturatoAcquistatoAziendaEntity and
    /// FatturatoAcquistatoCliForEntity set it in their constructors, while
    /// FatturatoAcquistatoProdottoEntity leaves the enum default.
    /// </summary>
    [DataMember]
    public Enum.TipoFamigliaDocumento TipoFamiglia { get; protected set; }
    #endregion
  }
}
