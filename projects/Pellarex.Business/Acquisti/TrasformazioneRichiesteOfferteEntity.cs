/*
 * Holds the filters, options and working data for transforming documents whose source and
 * destination types are fixed to OffertaFornitore and OrdineAFornitore; the constructor also turns
 * IsFatturazione off. Most filter properties are tagged with the Filtri group, while
 * RegistraMagazzino sits in Selezioni and is kept in step with the transformation criteria by the
 * two overrides at the end. GetEntityStates names five states, from Filtri to Esito.
 * GeneraParametriDettagli copies a result row's identity, quantity, unit, causale, deposito, lotti
 * and matricole settings into a new ParametriDettagli.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;

namespace Pellarex.Acquisti
{
  [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
  public class TrasformazioneRichiesteOfferteEntity : DocumentMorphingEntity
  {
    /// <summary>
    /// Backing fields start at their type defaults: bools false, shorts 0, DateTimes
    /// DateTime.MinValue and reference fields null; mDatiModificabili is never created here, so
    /// DatiModificabili is null until a caller assigns a list.
    /// </summary>
    bool mConsideraOfferteValide;
    System.DateTime mDataPresuntaConsegnaDa;
    System.DateTime mDataPresuntaConsegnaA;
    string mArticoloDa;
    string mArticoloA;
    string mDescrizione;
    string mClasseOrdine;
    string mClasseOfferta;
    short mStatoOrdine;
    short mStatoOfferta;
    bool mRegistraMagazzino;
    System.Collections.Generic.List<DocumentMorphingDatiModificabili> mDatiModificabili;
    TempTable mDocumentMorphingDocumenti;
    System.DateTime mDataRegistrazioneInput;

    /// <summary>
    /// IsFatturazione is set after the base constructor has run, so false replaces any value the
    /// base assigns.
    /// </summary>
    public TrasformazioneRichiesteOfferteEntity() : base()
    {
      IsFatturazione = false;
    }

    /// <summary>
    /// Auto-property: unlike the notifying properties below, assigning it raises no change events.
    /// </summary>
    [System.Runtime.Serialization.DataMemberAttribute]
    public string DatiCreazioneDocumentoTrasformazione
    {
      get;
      set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    [Pellarex.EstroAF.DataParameterAttribute(Group = "Filtri", Name = ParameterConstants.NameConsideraOfferteValide)]
    public bool ConsideraOfferteValide
    {
      get
      {
        return this.mConsideraOfferteValide;
      }
      set
      {
        if ((this.mConsideraOfferteValide != value))
        {
          this.RaiseNotifyPropertyChanging("ConsideraOfferteValide");
          this.mConsideraOfferteValide = value;
          this.RaiseNotifyPropertyChanged("ConsideraOfferteValide");
        }
      }
    }

    /// <summary>
    /// The getter always returns OffertaFornitore and the empty setter discards any value, so
    /// binding or deserialization cannot change the source type; GeneraParametriDettagli uses this
    /// value for both TipoFamiglia and TipoDocumento.
    /// </summary>
    [System.Runtime.Serialization.DataMemberAttribute()]
    [Pellarex.EstroAF.DataParameterAttribute(Group = "Filtri", Name = "TipoDocumento")]
    public override Pellarex.Enum.TipologiaDocumento TipoDocumentoOrigine
    {
      get { return Pellarex.Enum.TipologiaDocumento.OffertaFornitore; }
      set { }
    }

    /// <summary>
    /// Fixed in the same way: reads always yield OrdineAFornitore and writes are ignored.
    /// </summary>
    [System.Runtime.Serialization.DataMemberAttribute()]
    [Pellarex.EstroAF.DataParameterAttribute(Group = "Filtri", Name = "TipoDocumentoDestinazione")]
    public override Pellarex.Enum.TipologiaDocumento TipoDocumentoDestinazione
    {
      get { return Pellarex.Enum.TipologiaDocumento.OrdineAFornitore; }
      set { }
    }

    /// <summary>
    /// Lower bound of the date filter; DateTime equality compares ticks only, so assigning the same
    /// instant with a different Kind raises no events, and nothing here checks that it precedes
    /// DataPresuntaConsegnaA.
    /// </summary>
    [System.Runtime.Serialization.DataMemberAttribute()]
    [Pellarex.EstroAF.DynamicDateAttribute(DefaultValue = default(Pellarex.EstroAF.DynamicDateValues))]
    [Pellarex.EstroAF.DataParameterAttribute(Group = "Filtri", Name = ParameterConstants.NameDataPresuntaConsegnaDa)]
    public System.DateTime DataPresuntaConsegnaDa
    {
      get
      {
        return this.mDataPresuntaConsegnaDa;
      }
      set
      {
        if ((this.mDataPresuntaConsegnaDa != value))
        {
          this.RaiseNotifyPropertyChanging("DataPresuntaConsegnaDa");
          this.mDataPresuntaConsegnaDa = value;
          this.RaiseNotifyPropertyChanged("DataPresuntaConsegnaDa");
        }
      }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    [Pellarex.EstroAF.DynamicDateAttribute(DefaultValue = default(Pellarex.EstroAF.DynamicDateValues))]
    [Pellarex.EstroAF.DataParameterAttribute(Group = "Filtri", Name = ParameterConstants.NameDataPresuntaConsegnaA)]
    public System.DateTime DataPresuntaConsegnaA
    {
      get
      {
        return this.mDataPresuntaConsegnaA;
      }
      set
      {
        if ((this.mDataPresuntaConsegnaA != value))
        {
          this.RaiseNotifyPropertyChanging("DataPresuntaConsegnaA");
          this.mDataPresuntaConsegnaA = value;
          this.RaiseNotifyPropertyChanged("DataPresuntaConsegnaA");
        }
      }
    }

    /// <summary>
    /// ArticoloDa and ArticoloA carry a string length of 50 but, unlike the neighbouring filters,
    /// no DataParameterAttribute; neither setter checks length or order.
    /// </summary>
    [System.Runtime.Serialization.DataMemberAttribute()]
    [Pellarex.EstroAF.StringLenAttribute(50)]
    public string ArticoloDa
    {
      get
      {
        return this.mArticoloDa;
      }
      set
      {
        if ((this.mArticoloDa != value))
        {
          this.RaiseNotifyPropertyChanging("ArticoloDa");
          this.mArticoloDa = value;
          this.RaiseNotifyPropertyChanged("ArticoloDa");
        }
      }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    [Pellarex.EstroAF.StringLenAttribute(50)]
    public string ArticoloA
    {
      get
      {
        return this.mArticoloA;
      }
      set
      {
        if ((this.mArticoloA != value))
        {
          this.RaiseNotifyPropertyChanging("ArticoloA");
          this.mArticoloA = value;
          this.RaiseNotifyPropertyChanged("ArticoloA");
        }
      }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    [Pellarex.EstroAF.StringLenAttribute(1024)]
    [Pellarex.EstroAF.DataParameterAttribute(Group = "Filtri", Name = ParameterConstants.MasterTableName)]
    public string Descrizione
    {
      get
      {
        return this.mDescrizione;
      }
      set
      {
        if ((this.mDescrizione != value))
        {
          this.RaiseNotifyPropertyChanging("Descrizione");
          this.mDescrizione = value;
          this.RaiseNotifyPropertyChanged("Descrizione");
        }
      }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    [Pellarex.EstroAF.StringLenAttribute(10)]
    [Pellarex.EstroAF.DataParameterAttribute(Group = "Filtri", Name = ParameterConstants.MasterTableName)]
    public string ClasseOrdine
    {
      get
      {
        return this.mClasseOrdine;
      }
      set
      {
        if ((this.mClasseOrdine != value))
        {
          this.RaiseNotifyPropertyChanging("ClasseOrdine");
          this.mClasseOrdine = value;
          this.RaiseNotifyPropertyChanged("ClasseOrdine");
        }
      }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    [Pellarex.EstroAF.StringLenAttribute(10)]
    [Pellarex.EstroAF.DataParameterAttribute(Group = "Filtri", Name = ParameterConstants.MasterTableName)]
    public string ClasseOfferta
    {
      get
      {
        return this.mClasseOfferta;
      }
      set
      {
        if ((this.mClasseOfferta != value))
        {
          this.RaiseNotifyPropertyChanging("ClasseOfferta");
          this.mClasseOfferta = value;
          this.RaiseNotifyPropertyChanged("ClasseOfferta");
        }
      }
    }

    /// <summary>
    /// A short that stays 0 until a filter value is assigned, like StatoOfferta below.
    /// </summary>
    [System.Runtime.Serialization.DataMemberAttribute()]
    [Pellarex.EstroAF.DataParameterAttribute(Group = "Filtri", Name = ParameterConstants.MasterTableName)]
    public short StatoOrdine
    {
      get
      {
        return this.mStatoOrdine;
      }
      set
      {
        if ((this.mStatoOrdine != value))
        {
          this.RaiseNotifyPropertyChanging("StatoOrdine");
          this.mStatoOrdine = value;
          this.RaiseNotifyPropertyChanged("StatoOrdine");
        }
      }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    [Pellarex.EstroAF.DataParameterAttribute(Group = "Filtri", Name = ParameterConstants.MasterTableName)]
    public short StatoOfferta
    {
      get
      {
        return this.mStatoOfferta;
      }
      set
      {
        if ((this.mStatoOfferta != value))
        {
          this.RaiseNotifyPropertyChanging("StatoOfferta");
          this.mStatoOfferta = value;
          this.RaiseNotifyPropertyChanged("StatoOfferta");
        }
      }
    }

    /// <summary>
    /// Belongs to the Selezioni group rather than Filtri; SetCriteriTraformazione can overwrite it
    /// from the criteria, and CreaListaCriteriTrasformazione copies it into the first criteria
    /// entry.
    /// </summary>
    [System.Runtime.Serialization.DataMemberAttribute()]
    [Pellarex.EstroAF.DataParameterAttribute(Group = "Selezioni", Name = ParameterConstants.NameRegistraMagazzino)]
    public bool RegistraMagazzino
    {
      get
      {
        return this.mRegistraMagazzino;
      }
      set
      {
        if ((this.mRegistraMagazzino != value))
        {
          this.RaiseNotifyPropertyChanging("RegistraMagazzino");
          this.mRegistraMagazzino = value;
          this.RaiseNotifyPropertyChanged("RegistraMagazzino");
        }
      }
    }

    /// <summary>
    /// The setter stores the list reference directly and raises no notifications, so replacing the
    /// list, or changing its contents, is invisible to property-change listeners.
    /// </summary>
    [System.Runtime.Serialization.DataMemberAttribute()]
    public List<DocumentMorphingDatiModificabili> DatiModificabili
    {
      get
      {
        return this.mDatiModificabili;
      }
      set
      {
        this.mDatiModificabili = value;
      }
    }

    /// <summary>
    /// The cast to object makes this a reference comparison: assigning a different TempTable
    /// instance always raises events even if its content matches, while mutating the current
    /// instance raises none.
    /// </summary>
    [System.Runtime.Serialization.DataMemberAttribute()]
    public Pellarex.EstroAF.TempTable DocumentMorphingDocumenti
    {
      get
      {
        return this.mDocumentMorphingDocumenti;
      }
      set
      {
        if (((object)this.mDocumentMorphingDocumenti != (object)value))
        {
          this.RaiseNotifyPropertyChanging("DocumentMorphingDocumenti");
          this.mDocumentMorphingDocumenti = value;
          this.RaiseNotifyPropertyChanged("DocumentMorphingDocumenti");
        }
      }
    }

    /// <summary>
    /// Kept apart from the DataRegistrazione property that GeneraParametriDettagli reads; that
    /// method never uses this value.
    /// </summary>
    [System.Runtime.Serialization.DataMemberAttribute()]
    [Pellarex.EstroAF.NoTemplateAttribute]
    public System.DateTime DataRegistrazioneInput
    {
      get
      {
        return this.mDataRegistrazioneInput;
      }
      set
      {
        if ((this.mDataRegistrazioneInput != value))
        {
          this.RaiseNotifyPropertyChanging("DataRegistrazioneInput");
          this.mDataRegistrazioneInput = value;
          this.RaiseNotifyPropertyChanged("DataRegistrazioneInput");
        }
      }
    }

    /// <summary>
    /// Returns a new list on each call, in the order Filtri, Selezione, Simulazione,
    /// ListaControllo, Esito, so a caller may modify it without affecting later calls.
    /// </summary>
    protected override List<string> GetEntityStates()
    {
      return new List<string>(new string[] { "Filtri", "Selezione", "Simulazione", "ListaControllo", "Esito" });
    }

    /// <summary>
    /// Builds detail parameters for one morphing result row; a null argument, or a result whose
    /// RigaDocumento is null, throws NullReferenceException at the first member access.
    /// </summary>
    public ParametriDettagli GeneraParametriDettagli(RigaDocumentoMorphingResult rigaDocumentoMorphingResult)
    {
      var parametriDettagli = new ParametriDettagli();
      var rigaDocumentoBase = rigaDocumentoMorphingResult.RigaDocumento;

      parametriDettagli.DettagliMovimentazione = rigaDocumentoMorphingResult.DettagliMovimentazione;
      // The parameters are flagged editable and as coming from both morphing and import;
      // TipoFamiglia is derived from the fixed source type OffertaFornitore.
      parametriDettagli.IsReadOnly = false;
      parametriDettagli.TipoFamiglia = Pellarex.Common.UtilityGestionale.TipoFamiglia(TipoDocumentoOrigine);
      parametriDettagli.FromMorphing = true;
      parametriDettagli.FromImportazione = true;

      // TipoDocumento is the source type, not the destination OrdineAFornitore, and
      // DataRegistrazione is the entity's own date rather than one taken from the row.
      parametriDettagli.TipoDocumento = TipoDocumentoOrigine;
      // Identity, quantity, unit and conversion data come straight from the base row; no
      // conversion between Quantita and QuantitaBase is done here.
      parametriDettagli.IdDocumento = rigaDocumentoBase.IdDocumento;
      parametriDettagli.DataRegistrazione = DataRegistrazione;
      parametriDettagli.IdRiga = rigaDocumentoBase.IdRiga;
      parametriDettagli.Articolo = rigaDocumentoBase.Articolo;
      parametriDettagli.Quantita = rigaDocumentoBase.Quantita;
      parametriDettagli.QuantitaBase = rigaDocumentoBase.QuantitaBase;
      parametriDettagli.FattoreConversione = rigaDocumentoBase.FattoreConversione;
      parametriDettagli.FattoreConversioneVariabile = rigaDocumentoBase.FattoreConversioneVariabile;
      parametriDettagli.UnitaMisura = rigaDocumentoBase.UnitaMisura;
      parametriDettagli.UnitaMisuraBase = rigaDocumentoBase.UnitaMisuraBase;

      parametriDettagli.ValoreUnitario = rigaDocumentoBase.ValoreUnitario;

      // The two causale and deposito slots are copied pairwise, Causale1 with Deposito1 and
      // Causale2 with Deposito2, each with its own flags, so the second slot is copied even when
      // the row leaves it empty.
      parametriDettagli.Causale1 = rigaDocumentoBase.Causale1;
      parametriDettagli.Causale1_MovimentoDaDepositoADeposito = rigaDocumentoBase.Causale1_MovimentoDaDepositoADeposito;
      parametriDettagli.Causale1_FlagQtaDisponibile = rigaDocumentoBase.Causale1_FlagQtaDisponibile;

      parametriDettagli.Deposito1 = rigaDocumentoBase.Deposito1;
      parametriDettagli.Deposito1_GestisceUbicazioni = rigaDocumentoBase.Deposito1_GestisceUbicazioni;
      parametriDettagli.Deposito1_NumeroCoordinate = rigaDocumentoBase.Deposito1_NumeroCoordinate;

      parametriDettagli.Causale2 = rigaDocumentoBase.Causale2;
      parametriDettagli.Causale2_MovimentoDaDepositoADeposito = rigaDocumentoBase.Causale2_MovimentoDaDepositoADeposito;
      parametriDettagli.Causale2_FlagQtaDisponibile = rigaDocumentoBase.Causale2_FlagQtaDisponibile;

      parametriDettagli.Deposito2 = rigaDocumentoBase.Deposito2;
      parametriDettagli.Deposito2_GestisceUbicazioni = rigaDocumentoBase.Deposito2_GestisceUbicazioni;
      parametriDettagli.Deposito2_NumeroCoordinate = rigaDocumentoBase.Deposito2_NumeroCoordinate;

      // Lotti and matricole flags and numbering classes are copied as they are, including whether
      // codes are generated before saving and whether an external matricola is required.
      parametriDettagli.GestitoLotti = rigaDocumentoBase.GestitoLotti;
      parametriDettagli.LottiAutomatici = rigaDocumentoBase.LottiAutomatici;
      parametriDettagli.GeneraCodiceLottoPreSalvataggio = rigaDocumentoBase.GeneraCodiceLottoPreSalvataggio;
      parametriDettagli.ClasseNumerazioneLotti = rigaDocumentoBase.ClasseNumerazioneLotti;

      parametriDettagli.GestitoMatricole = rigaDocumentoBase.GestitoMatricole;
      parametriDettagli.MatricoleAutomatiche = rigaDocumentoBase.MatricoleAutomatiche;
      parametriDettagli.GeneraCodiceMatricolaPreSalvataggio = rigaDocumentoBase.GeneraCodiceMatricolaPreSalvataggio;
      parametriDettagli.ClasseNumerazioneMatricole = rigaDocumentoBase.ClasseNumerazioneMatricole;
      parametriDettagli.MatricolaEsterna = rigaDocumentoBase.MatricolaEsterna;
      parametriDettagli.MatricolaEsternaObbligatoria = rigaDocumentoBase.MatricolaEsternaObbligatoria;

      return parametriDettagli;
    }

    /// <summary>
    /// The base method runs first, so when applicaDefault is true this assignment comes last and
    /// wins; when it is false RegistraMagazzino keeps its current value.
    /// </summary>
    public override void  SetCriteriTraformazione(CriteriTrasformazione criteriTrasformazione, bool applicaDefault)
    {
      base.SetCriteriTraformazione(criteriTrasformazione, applicaDefault);

      if (applicaDefault)
        RegistraMagazzino = criteriTrasformazione.RegistraMagazzino;
    }

    /// <summary>
    /// The base call has to build CriteriTrasformazioneInfoList first; the current
    /// RegistraMagazzino is then written only into the entry at index 0, so the list must hold at
    /// least one entry after the base call, and any later entries keep their own value.
    /// </summary>
    public override void CreaListaCriteriTrasformazione()
    {
      base.CreaListaCriteriTrasformazione();
      CriteriTrasformazioneInfoList[0].RegistraMagazzino = RegistraMagazzino;
    }
  }
}
