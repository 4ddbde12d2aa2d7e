using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


#pragma warning disable 1591

namespace Pellarex.Vendite
{
	#region Code 
/// <summary>
/// Entità relativa alla generazione di uno o più documenti dalle packing list.  
/// </summary> 
	#endregion 
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class GenerazioneDocumentiDaPackingListEntity : AbstractWizardEntity
	{
        #region campi privati

        private int mCriterioTrasformazione;

		private Pellarex.Enum.TipologiaDocumento mTipoDocumentoDestinazione;

		private int mIdAnagrafica;

		private string mProprietaOrigine;

		private string mProprietaDestinazione;

		private string mClasseNumerazioneDestinazione;

		private System.DateTime mDataRegistrazioneA;

		private System.DateTime mDataRegistrazioneDa;

		private System.DateTime mDataDocumentoDa;

		private System.DateTime mDataDocumentoA;

		private string mNumeroDocumentoDa;

		private string mNumeroDocumentoA;

		private string mNumeroOrdineDa;

		private string mNumeroOrdineA;

		private System.DateTime mDataOrdineA;

		private System.DateTime mDataOrdineDa;

		private int mOrdinamento;

		private System.DateTime mDataDocumento;

		private System.DateTime mDataRegistrazione;

		private bool mRiferimentoNumerazione;

		private bool mGeneraDocumento;

		private bool mNumeraDocumento;

		private bool mRegistraDocumento;

		private bool mRegistraMagazzino;

		private bool mStampaDocumento;

		private bool mWarningBloccanti;

		private string mTipologiaFatturazione;

		private bool mIncludiClienteFidoBloccato;

		private string mClassePackingList;

		private string mArticoloDa;

		private string mArticoloA;

		private string mDescrizione;

		private string mCategoriaCliente;

		private int mVettore;

		private decimal mNumeroRigheOrdine;

		private bool mConsideraNoteDocumento;

		private bool mCollegaNote;

		private bool mInserisciRigaNota;

		private Pellarex.EstroAF.TempTable mDocumentMorphingDocumenti;

		private Pellarex.EstroAF.TempTable mPackingListColli;

		private List<GenerazineDocumentiDaPackingListDatiModificabili> mDatiModificabili;

		private bool mGeneraCommentoAutomatico;

		private Pellarex.EstroAF.TempTable mTabelleLinkEvasioneDocumenti;

		private Pellarex.EstroAF.TempTable1N mSimulazione;

		private Pellarex.EstroAF.TempTable mListaControlloPositivo;

		private Pellarex.EstroAF.TempTable1N mListaControlloNegativo;

		private bool mListaControllo;

		private Pellarex.EstroAF.TempTable mEsitoPositivo;

		private Pellarex.EstroAF.TempTable1N mEsitoNegativo;

		private string mClasseNumerazioneInput;

		private string mProprietaInput;

		private System.DateTime mDataDocumentoInput;

		private string mAspettoInput;

		private string mPortoInput;

		private string mCausaleTrasportoInput;

		private string mOraTrasportoInput;

		private System.DateTime mDataTrasportoInput;

		private string mTrasportoInput;

		private int mIndirizzoSpedizioneMerceInput;

		private int mVettore1Input;

		private int mVettore2Input;

		private int mVettore3Input;

		private int mTotaleNumeroColliInput;

		private decimal mTotalePesoNettoInput;

		private decimal mTotalePesoLordoInput;

		private decimal mTotaleCubaggioInput;

		private bool mCalcoloImballaggioAutomaticoInput; 

		#endregion		
	
		#region Constructors
		/// <summary>
		/// Fields start at CLR defaults: dates at DateTime.MinValue, strings, lists and tables
		/// null, numbers zero and flags false. CriteriTrasformazioneInfoList stays null until
		/// CreaListaCriteriTrasformazione runs. DataContract deserialization does not call this
		/// constructor, so nothing placed here would run for deserialized instances.
		/// </summary>
		public GenerazioneDocumentiDaPackingListEntity() {}
		#endregion

	    #region proprietà   
/// <summary>
/// Abilita la funzionalità di gestione del destinatario di primo e secondo livello.
/// </summary>   
/// <value>Restituisce il valore della proprietà.</value>  
[DataMember]
public bool AbilitaGestioneDestini { get; set; }
/// <summary>
/// Identifica un flusso di lavoro di fatturazione.
/// </summary>   
/// <value>Restituisce il valore della proprietà.</value>  
[DataMember]
public bool IsFatturazione { get; set; }
/// <summary>
/// Indica se riricalcolare il documento
/// </summary>   
/// <value>Restituisce il valore della proprietà.</value>  
[DataMember]
public bool DaRicalcolare { get; set; }
/// <summary>
/// Indica se attivo il controllo della validità temporale per la scelta dei listini 
/// </summary>   
/// <value>Restituisce il valore della proprietà.</value>  
[DataMember]
public bool AbilitaGestioneDateValidita { get; set; }
/// <summary>
/// Per identificare i documenti che presentano note correlate e ricollegarle al nuovo documento.
/// </summary>   
/// <value>Restituisce il valore della proprietà.</value>  
[DataMember]
public bool RiassegnaLinkNote { get; set; }
/// <value>Restituisce il valore della proprietà.</value>  
[DataMember]
public string DatiCreazioneDocumentoDaPackingList { get; set; }
/// <summary>
/// Filtro sulla tipologia del documento origine
/// </summary>   
/// <value>Restituisce il valore della proprietà.</value>  
[DataMember]
[DataParameter(Group = "Filtri", Name = "TipoDocumento")]
public Pellarex.Enum.TipologiaDocumento TipoDocumentoOrigine
{ get
  { return Pellarex.Enum.TipologiaDocumento.PackingList;
  }

// The getter always returns PackingList, and this setter discards whatever is assigned, so setting
// another type has no effect. DataContract serialization needs a set accessor on a [DataMember]
// property. This empty one lets deserialization and parameter binding assign the member without
// changing the value read back.
set
  { 
  }
}
/// <value>Restituisce il valore della proprietà.</value>  
[DataMember]
public List<Pellarex.Common.CriterioTrasformazioneInfo> CriteriTrasformazioneInfoList { get; set; }
/// <summary>
/// Tabella contenente i riferimenti dei documenti da generare
/// </summary>   
/// <value>Restituisce il valore della proprietà.</value>  
[DataMember]
public string TabellaSelezioni { get; set; }
/// <value>Restituisce il valore della proprietà.</value>  
[DataMember]
public string TabellaPackingListColli { get; set; }
/// <value>Restituisce il valore della proprietà.</value>  
[DataMember]
public Pellarex.EstroAF.TempTable TabellaDettagliMovimentazione { get; set; }
/// <value>Restituisce il valore della proprietà.</value>  
[DataMember]
public List<FormatInfoDocumenti> ListaFormatInfo { get; set; }
/// <value>Restituisce il valore della proprietà.</value>  
[DataMember]
public string ElencoIdDocGenerati { get; set; }
/// <value>Restituisce il valore della proprietà.</value>  
[DataMember]
public List<ElencoDocumentiDaStampare> ElencoIdDocDaStampare { get; set; }
/// <value>Restituisce il valore della proprietà.</value>  
[DataMember]
public OperazioniDocumenti OperazioniDocumenti { get; set; }
/// <summary>
/// Memorizza i criteri di trasformazione dei documenti.
/// </summary>   
/// <value>Restituisce il valore della proprietà.</value>  
[DataMember]
public CriteriTrasformazione CriteriTrasformazioneEDI { get; protected set; }
/// <summary>
/// Identifica il criterio di trasformazione dei documenti tramite la descrizione.
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
[Required(Title = "Criterio di Trasformazione")]
public int CriterioTrasformazione
{ get { return mCriterioTrasformazione; } 
set 
  { 
// This is the pattern of the notifying setters in this class. An equal value is ignored, so no
// events fire. Changing is raised while the field still holds the old value and Changed after the
// write, so a Changing handler reads the previous value and a Changed handler the new one.
if (mCriterioTrasformazione != value) 
  { 
RaiseNotifyPropertyChanging("CriterioTrasformazione"); 
mCriterioTrasformazione = value; 
RaiseNotifyPropertyChanged("CriterioTrasformazione");
  }
  }
}
/// <summary>
/// Tipo del documento di destinazione
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
[DataParameter(Group="Filtri", Name="TipoDocumentoDestinazione")]
public Pellarex.Enum.TipologiaDocumento TipoDocumentoDestinazione
{ get { return mTipoDocumentoDestinazione; } 
set 
  { 
if (mTipoDocumentoDestinazione != value) 
  { 
RaiseNotifyPropertyChanging("TipoDocumentoDestinazione"); 
mTipoDocumentoDestinazione = value; 
RaiseNotifyPropertyChanged("TipoDocumentoDestinazione");
  }
  }
}
/// <value>Restituisce il valore della proprietà.</value>  
[DataMember]
[DataParameter(Group = "Filtri", Name = "")]
public int IdAnagrafica
{ get { return mIdAnagrafica; } 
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
/// <summary>
/// Indicata per selezionare solo alcuni documenti in base alla proprietà confrontata con il valore presente.
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
[DataParameter(Group = "Filtri, Impostazioni", Name = "")]
[StringLen(10)]
public string ProprietaOrigine
{ get { return mProprietaOrigine; } 
set 
  { 
// For string properties the comparison is by value, so null and String.Empty count as different.
// Switching between them raises both notifications.
if (mProprietaOrigine != value) 
  { 
RaiseNotifyPropertyChanging("ProprietaOrigine"); 
mProprietaOrigine = value; 
RaiseNotifyPropertyChanged("ProprietaOrigine");
  }
  }
}
/// <summary>
/// Proprietà su cui andare a memorizzare il codice del documento origine.
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
[StringLen(10)]
public string ProprietaDestinazione
{ get { return mProprietaDestinazione; } 
set 
  { 
if (mProprietaDestinazione != value) 
  { 
RaiseNotifyPropertyChanging("ProprietaDestinazione"); 
mProprietaDestinazione = value; 
RaiseNotifyPropertyChanged("ProprietaDestinazione");
  }
  }
}
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
[StringLen(10)]
public string ClasseNumerazioneDestinazione
{ get { return mClasseNumerazioneDestinazione; } 
set 
  { 
if (mClasseNumerazioneDestinazione != value) 
  { 
RaiseNotifyPropertyChanging("ClasseNumerazioneDestinazione"); 
mClasseNumerazioneDestinazione = value; 
RaiseNotifyPropertyChanged("ClasseNumerazioneDestinazione");
  }
  }
}
/// <summary>
/// Filtro sulla data di registrazione
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
[DataParameter(Group = "Filtri", Name = "")]
public System.DateTime DataRegistrazioneA
{ get { return mDataRegistrazioneA; } 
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
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
[DataParameter(Group = "Filtri", Name = "")]
public System.DateTime DataRegistrazioneDa
{ get { return mDataRegistrazioneDa; } 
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
/// Filtro sulla data del documento
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
[DataParameter(Group = "Filtri, Impostazioni", Name = "")]
[DynamicDate(DefaultValue = default(DynamicDateValues))]
public virtual System.DateTime DataDocumentoDa
{ get { return mDataDocumentoDa; } 
set 
  { 
if (mDataDocumentoDa != value) 
  { 
RaiseNotifyPropertyChanging("DataDocumentoDa"); 
mDataDocumentoDa = value; 
RaiseNotifyPropertyChanged("DataDocumentoDa");
  }
  }
}
/// <summary>
/// Filtro sulla data del documento
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
[DataParameter(Group = "Filtri, Impostazioni", Name = "")]
[DynamicDate(DefaultValue = default(DynamicDateValues))]
public virtual System.DateTime DataDocumentoA
{ get { return mDataDocumentoA; } 
set 
  { 
if (mDataDocumentoA != value) 
  { 
RaiseNotifyPropertyChanging("DataDocumentoA"); 
mDataDocumentoA = value; 
RaiseNotifyPropertyChanged("DataDocumentoA");
  }
  }
}
/// <summary>
/// Filtro sul numero del documento
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
[StringLen(20)]
public string NumeroDocumentoDa
{ get { return mNumeroDocumentoDa; } 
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
/// Filtro sul numero del documento
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
[StringLen(20)]
public string NumeroDocumentoA
{ get { return mNumeroDocumentoA; } 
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
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
[StringLen(20)]
public string NumeroOrdineDa
{ get { return mNumeroOrdineDa; } 
set 
  { 
if (mNumeroOrdineDa != value) 
  { 
RaiseNotifyPropertyChanging("NumeroOrdineDa"); 
mNumeroOrdineDa = value; 
RaiseNotifyPropertyChanged("NumeroOrdineDa");
  }
  }
}
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
[StringLen(20)]
public string NumeroOrdineA
{ get { return mNumeroOrdineA; } 
set 
  { 
if (mNumeroOrdineA != value) 
  { 
RaiseNotifyPropertyChanging("NumeroOrdineA"); 
mNumeroOrdineA = value; 
RaiseNotifyPropertyChanged("NumeroOrdineA");
  }
  }
}
/// <summary>
/// Filtro sulla data dell'ordine
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
[DataParameter(Group = "Filtri", Name = "")]
public System.DateTime DataOrdineA
{ get { return mDataOrdineA; } 
set 
  { 
if (mDataOrdineA != value) 
  { 
RaiseNotifyPropertyChanging("DataOrdineA"); 
mDataOrdineA = value; 
RaiseNotifyPropertyChanged("DataOrdineA");
  }
  }
}
/// <summary>
/// Filtro sulla data dell'ordine
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
[DataParameter(Group = "Filtri", Name = "")]
public System.DateTime DataOrdineDa
{ get { return mDataOrdineDa; } 
set 
  { 
if (mDataOrdineDa != value) 
  { 
RaiseNotifyPropertyChanging("DataOrdineDa"); 
mDataOrdineDa = value; 
RaiseNotifyPropertyChanged("DataOrdineDa");
  }
  }
}
/// <summary>
/// Impostazione sull'ordinamento dei documenti da generare
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
[DataParameter(Group = "Filtri, Impostazioni", Name = "VisualizzaPerOrdine")]
public int Ordinamento
{ get { return mOrdinamento; } 
set 
  { 
if (mOrdinamento != value) 
  { 
RaiseNotifyPropertyChanging("Ordinamento"); 
mOrdinamento = value; 
RaiseNotifyPropertyChanged("Ordinamento");
  }
  }
}
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
[DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
public System.DateTime DataDocumento
{ get { return mDataDocumento; } 
set 
  { 
if (mDataDocumento != value) 
  { 
RaiseNotifyPropertyChanging("DataDocumento"); 
mDataDocumento = value; 
RaiseNotifyPropertyChanged("DataDocumento");
  }
  }
}
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
[DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
public System.DateTime DataRegistrazione
{ get { return mDataRegistrazione; } 
set 
  { 
if (mDataRegistrazione != value) 
  { 
RaiseNotifyPropertyChanging("DataRegistrazione"); 
mDataRegistrazione = value; 
RaiseNotifyPropertyChanged("DataRegistrazione");
  }
  }
}
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
public bool RiferimentoNumerazione
{ get { return mRiferimentoNumerazione; } 
set 
  { 
if (mRiferimentoNumerazione != value) 
  { 
RaiseNotifyPropertyChanging("RiferimentoNumerazione"); 
mRiferimentoNumerazione = value; 
RaiseNotifyPropertyChanged("RiferimentoNumerazione");
  }
  }
}
/// <summary>
/// Se a valore True viene innescata la procedura di generazione dei documenti di testata e di rigo.
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
public bool GeneraDocumento
{ get { return mGeneraDocumento; } 
set 
  { 
if (mGeneraDocumento != value) 
  { 
RaiseNotifyPropertyChanging("GeneraDocumento"); 
mGeneraDocumento = value; 
RaiseNotifyPropertyChanged("GeneraDocumento");
  }
  }
}
/// <summary>
/// Se a valore True abilita la procedura di numerazione automatica del documento di testata.
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
[DataParameter(Group = "Selezioni", Name = "")]
public bool NumeraDocumento
{ get { return mNumeraDocumento; } 
set 
  { 
if (mNumeraDocumento != value) 
  { 
RaiseNotifyPropertyChanging("NumeraDocumento"); 
mNumeraDocumento = value; 
RaiseNotifyPropertyChanged("NumeraDocumento");
  }
  }
}
/// <summary>
/// Se a valore True abilita la procedura di registrazione automatica del documento di testata.
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
[DataParameter(Group = "Selezioni", Name = "")]
public bool RegistraDocumento
{ get { return mRegistraDocumento; } 
set 
  { 
if (mRegistraDocumento != value) 
  { 
RaiseNotifyPropertyChanging("RegistraDocumento"); 
mRegistraDocumento = value; 
RaiseNotifyPropertyChanged("RegistraDocumento");
  }
  }
}
/// <summary>
/// Se a valore True abilita la procedura di registrazione automatica del documento di testata in magazzino.
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
[DataParameter(Group = "Selezioni", Name = "")]
public bool RegistraMagazzino
{ get { return mRegistraMagazzino; } 
set 
  { 
if (mRegistraMagazzino != value) 
  { 
RaiseNotifyPropertyChanging("RegistraMagazzino"); 
mRegistraMagazzino = value; 
RaiseNotifyPropertyChanged("RegistraMagazzino");
  }
  }
}
/// <summary>
/// Se a valore True abilita la procedura di stampa del documento di testata.
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
public bool StampaDocumento
{ get { return mStampaDocumento; } 
set 
  { 
if (mStampaDocumento != value) 
  { 
RaiseNotifyPropertyChanging("StampaDocumento"); 
mStampaDocumento = value; 
RaiseNotifyPropertyChanged("StampaDocumento");
  }
  }
}
/// <summary>
/// Se a valore True abilita la gestione dei warning bloccanti sul documento di testata.
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
[DataParameter(Group = "Selezioni", Name = "")]
public bool WarningBloccanti
{ get { return mWarningBloccanti; } 
set 
  { 
if (mWarningBloccanti != value) 
  { 
RaiseNotifyPropertyChanging("WarningBloccanti"); 
mWarningBloccanti = value; 
RaiseNotifyPropertyChanged("WarningBloccanti");
  }
  }
}
/// <summary>
/// indica la tipologia di fatturazione scelta
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
[StringLen(10)]
[DataParameter(Group = "Filtri", Name = "")]
public string TipologiaFatturazione
{ get { return mTipologiaFatturazione; } 
set 
  { 
if (mTipologiaFatturazione != value) 
  { 
RaiseNotifyPropertyChanging("TipologiaFatturazione"); 
mTipologiaFatturazione = value; 
RaiseNotifyPropertyChanged("TipologiaFatturazione");
  }
  }
}
/// <summary>
/// Se a valore False esclude i documenti relativi a clienti con fido già superato
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
public bool IncludiClienteFidoBloccato
{ get { return mIncludiClienteFidoBloccato; } 
set 
  { 
if (mIncludiClienteFidoBloccato != value) 
  { 
RaiseNotifyPropertyChanging("IncludiClienteFidoBloccato"); 
mIncludiClienteFidoBloccato = value; 
RaiseNotifyPropertyChanged("IncludiClienteFidoBloccato");
  }
  }
}
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
[StringLen(10)]
[DataParameter(Group = "Filtri", Name = "")]
public string ClassePackingList
{ get { return mClassePackingList; } 
set 
  { 
if (mClassePackingList != value) 
  { 
RaiseNotifyPropertyChanging("ClassePackingList"); 
mClassePackingList = value; 
RaiseNotifyPropertyChanged("ClassePackingList");
  }
  }
}
/// <summary>
/// Filtro sul codice dell'articolo
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
[StringLen(50)]
public string ArticoloDa
{ get { return mArticoloDa; } 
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
/// Filtro sul codice dell'articolo
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
[StringLen(50)]
public string ArticoloA
{ get { return mArticoloA; } 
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
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
[StringLen(1024)]
[DataParameter(Group = "Filtri", Name = "")]
public string Descrizione
{ get { return mDescrizione; } 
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
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
[DataParameter(Group = "Filtri, Impostazioni", Name = "")]
[StringLen(10)]
public string CategoriaCliente
{ get { return mCategoriaCliente; } 
set 
  { 
if (mCategoriaCliente != value) 
  { 
RaiseNotifyPropertyChanging("CategoriaCliente"); 
mCategoriaCliente = value; 
RaiseNotifyPropertyChanged("CategoriaCliente");
  }
  }
}
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
public int Vettore
{ get { return mVettore; } 
set 
  { 
if (mVettore != value) 
  { 
RaiseNotifyPropertyChanging("Vettore"); 
mVettore = value; 
RaiseNotifyPropertyChanged("Vettore");
  }
  }
}
/// <summary>
/// Impostazione che consente di inserire nei documenti da generare soltanto i documenti con numero di righe minori rispetto al campo numero righe ordine
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
public decimal NumeroRigheOrdine
{ get { return mNumeroRigheOrdine; } 
set 
  { 
if (mNumeroRigheOrdine != value) 
  { 
RaiseNotifyPropertyChanging("NumeroRigheOrdine"); 
mNumeroRigheOrdine = value; 
RaiseNotifyPropertyChanged("NumeroRigheOrdine");
  }
  }
}
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
[DataParameter(Group = "Filtri, Impostazioni", Name = "")]
public bool ConsideraNoteDocumento
{ get { return mConsideraNoteDocumento; } 
set 
  { 
if (mConsideraNoteDocumento != value) 
  { 
RaiseNotifyPropertyChanging("ConsideraNoteDocumento"); 
mConsideraNoteDocumento = value; 
RaiseNotifyPropertyChanged("ConsideraNoteDocumento");
  }
  }
}
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
public bool CollegaNote
{ get { return mCollegaNote; } 
set 
  { 
if (mCollegaNote != value) 
  { 
RaiseNotifyPropertyChanging("CollegaNote"); 
mCollegaNote = value; 
RaiseNotifyPropertyChanged("CollegaNote");
  }
  }
}
/// <summary>
/// Indica se inserisce una riga nota con il testo del collegamento alle note
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
public bool InserisciRigaNota
{ get { return mInserisciRigaNota; } 
set 
  { 
if (mInserisciRigaNota != value) 
  { 
RaiseNotifyPropertyChanging("InserisciRigaNota"); 
mInserisciRigaNota = value; 
RaiseNotifyPropertyChanged("InserisciRigaNota");
  }
  }
}
/// <summary>
/// Elenco documenti estratti
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
public Pellarex.EstroAF.TempTable DocumentMorphingDocumenti
{ get { return mDocumentMorphingDocumenti; } 
set 
  { 
// For the table properties, reassigning the same instance raises no notifications. Changes made
// inside an existing table never pass through this setter.
if (mDocumentMorphingDocumenti != value) 
  { 
RaiseNotifyPropertyChanging("DocumentMorphingDocumenti"); 
mDocumentMorphingDocumenti = value; 
RaiseNotifyPropertyChanged("DocumentMorphingDocumenti");
  }
  }
}
/// <summary>
/// Elenco colli delle packing list
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
public Pellarex.EstroAF.TempTable PackingListColli
{ get { return mPackingListColli; } 
set 
  { 
if (mPackingListColli != value) 
  { 
RaiseNotifyPropertyChanging("PackingListColli"); 
mPackingListColli = value; 
RaiseNotifyPropertyChanged("PackingListColli");
  }
  }
}
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
public List<GenerazineDocumentiDaPackingListDatiModificabili> DatiModificabili
{ get { return mDatiModificabili; } 
  // Unlike most setters here, this one assigns directly, with no equality check and no change
  // notifications. Listeners bound to this property are never told it changed.
  set { mDatiModificabili = value;}
  }

/// <summary>
/// Indica se il sistema deve gestire la generazione del commento automatico
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
public bool GeneraCommentoAutomatico
{ get { return mGeneraCommentoAutomatico; } 
  // This is also assigned without notifications, including the assignment made by
  // SetCriteriTraformazione.
  set { mGeneraCommentoAutomatico = value;}
  }

/// <summary>
/// Elenco temporanei documenti trasformati utilizzati per creare le tabelle di link
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
public Pellarex.EstroAF.TempTable TabelleLinkEvasioneDocumenti
{ get { return mTabelleLinkEvasioneDocumenti; } 
set 
  { 
if (mTabelleLinkEvasioneDocumenti != value) 
  { 
RaiseNotifyPropertyChanging("TabelleLinkEvasioneDocumenti"); 
mTabelleLinkEvasioneDocumenti = value; 
RaiseNotifyPropertyChanged("TabelleLinkEvasioneDocumenti");
  }
  }
}
/// <summary>
/// Collezione contenete i dati che verranno visualizzati nella simulazione della creazione del documento da packing list
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
public Pellarex.EstroAF.TempTable1N Simulazione
{ get { return mSimulazione; } 
set 
  { 
if (mSimulazione != value) 
  { 
RaiseNotifyPropertyChanging("Simulazione"); 
mSimulazione = value; 
RaiseNotifyPropertyChanged("Simulazione");
  }
  }
}
/// <summary>
/// Documenti creati con esito posittivo
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
public Pellarex.EstroAF.TempTable ListaControlloPositivo
{ get { return mListaControlloPositivo; } 
// This property has no [DataMember], so DataContract serialization neither writes nor reads it. A
// deserialized instance holds null here, because the serializer does not run the constructor.
set 
  { 
if (mListaControlloPositivo != value) 
  { 
RaiseNotifyPropertyChanging("ListaControlloPositivo"); 
mListaControlloPositivo = value; 
RaiseNotifyPropertyChanged("ListaControlloPositivo");
  }
  }
}
/// <summary>
/// Documenti creati con esito degativo
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
public Pellarex.EstroAF.TempTable1N ListaControlloNegativo
{ get { return mListaControlloNegativo; } 
set 
  { 
if (mListaControlloNegativo != value) 
  { 
RaiseNotifyPropertyChanging("ListaControlloNegativo"); 
mListaControlloNegativo = value; 
RaiseNotifyPropertyChanged("ListaControlloNegativo");
  }
  }
}
/// <summary>
/// Abilita la lista di controllo
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
public bool ListaControllo
{ get { return mListaControllo; } 
set 
  { 
if (mListaControllo != value) 
  { 
RaiseNotifyPropertyChanging("ListaControllo"); 
mListaControllo = value; 
RaiseNotifyPropertyChanged("ListaControllo");
  }
  }
}
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
public Pellarex.EstroAF.TempTable EsitoPositivo
{ get { return mEsitoPositivo; } 
set 
  { 
if (mEsitoPositivo != value) 
  { 
RaiseNotifyPropertyChanging("EsitoPositivo"); 
mEsitoPositivo = value; 
RaiseNotifyPropertyChanged("EsitoPositivo");
  }
  }
}
/// <value>Restituisce o imposta il valore della proprietà.</value>  
public Pellarex.EstroAF.TempTable1N EsitoNegativo
{ get { return mEsitoNegativo; } 
// Unlike EsitoPositivo, this table has no [DataMember]. It is not carried by DataContract
// serialization and is null on a deserialized instance.
set 
  { 
if (mEsitoNegativo != value) 
  { 
RaiseNotifyPropertyChanging("EsitoNegativo"); 
mEsitoNegativo = value; 
RaiseNotifyPropertyChanged("EsitoNegativo");
  }
  }
}
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
public int IdAnagraficaSimulazione { get; set; }
/// <summary>
/// mi indica la classe di numerazione del documento di acquisto sul quale inserire i dati del documento di vendita
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[StringLen(10)]
public string ClasseNumerazioneInput
{ get { return mClasseNumerazioneInput; } 
// This property and the other *Input properties below carry no [DataMember], except
// DataDocumentoInput. Their values do not cross DataContract serialization and come back as CLR
// defaults: null strings, zero numbers, false flags and DateTime.MinValue dates.
set 
  { 
if (mClasseNumerazioneInput != value) 
  { 
RaiseNotifyPropertyChanging("ClasseNumerazioneInput"); 
mClasseNumerazioneInput = value; 
RaiseNotifyPropertyChanged("ClasseNumerazioneInput");
  }
  }
}
/// <summary>
/// mi indica la proprietà da gestire per la memorizzazione dei dati
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[NoTemplate]
[StringLen(10)]
public string ProprietaInput
{ get { return mProprietaInput; } 
set 
  { 
if (mProprietaInput != value) 
  { 
RaiseNotifyPropertyChanging("ProprietaInput"); 
mProprietaInput = value; 
RaiseNotifyPropertyChanged("ProprietaInput");
  }
  }
}
/// <summary>
/// imposta la data documento di acquisto
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[DataMember]
[NoTemplate]
public System.DateTime DataDocumentoInput
{ get { return mDataDocumentoInput; } 
// This is the only *Input property marked [DataMember]. It is therefore the only one of that group
// kept through DataContract serialization.
set 
  { 
if (mDataDocumentoInput != value) 
  { 
RaiseNotifyPropertyChanging("DataDocumentoInput"); 
mDataDocumentoInput = value; 
RaiseNotifyPropertyChanged("DataDocumentoInput");
  }
  }
}
/// <summary>
/// indica l'aspetto esteriore dei beni
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[NoTemplate]
public string AspettoInput
{ get { return mAspettoInput; } 
set 
  { 
if (mAspettoInput != value) 
  { 
RaiseNotifyPropertyChanging("AspettoInput"); 
mAspettoInput = value; 
RaiseNotifyPropertyChanged("AspettoInput");
  }
  }
}
/// <summary>
/// gestione del tipo di resa (franco, assegnato, ecc.)
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[NoTemplate]
public string PortoInput
{ get { return mPortoInput; } 
set 
  { 
if (mPortoInput != value) 
  { 
RaiseNotifyPropertyChanging("PortoInput"); 
mPortoInput = value; 
RaiseNotifyPropertyChanged("PortoInput");
  }
  }
}
/// <summary>
/// indica la causale del trasporto in in corso di redazione
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[NoTemplate]
public string CausaleTrasportoInput
{ get { return mCausaleTrasportoInput; } 
set 
  { 
if (mCausaleTrasportoInput != value) 
  { 
RaiseNotifyPropertyChanging("CausaleTrasportoInput"); 
mCausaleTrasportoInput = value; 
RaiseNotifyPropertyChanged("CausaleTrasportoInput");
  }
  }
}
/// <summary>
/// indica l'ora di inizio del trasporto in corso di redazione
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[NoTemplate]
public string OraTrasportoInput
{ get { return mOraTrasportoInput; } 
set 
  { 
if (mOraTrasportoInput != value) 
  { 
RaiseNotifyPropertyChanging("OraTrasportoInput"); 
mOraTrasportoInput = value; 
RaiseNotifyPropertyChanged("OraTrasportoInput");
  }
  }
}
/// <summary>
/// indica la data di inizio del trasporto in corso di redazione
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[NoTemplate]
public System.DateTime DataTrasportoInput
{ get { return mDataTrasportoInput; } 
set 
  { 
if (mDataTrasportoInput != value) 
  { 
RaiseNotifyPropertyChanging("DataTrasportoInput"); 
mDataTrasportoInput = value; 
RaiseNotifyPropertyChanged("DataTrasportoInput");
  }
  }
}
/// <summary>
/// imposta l' incaricato al trasporto merci
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[NoTemplate]
public string TrasportoInput
{ get { return mTrasportoInput; } 
set 
  { 
if (mTrasportoInput != value) 
  { 
RaiseNotifyPropertyChanging("TrasportoInput"); 
mTrasportoInput = value; 
RaiseNotifyPropertyChanged("TrasportoInput");
  }
  }
}
/// <summary>
/// indica l'indirizzo di inizio trasporto merci
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[NoTemplate]
public int IndirizzoSpedizioneMerceInput
{ get { return mIndirizzoSpedizioneMerceInput; } 
set 
  { 
if (mIndirizzoSpedizioneMerceInput != value) 
  { 
RaiseNotifyPropertyChanging("IndirizzoSpedizioneMerceInput"); 
mIndirizzoSpedizioneMerceInput = value; 
RaiseNotifyPropertyChanged("IndirizzoSpedizioneMerceInput");
  }
  }
}
/// <summary>
/// indica il vettore 
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[NoTemplate]
public int Vettore1Input
{ get { return mVettore1Input; } 
set 
  { 
if (mVettore1Input != value) 
  { 
RaiseNotifyPropertyChanging("Vettore1Input"); 
mVettore1Input = value; 
RaiseNotifyPropertyChanged("Vettore1Input");
  }
  }
}
/// <summary>
/// indica il vettore 2
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[NoTemplate]
public int Vettore2Input
{ get { return mVettore2Input; } 
set 
  { 
if (mVettore2Input != value) 
  { 
RaiseNotifyPropertyChanging("Vettore2Input"); 
mVettore2Input = value; 
RaiseNotifyPropertyChanged("Vettore2Input");
  }
  }
}
/// <summary>
/// indica il vettore 3
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[NoTemplate]
public int Vettore3Input
{ get { return mVettore3Input; } 
set 
  { 
if (mVettore3Input != value) 
  { 
RaiseNotifyPropertyChanging("Vettore3Input"); 
mVettore3Input = value; 
RaiseNotifyPropertyChanged("Vettore3Input");
  }
  }
}
/// <summary>
/// indica il numero totale di colli
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[NoTemplate]
public int TotaleNumeroColliInput
{ get { return mTotaleNumeroColliInput; } 
set 
  { 
if (mTotaleNumeroColliInput != value) 
  { 
RaiseNotifyPropertyChanging("TotaleNumeroColliInput"); 
mTotaleNumeroColliInput = value; 
RaiseNotifyPropertyChanged("TotaleNumeroColliInput");
  }
  }
}
/// <summary>
/// indica il totale del peso netto del documento
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
[NoTemplate]
public decimal TotalePesoNettoInput
{ get { return mTotalePesoNettoInput; } 
set 
  { 
if (mTotalePesoNettoInput != value) 
  { 
RaiseNotifyPropertyChanging("TotalePesoNettoInput"); 
mTotalePesoNettoInput = value; 
RaiseNotifyPropertyChanged("TotalePesoNettoInput");
  }
  }
}
/// <summary>
/// indica il totale del peso lordo del documento
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
public decimal TotalePesoLordoInput
{ get { return mTotalePesoLordoInput; } 
set 
  { 
if (mTotalePesoLordoInput != value) 
  { 
RaiseNotifyPropertyChanging("TotalePesoLordoInput"); 
mTotalePesoLordoInput = value; 
RaiseNotifyPropertyChanged("TotalePesoLordoInput");
  }
  }
}
/// <summary>
/// indica il totale del cubaggio
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
public decimal TotaleCubaggioInput
{ get { return mTotaleCubaggioInput; } 
set 
  { 
if (mTotaleCubaggioInput != value) 
  { 
RaiseNotifyPropertyChanging("TotaleCubaggioInput"); 
mTotaleCubaggioInput = value; 
RaiseNotifyPropertyChanged("TotaleCubaggioInput");
  }
  }
}
/// <summary>
/// Indica se effettuare il calcolo automatico del cubaggio e della colonna dei colli
/// </summary>   
/// <value>Restituisce o imposta il valore della proprietà.</value>  
public bool CalcoloImballaggioAutomaticoInput
{ get { return mCalcoloImballaggioAutomaticoInput; } 
set 
  { 
if (mCalcoloImballaggioAutomaticoInput != value) 
  { 
RaiseNotifyPropertyChanging("CalcoloImballaggioAutomaticoInput"); 
mCalcoloImballaggioAutomaticoInput = value; 
RaiseNotifyPropertyChanged("CalcoloImballaggioAutomaticoInput");
  }
  }
}
        #endregion


        #region methods

        protected override List<string> GetEntityStates()
		{
			// The state names are plain strings matched by value. OnIsValid compares CurrentState
			// with "Filtri", so renaming that step here must be matched there.
			return new List<string> 
			{
				"Filtri"
				,"Selezione"
				,"Simulazione"
				,"ListaControllo"
				,"Esito"
			};
		}
		protected override void OnIsValid(MessageList messageList)
		{
			// Base validation runs first, so its messages come before the one added here. This
			// override only appends to messageList and never removes entries.
			base.OnIsValid(messageList);

			// The operation check applies only while the wizard is in the "Filtri" state. In the
			// other states this override adds nothing beyond the base validation.
			if (CurrentState == "Filtri")
			{
				// Only GeneraDocumento counts as a chosen operation here. NumeraDocumento,
				// RegistraDocumento, RegistraMagazzino or StampaDocumento set to true do not
				// satisfy this check on their own.
				if (!GeneraDocumento)
				{
					// The error is added on every validation pass in this state while
					// GeneraDocumento is false.
					messageList.Add(new MessageItem("Non è stata selezionata nessuna operazione", -1, MessageType.Error));
				}
			}
		}

		#endregion
		
        #region public methods
public virtual void CreaListaCriteriTrasformazione()
{
// Every call discards the previous list and builds a new one with exactly one entry. After this
// method the list never holds more than one criterion, whatever it contained before.
this.CriteriTrasformazioneInfoList = new List<CriterioTrasformazioneInfo>();
// CriterioTrasformazione, TipoDocumentoDestinazione and ProprietaDestinazione are read at call
// time and passed by value. Set them before calling, because a later change to these properties is
// not reflected in the entry.
CriterioTrasformazioneInfo _CriterioTrasformazioneInfo = new CriterioTrasformazioneInfo(this.CriterioTrasformazione, this.TipoDocumentoDestinazione, this.ProprietaDestinazione);
this.CriteriTrasformazioneInfoList.Add(_CriterioTrasformazioneInfo);
}  
    
public virtual void SetCriteriTraformazione(CriteriTrasformazione criteriTrasformazione, Boolean applicaDefault)
{
// The argument is stored before it is dereferenced. A null argument therefore leaves
// CriteriTrasformazioneEDI set to null, and the next line then throws NullReferenceException.
// CriteriTrasformazioneEDI has a protected setter, so among the shown members this method is the
// public way to fill it.
this.CriteriTrasformazioneEDI = criteriTrasformazione;
this.ProprietaOrigine = criteriTrasformazione.ProprietaOrigine;
// When applicaDefault is false, ProprietaDestinazione, WarningBloccanti and the four operation
// flags keep the values they already hold. Only ProprietaOrigine and GeneraCommentoAutomatico
// always follow the criterion.
if (applicaDefault) 
{
// Each assignment goes through a notifying setter. Listeners get one Changing/Changed pair for
// each property whose value actually differs, and nothing for the ones that stay equal.
this.ProprietaDestinazione = criteriTrasformazione.ProprietaDestinazione;
this.WarningBloccanti = criteriTrasformazione.WarningBloccanti;
this.NumeraDocumento = criteriTrasformazione.NumeraDocumento;
this.RegistraDocumento = criteriTrasformazione.RegistraDocumento;
this.RegistraMagazzino = criteriTrasformazione.RegistraMagazzino;
this.StampaDocumento = criteriTrasformazione.StampaDocumento;
}
// This is applied whatever applicaDefault is. Its setter raises no change notifications, so bound
// listeners are not told about this update.
this.GeneraCommentoAutomatico = criteriTrasformazione.GeneraCommentoAutomatico;
}   
 
public void SetOperazioniDocumenti(OperazioniDocumenti operazioniDocumento)
{
// This overwrites the same four flags that SetCriteriTraformazione sets when applicaDefault is
// true, so whichever of the two methods runs last decides them. WarningBloccanti, GeneraDocumento
// and the OperazioniDocumenti property are left untouched. A null argument throws
// NullReferenceException before any flag changes.
this.NumeraDocumento = operazioniDocumento.NumeraDocumento;
this.RegistraDocumento = operazioniDocumento.RegistraDocumento;
this.RegistraMagazzino = operazioniDocumento.RegistraMagazzino;
this.StampaDocumento = operazioniDocumento.StampaDocumento;
}
/// <summary>
/// Crea una stringa dei documenti da stampare
/// </summary>
public string GeneraElencoIdDocDaStampare(List<ElencoDocumentiDaStampare> elencoIdDoc)
{
// The IdDoc values are joined in list order with ", " as separator, and duplicates are kept. For
// example, IdDoc values 12, 7 and 30 give "12, 7, 30". An empty list gives String.Empty, and a
// null list throws NullReferenceException at the Count check. The result is only returned;
// ElencoIdDocGenerati and ElencoIdDocDaStampare are not modified.
string elencoIdDocDaStampare = String.Empty;
if (elencoIdDoc.Count > 0)
    {
    foreach (ElencoDocumentiDaStampare idDoc in elencoIdDoc)
        {
        // An empty accumulator marks the first element. That element is written without a leading
        // separator, and every later one gets ", " in front of it.
        if (String.IsNullOrWhiteSpace(elencoIdDocDaStampare))
            {  
            elencoIdDocDaStampare = idDoc.IdDoc.ToString();
            }
        else
            {  
            elencoIdDocDaStampare += ", " + idDoc.IdDoc.ToString();
            }
        }
    }
return elencoIdDocDaStampare;
}
        #endregion

}
}
#pragma warning restore 1591
