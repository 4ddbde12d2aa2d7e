/*
 * Holds the filter and layout choices for a production-order list report as a serializable entity
 * that extends CategorieArticoliRptEntity. Each property keeps its value in a private field. When
 * a new value differs from the stored one, the setter raises a changing notification, writes the
 * field, then raises a changed notification. Attributes on the properties label each value for the
 * surrounding framework. They cover record-selection parameters on PRDDocTeste, PRDDocRighe or
 * MAGAnagraficaArticoli fields, formula parameters, input mappings, column names and dynamic date
 * defaults. FetchReportSource links the TipoStampa choice to one of two named report sources.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Produzione
{
  /// <summary>
  /// Elenco Ordini di Produzione Report Entity
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class ElencoOrdineProduzioneReportEntity : CategorieArticoliRptEntity
  {
    #region Fields
    /// <summary>
    /// Backing fields, one per property. In the code shown, each field is written only by its own
    /// property setter, so every write comes between that property's changing and changed
    /// notifications.
    /// </summary>
    private string mSottocommessa;
    private string mCommessa;
    private string mCausaleAnalitica;
    private string mProdottoFinitoDa;
    private string mProdottoFinitoA;
    private bool mConsideraRevisioni;
    private int mIdRevisioneProdottoFinito;
    /// <summary>
    /// DateTime fields hold DateTime.MinValue until a value is assigned; the DynamicDate attributes
    /// on the matching properties name FirstDayOfMonth and LastDayOfMonth as defaults.
    /// </summary>
    private DateTime mDataRegistrazioneDa;
    private DateTime mDataRegistrazioneA;
    private string mNumeroDocumentoDa;
    private string mNumeroDocumentoA;
    private string mClasseOrdine;
    private string mArticoloDa;
    private string mArticoloA;
    private string mDescrizione;
    private int mTipoArticoloProduzione;
    /// <summary>
    /// Enum-typed fields start at the enum's zero value, which is what StatoOrdine and TipoStampa
    /// return until they are set.
    /// </summary>
    private StatoChiusuraDocumentoReport mStatoOrdine;
    private int mPrelievoMateriali;
    private TipoStampaSinteticaDettagliata mTipoStampa;
    private bool mVisualizzazioneFasi;
    private bool mVisualizzazioneDettagli;
    // ReportEntity Base
    private bool mConsideraDateValidita;
    /// <summary>
    /// mConsideraDateValidita and mGestioneRevisioni back the two properties in the ReportEntity
    /// base region at the end of the class.
    /// </summary>
    private bool mGestioneRevisioni;
    #endregion

    #region Vaidazione, Popolamento, etc
    /// <summary>
    /// Verifica validità
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
    }

    /// <summary>
    /// Picks the active report layout when the property name passed in is TipoStampa; any other
    /// name leaves ReportSources.SelectedItem untouched. Sintetica selects the source keyed
    /// "ElencoOrdineProduzioneSintetica". Every other TipoStampa value selects
    /// "ElencoOrdineProduzioneDettagliata", including the enum's zero value unless that value is
    /// Sintetica. Both key strings must match entries held in ReportSources.
    /// </summary>
    protected override void FetchReportSource(string propertyName)
    {
      // An exact, case-sensitive string comparison against the literal name that the TipoStampa
      // setter raises; renaming either side breaks the link.
      if (propertyName == "TipoStampa")
      {
        if (TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
          this.ReportSources.SelectedItem = ReportSources["ElencoOrdineProduzioneSintetica"];
        else
          this.ReportSources.SelectedItem = ReportSources["ElencoOrdineProduzioneDettagliata"];
      }
    }
    #endregion

    #region Properties

    /// <summary>
    /// Restituisce o imposta il sottocommessa
    /// </summary>
    [DataMember]
    [DataParameter(Group = "RecordSelections", 
      TableName = "PRDDocTeste", FieldName = "CodSottoCommessa", 
      Operator = Operator.Between, IgnoreIfDefault = true)]
    public string Sottocommessa
    {
      // Sottocommessa and Commessa are single strings declared with Operator.Between on
      // PRDDocTeste fields, with IgnoreIfDefault set; a string's default is null.
      get { return mSottocommessa; }
      // The inequality guard means assigning the current value raises no notifications. Because
      // the changing event comes before the field is written, the getter still returns the old
      // value while it runs.
      set
      {
        if (mSottocommessa != value)
        {
          // The notification names are plain string literals and must match the property name
          // exactly; renaming a property without updating its strings would notify under the old
          // name.
          RaiseNotifyPropertyChanging("Sottocommessa");
          mSottocommessa = value;
          RaiseNotifyPropertyChanged("Sottocommessa");
        }
      }
    }

    /// <summary>
    /// Restituisce o imposta la commessa
    /// </summary>
    [DataMember]
    [DataParameter(Group = "RecordSelections", 
      TableName = "PRDDocTeste", FieldName = "CodCommessa", 
      Operator = Operator.Between, IgnoreIfDefault = true)]
    public string Commessa
    {
      get { return mCommessa; }
      set
      {
        if (mCommessa != value)
        {
          RaiseNotifyPropertyChanging("Commessa");
          mCommessa = value;
          RaiseNotifyPropertyChanged("Commessa");
        }
      }
    }

    /// <summary>
    /// Restituisce o imposta la causale analitica
    /// </summary>
    [DataMember]
    [DataParameter(Group = "RecordSelections", 
      FieldName = "CodCausaleAnaCom", TableName = "PRDDocTeste", 
      Operator = Operator.Equal, IgnoreIfDefault = true)]
    public string CausaleAnalitica
    {
      // CausaleAnalitica uses Operator.Equal on PRDDocTeste.CodCausaleAnaCom, where Commessa and
      // Sottocommessa use Operator.Between.
      get { return mCausaleAnalitica; }
      set
      {
        if (mCausaleAnalitica != value)
        {
          RaiseNotifyPropertyChanging("CausaleAnalitica");
          mCausaleAnalitica = value;
          RaiseNotifyPropertyChanged("CausaleAnalitica");
        }
      }
    }

    /// <summary>
    /// Restituisce o imposta il Prodotto Finito Da
		/// </summary>
    [DataMember]
    [MapInputProperty(SourcePropertyName="ProdottoFinito")]
    [StringLen(50)]
    public string ProdottoFinitoDa
    {
      // ProdottoFinitoDa and ProdottoFinitoA both name "ProdottoFinito" as their source property,
      // and each is limited by StringLen to 50.
      get { return mProdottoFinitoDa; }
      set
      {
        if (mProdottoFinitoDa != value)
        {
          RaiseNotifyPropertyChanging("ProdottoFinitoDa");
          mProdottoFinitoDa = value;
          RaiseNotifyPropertyChanged("ProdottoFinitoDa");
        }
      }
    }

    /// <summary>
    /// Restituisce o imposta il prodotto finito a
		/// </summary>
    [DataMember]
    [MapInputProperty(SourcePropertyName="ProdottoFinito")]
    [StringLen(50)]
    public string ProdottoFinitoA
    {
      get { return mProdottoFinitoA; }
      set
      {
        if (mProdottoFinitoA != value)
        {
          RaiseNotifyPropertyChanging("ProdottoFinitoA");
          mProdottoFinitoA = value;
          RaiseNotifyPropertyChanged("ProdottoFinitoA");
        }
      }
    }

    /// <summary>
    /// Restituisce o imposta il al considerare le revisioni
		/// </summary>
    [DataMember]
    [Column(Name="GestioneRevisioni")]
    public bool ConsideraRevisioni
    {
      // ConsideraRevisioni and GestioneRevisioni both carry Column(Name="GestioneRevisioni") but
      // keep separate fields, so the two values can differ.
      get { return mConsideraRevisioni; }
      set
      {
        if (mConsideraRevisioni != value)
        {
          RaiseNotifyPropertyChanging("ConsideraRevisioni");
          mConsideraRevisioni = value;
          RaiseNotifyPropertyChanged("ConsideraRevisioni");
        }
      }
    }

    /// <summary>
    /// Declared as a RecordSelections parameter on PRDDocTeste.IdRevisioneDistinta with
    /// Operator.Equal and IgnoreIfDefault. It is mapped from the input property
    /// IdRevisioneProdottoFinito and named column IdRevisioneDistinta; as an int it defaults to 0.
    /// </summary>
    [DataMember]
    [MapInputProperty(SourcePropertyName="IdRevisioneProdottoFinito")]
    [Column(Name="IdRevisioneDistinta")]
    [DataParameter(Group = "RecordSelections",
      TableName = "PRDDocTeste", FieldName = "IdRevisioneDistinta", 
      Operator = Operator.Equal, IgnoreIfDefault = true)]
    public int IdRevisioneProdottoFinito
    {
      get { return mIdRevisioneProdottoFinito; }
      set
      {
        if (mIdRevisioneProdottoFinito != value)
        {
          RaiseNotifyPropertyChanging("IdRevisioneProdottoFinito");
          mIdRevisioneProdottoFinito = value;
          RaiseNotifyPropertyChanged("IdRevisioneProdottoFinito");
        }
      }
    }

    /// <summary>
    /// Restituisce o imposta il data Registrazione Da
		/// </summary>
    [DataMember]
    [MapInputProperty(SourcePropertyName="DataRegistrazione")]
    [DynamicDate(DefaultValue=DynamicDateValues.FirstDayOfMonth)]
    public DateTime DataRegistrazioneDa
    {
      // DataRegistrazioneDa and DataRegistrazioneA share the source property DataRegistrazione,
      // and their DynamicDate defaults name the first and the last day of the month.
      get { return mDataRegistrazioneDa; }
      set
      {
        if (mDataRegistrazioneDa != value)
        {
          RaiseNotifyPropertyChanging("DataRegistrazioneDa");
          mDataRegistrazioneDa = value;
          RaiseNotifyPropertyChanged("DataRegistrazioneDa");
        }
      }
    }

    /// <summary>
    /// Restituisce o imposta il data Registrazione A
		/// </summary>
    [DataMember]
    [MapInputProperty(SourcePropertyName="DataRegistrazione")]
    [DynamicDate(DefaultValue=DynamicDateValues.LastDayOfMonth)]
    public DateTime DataRegistrazioneA
    {
      get { return mDataRegistrazioneA; }
      set
      {
        if (mDataRegistrazioneA != value)
        {
          RaiseNotifyPropertyChanging("DataRegistrazioneA");
          mDataRegistrazioneA = value;
          RaiseNotifyPropertyChanged("DataRegistrazioneA");
        }
      }
    }

    /// <summary>
    /// Restituisce o imposta il numero ordine Da
		/// </summary>
    [DataMember]
    [MapInputProperty(SourcePropertyName="NumeroDocumento")]
    [StringLen(20)]
    public string NumeroDocumentoDa
    {
      // NumeroDocumentoDa and NumeroDocumentoA share the source property NumeroDocumento and a
      // StringLen of 20.
      get { return mNumeroDocumentoDa; }
      set
      {
        if (mNumeroDocumentoDa != value)
        {
          RaiseNotifyPropertyChanging("NumeroDocumentoDa");
          mNumeroDocumentoDa = value;
          RaiseNotifyPropertyChanged("NumeroDocumentoDa");
        }
      }
    }

    /// <summary>
    /// Restituisce o imposta il numero ordine A
		/// </summary>
    [DataMember]
    [MapInputProperty(SourcePropertyName="NumeroDocumento")]
    [StringLen(20)]
    public string NumeroDocumentoA
    {
      get { return mNumeroDocumentoA; }
      set
      {
        if (mNumeroDocumentoA != value)
        {
          RaiseNotifyPropertyChanging("NumeroDocumentoA");
          mNumeroDocumentoA = value;
          RaiseNotifyPropertyChanged("NumeroDocumentoA");
        }
      }
    }

    /// <summary>
    /// Restituisce o imposta il classe
		/// </summary>
    [DataMember]
    [DataParameter(Group = "RecordSelections", 
      TableName = "PRDDocTeste", FieldName="CodClasse", 
      Operator = Operator.Equal, IgnoreIfDefault = true)]
    public string ClasseOrdine
    {
      // ClasseOrdine is declared as an Equal selection on PRDDocTeste.CodClasse with
      // IgnoreIfDefault.
      get { return mClasseOrdine; }
      set
      {
        if (mClasseOrdine != value)
        {
          RaiseNotifyPropertyChanging("ClasseOrdine");
          mClasseOrdine = value;
          RaiseNotifyPropertyChanged("ClasseOrdine");
        }
      }
    }

    /// <summary>
    /// Restituisce o imposta il articolo Da
		/// </summary>
    [DataMember]
    [StringLen(50)]
    public string ArticoloDa
    {
      // ArticoloDa and ArticoloA carry only DataMember and StringLen 50, with no selection or
      // mapping attribute.
      get { return mArticoloDa; }
      set
      {
        if (mArticoloDa != value)
        {
          RaiseNotifyPropertyChanging("ArticoloDa");
          mArticoloDa = value;
          RaiseNotifyPropertyChanged("ArticoloDa");
        }
      }
    }

    /// <summary>
    /// Restituisce o imposta il articolo A
		/// </summary>
    [DataMember]
    [StringLen(50)]
    public string ArticoloA
    {
      get { return mArticoloA; }
      set
      {
        if (mArticoloA != value)
        {
          RaiseNotifyPropertyChanging("ArticoloA");
          mArticoloA = value;
          RaiseNotifyPropertyChanged("ArticoloA");
        }
      }
    }

    /// <summary>
    /// Restituisce o imposta il descrizione
		/// </summary>
    [DataParameter(Group = "RecordSelections", 
      TableName = "PRDDocRighe", FieldName="Descrizione", 
      Operator = Operator.Equal, IgnoreIfDefault = true)]
    [StringLen(1024)]
    public string Descrizione
    {
      // Descrizione is the only property here without DataMember. Because the class is a
      // DataContract, DataContractSerializer leaves it out. It is also the only selection on
      // PRDDocRighe.
      get { return mDescrizione; }
      set
      {
        if (mDescrizione != value)
        {
          RaiseNotifyPropertyChanging("Descrizione");
          mDescrizione = value;
          RaiseNotifyPropertyChanged("Descrizione");
        }
      }
    }


    /// <summary>
    /// Tipo Materiale
    /// </summary>
    [DataMember]
    [DataParameter(Group = "RecordSelections",
      TableName = "MAGAnagraficaArticoli", FieldName = "TipoArticoloProduzione", Operator = Operator.Equal, IgnoreIfDefault = true)]
    public int TipoArticoloProduzione
    {
      // TipoArticoloProduzione is the one selection on MAGAnagraficaArticoli, with Operator.Equal
      // and IgnoreIfDefault; as an int it defaults to 0.
      get { return mTipoArticoloProduzione; }
      set
      {
        if (mTipoArticoloProduzione != value)
        {
          RaiseNotifyPropertyChanging("TipoArticoloProduzione");
          mTipoArticoloProduzione = value;
          RaiseNotifyPropertyChanged("TipoArticoloProduzione");
        }
      }
    }

    /// <summary>
    /// Stato dell'ordine
    /// </summary>
    [DataMember]
    public StatoChiusuraDocumentoReport StatoOrdine
    {
      // StatoOrdine and PrelievoMateriali carry only DataMember, with no selection or formula
      // attribute.
      get { return mStatoOrdine; }
      set
      {
        if (mStatoOrdine != value)
        {
          RaiseNotifyPropertyChanging("StatoOrdine");
          mStatoOrdine = value;
          RaiseNotifyPropertyChanged("StatoOrdine");
        }
      }
    }


    /// <summary>
    /// Restituisce o imposta se considerare le distinte che sono stati definiti per materiali consumati
    /// </summary>
    [DataMember]
    public int PrelievoMateriali
    {
      get { return mPrelievoMateriali; }
      set
      {
        if (mPrelievoMateriali != value)
        {
          RaiseNotifyPropertyChanging("PrelievoMateriali");
          mPrelievoMateriali = value;
          RaiseNotifyPropertyChanged("PrelievoMateriali");
        }
      }
    }


    /// <summary>
    /// Restituisce o imposta il tipo stampa
		/// </summary>
    [DataMember]
    public TipoStampaSinteticaDettagliata TipoStampa
    {
      get { return mTipoStampa; }
      set
      {
        if (mTipoStampa != value)
        {
          // The name raised here, "TipoStampa", is the one FetchReportSource compares against.
          RaiseNotifyPropertyChanging("TipoStampa");
          mTipoStampa = value;
          RaiseNotifyPropertyChanged("TipoStampa");
        }
      }
    }

    /// <summary>
    /// Declared in the Formulas group under the name VisualizzazioneFasi; VisualizzazioneDettagli
    /// below follows the same pattern under its own name.
    /// </summary>
    [DataMember]
    [DataParameter(Group = "Formulas", Name="VisualizzazioneFasi")]
    public bool VisualizzazioneFasi
    {
      get { return mVisualizzazioneFasi; }
      set
      {
        if (mVisualizzazioneFasi != value)
        {
          RaiseNotifyPropertyChanging("VisualizzazioneFasi");
          mVisualizzazioneFasi = value;
          RaiseNotifyPropertyChanged("VisualizzazioneFasi");
        }
      }
    }

    [DataMember]
    [DataParameter(Group = "Formulas", Name="VisualizzazioneDettagli")]
    public bool VisualizzazioneDettagli
    {
      get { return mVisualizzazioneDettagli; }
      set
      {
        if (mVisualizzazioneDettagli != value)
        {
          RaiseNotifyPropertyChanging("VisualizzazioneDettagli");
          mVisualizzazioneDettagli = value;
          RaiseNotifyPropertyChanged("VisualizzazioneDettagli");
        }
      }
    }
    #endregion

    #region ReportEntity base

    /// <summary>
    /// Declared in the LocationParameters group with no name, table or field given.
    /// </summary>
    [DataMember]
    [DataParameter(Group = "LocationParameters")]
    public bool ConsideraDateValidita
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
    /// Shares Column(Name="GestioneRevisioni") with ConsideraRevisioni and has no parameter
    /// attribute.
    /// </summary>
    [DataMember]
    [Column(Name = "GestioneRevisioni")]
    public bool GestioneRevisioni
    {
      get { return mGestioneRevisioni; }
      set
      {
        if (mGestioneRevisioni != value)
        {
          RaiseNotifyPropertyChanging("GestioneRevisioni");
          mGestioneRevisioni = value;
          RaiseNotifyPropertyChanged("GestioneRevisioni");
        }
      }
    }
    #endregion
  }


}
