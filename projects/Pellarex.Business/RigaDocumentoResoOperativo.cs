/*
 * Holds one row of a return document as a mutable entity. Each value lives in a private backing
 * field and is exposed through a property with a DataMember attribute for data-contract
 * serialization and a Column attribute naming its stored column. Every setter compares the
 * incoming value with the field, and only when they differ calls RaiseNotifyPropertyChanging,
 * writes the field, then calls RaiseNotifyPropertyChanged; both methods come from
 * AbstractUpdatableEntity. The class does no arithmetic, so quantities, discounts and amounts are
 * stored exactly as callers set them and are never reconciled with each other here.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

/// <summary>
/// Entity per la gestione delle righe di reso
/// </summary>
[DataContract (Namespace="http://www.pellarex.it/entity")]
public class RigaDocumentoResoOperativo : AbstractUpdatableEntity   
{  
		/// <summary>
		/// Until assigned, the int and decimal fields hold 0, the enum fields hold their zero value
		/// and the string fields hold null; a setter given that same value on a new instance raises
		/// no notification.
		/// </summary>
		private int mNrRiga;
		private TipologiaDocumento mTipoLinkDoc;
		private int mRigaLinkDoc;
		private TipoRigaDocumento mTipoRiga;
		private int mIdDocReso;
		private int mIdRiga;
		private int mTestaLinkDoc;
		private int mNrColli;
		private decimal mValoreUnitario;
		private decimal mCostoUnitario;
		private decimal mSconto1;
		private decimal mSconto2;
		private decimal mSconto3;
		private decimal mSconto4;
		private decimal mScontoAValore;
		private decimal mImponibileVB;
		private decimal mImpostaVB;
		private decimal mImportoNettoRiga;
		private decimal mImportoNettoRigaVb;
		private decimal mTotaleVB;
		private decimal mImportoSconto;
		private decimal mImportoScontoAgente;
		private decimal mImportoScontoAgenteVB;
		private decimal mImponibile;
		private decimal mImposta;
		private decimal mTotale;
		private decimal mQta;
		private decimal mQtaBase;
		private decimal mFattoreConversione;
		private decimal mQtaReso;
		private decimal mPesoNetto;
		private decimal mPesoLordo;
		private decimal mCubaggio;
		private string mCodArt;
		private string mDescrizione;
		private string mCodUnMis;
		private string mCodIva;
		private string mCodDep;
		
	 /// <summary>
	 /// The equality guard makes repeated assignment silent: with mNrRiga at 3, setting 3 raises
	 /// nothing, while setting 4 raises Changing while the getter still returns 3, then Changed
	 /// once it returns 4.
	 /// </summary>
	 [DataMember() ,Column(Name="NrRiga")]
	 public int NrRiga 
		{
		get 
		{
		 return mNrRiga;
		}
		set 
		{
		  if(mNrRiga != value)
		  {
				// Changing is raised before the write so listeners can still read the old value;
				// the name is a literal string, so it has to be kept in step with the property
				// name by hand.
				RaiseNotifyPropertyChanging("NrRiga");
				this.mNrRiga = value; 
				RaiseNotifyPropertyChanged("NrRiga");  
		  }
		}
		}
	
	 /// <summary>
	 /// TipoLinkDoc, TestaLinkDoc and RigaLinkDoc hold a document type and two integers for a
	 /// linked document; nothing here checks that they are set together or that they refer to an
	 /// existing record.
	 /// </summary>
	 [DataMember() ,Column(Name="TipoLinkDoc")]
	 public TipologiaDocumento TipoLinkDoc 
		{
		get 
		{
		 return mTipoLinkDoc;
		}
		set 
		{
		  if(mTipoLinkDoc != value)
		  {
				RaiseNotifyPropertyChanging("TipoLinkDoc");
				this.mTipoLinkDoc = value; 
				RaiseNotifyPropertyChanged("TipoLinkDoc");  
		  }
		}
		}
	
	 [DataMember() ,Column(Name="RigaLinkDoc")]
	 public int RigaLinkDoc 
		{
		get 
		{
		 return mRigaLinkDoc;
		}
		set 
		{
		  if(mRigaLinkDoc != value)
		  {
				RaiseNotifyPropertyChanging("RigaLinkDoc");
				this.mRigaLinkDoc = value; 
				RaiseNotifyPropertyChanged("RigaLinkDoc");  
		  }
		}
		}
	
	 [DataMember() ,Column(Name="TipoRiga")]
	 public TipoRigaDocumento TipoRiga 
		{
		get 
		{
		 return mTipoRiga;
		}
		set 
		{
		  if(mTipoRiga != value)
		  {
				RaiseNotifyPropertyChanging("TipoRiga");
				this.mTipoRiga = value; 
				RaiseNotifyPropertyChanged("TipoRiga");  
		  }
		}
		}
	
	 /// <summary>
	 /// IdDocReso and IdRiga are plain integers with no key handling in this class, and 0 is both
	 /// their default and a value the setter accepts.
	 /// </summary>
	 [DataMember() ,Column(Name="IdDocReso")]
	 public int IdDocReso 
		{
		get 
		{
		 return mIdDocReso;
		}
		set 
		{
		  if(mIdDocReso != value)
		  {
				RaiseNotifyPropertyChanging("IdDocReso");
				this.mIdDocReso = value; 
				RaiseNotifyPropertyChanged("IdDocReso");  
		  }
		}
		}
	
	 [DataMember() ,Column(Name="IdRiga")]
	 public int IdRiga 
		{
		get 
		{
		 return mIdRiga;
		}
		set 
		{
		  if(mIdRiga != value)
		  {
				RaiseNotifyPropertyChanging("IdRiga");
				this.mIdRiga = value; 
				RaiseNotifyPropertyChanged("IdRiga");  
		  }
		}
		}
	
	 [DataMember() ,Column(Name="TestaLinkDoc")]
	 public int TestaLinkDoc 
		{
		get 
		{
		 return mTestaLinkDoc;
		}
		set 
		{
		  if(mTestaLinkDoc != value)
		  {
				RaiseNotifyPropertyChanging("TestaLinkDoc");
				this.mTestaLinkDoc = value; 
				RaiseNotifyPropertyChanged("TestaLinkDoc");  
		  }
		}
		}
	
	 /// <summary>
	 /// NrColli is an integer and cannot hold a fractional count, unlike Qta and the other quantity
	 /// properties, which are decimal.
	 /// </summary>
	 [DataMember() ,Column(Name="NrColli")]
	 public int NrColli 
		{
		get 
		{
		 return mNrColli;
		}
		set 
		{
		  if(mNrColli != value)
		  {
				RaiseNotifyPropertyChanging("NrColli");
				this.mNrColli = value; 
				RaiseNotifyPropertyChanged("NrColli");  
		  }
		}
		}
	
	 /// <summary>
	 /// Decimal equality ignores trailing zeros, so with 10.0 stored, setting 10.00 counts as no
	 /// change: no event is raised and the field keeps its original scale, which shows if the value
	 /// is later formatted.
	 /// </summary>
	 [DataMember() ,Column(Name="ValoreUnitario")]
	 public decimal ValoreUnitario 
		{
		get 
		{
		 return mValoreUnitario;
		}
		set 
		{
		  if(mValoreUnitario != value)
		  {
				RaiseNotifyPropertyChanging("ValoreUnitario");
				this.mValoreUnitario = value; 
				RaiseNotifyPropertyChanged("ValoreUnitario");  
		  }
		}
		}
	
	 [DataMember() ,Column(Name="CostoUnitario")]
	 public decimal CostoUnitario 
		{
		get 
		{
		 return mCostoUnitario;
		}
		set 
		{
		  if(mCostoUnitario != value)
		  {
				RaiseNotifyPropertyChanging("CostoUnitario");
				this.mCostoUnitario = value; 
				RaiseNotifyPropertyChanged("CostoUnitario");  
		  }
		}
		}
	
	 /// <summary>
	 /// The column is PercSconto1, but the property, the notification name and the serialized
	 /// member are Sconto1, because DataMember gives no Name; renaming the property changes the
	 /// contract member but not the column.
	 /// </summary>
	 [DataMember() ,Column(Name="PercSconto1")]
	 public decimal Sconto1 
		{
		get 
		{
		 return mSconto1;
		}
		set 
		{
		  if(mSconto1 != value)
		  {
				RaiseNotifyPropertyChanging("Sconto1");
				this.mSconto1 = value; 
				RaiseNotifyPropertyChanged("Sconto1");  
		  }
		}
		}
	
	 /// <summary>
	 /// Unlike Sconto1, this discount and the next two map to columns that carry the property's own
	 /// name.
	 /// </summary>
	 [DataMember() ,Column(Name="Sconto2")]
	 public decimal Sconto2 
		{
		get 
		{
		 return mSconto2;
		}
		set 
		{
		  if(mSconto2 != value)
		  {
				RaiseNotifyPropertyChanging("Sconto2");
				this.mSconto2 = value; 
				RaiseNotifyPropertyChanged("Sconto2");  
		  }
		}
		}
	
	 [DataMember() ,Column(Name="Sconto3")]
	 public decimal Sconto3 
		{
		get 
		{
		 return mSconto3;
		}
		set 
		{
		  if(mSconto3 != value)
		  {
				RaiseNotifyPropertyChanging("Sconto3");
				this.mSconto3 = value; 
				RaiseNotifyPropertyChanged("Sconto3");  
		  }
		}
		}
	
	 [DataMember() ,Column(Name="Sconto4")]
	 public decimal Sconto4 
		{
		get 
		{
		 return mSconto4;
		}
		set 
		{
		  if(mSconto4 != value)
		  {
				RaiseNotifyPropertyChanging("Sconto4");
				this.mSconto4 = value; 
				RaiseNotifyPropertyChanged("Sconto4");  
		  }
		}
		}
	
	 [DataMember() ,Column(Name="ScontoAValore")]
	 public decimal ScontoAValore 
		{
		get 
		{
		 return mScontoAValore;
		}
		set 
		{
		  if(mScontoAValore != value)
		  {
				RaiseNotifyPropertyChanging("ScontoAValore");
				this.mScontoAValore = value; 
				RaiseNotifyPropertyChanged("ScontoAValore");  
		  }
		}
		}
	
	 /// <summary>
	 /// Each VB-suffixed amount is a separate field from its unsuffixed counterpart, such as
	 /// Imponibile, and setting one leaves the other unchanged, so a caller must assign both.
	 /// </summary>
	 [DataMember() ,Column(Name="ImponibileVB")]
	 public decimal ImponibileVB 
		{
		get 
		{
		 return mImponibileVB;
		}
		set 
		{
		  if(mImponibileVB != value)
		  {
				RaiseNotifyPropertyChanging("ImponibileVB");
				this.mImponibileVB = value; 
				RaiseNotifyPropertyChanged("ImponibileVB");  
		  }
		}
		}
	
	 [DataMember() ,Column(Name="ImpostaVB")]
	 public decimal ImpostaVB 
		{
		get 
		{
		 return mImpostaVB;
		}
		set 
		{
		  if(mImpostaVB != value)
		  {
				RaiseNotifyPropertyChanging("ImpostaVB");
				this.mImpostaVB = value; 
				RaiseNotifyPropertyChanged("ImpostaVB");  
		  }
		}
		}
	
	 [DataMember() ,Column(Name="ImportoNettoRiga")]
	 public decimal ImportoNettoRiga 
		{
		get 
		{
		 return mImportoNettoRiga;
		}
		set 
		{
		  if(mImportoNettoRiga != value)
		  {
				RaiseNotifyPropertyChanging("ImportoNettoRiga");
				this.mImportoNettoRiga = value; 
				RaiseNotifyPropertyChanged("ImportoNettoRiga");  
		  }
		}
		}
	
	 /// <summary>
	 /// This column name ends in Vb, while the other suffixed amounts end in VB; the string is
	 /// passed to the mapping exactly as written.
	 /// </summary>
	 [DataMember() ,Column(Name="ImportoNettoRigaVb")]
	 public decimal ImportoNettoRigaVb 
		{
		get 
		{
		 return mImportoNettoRigaVb;
		}
		set 
		{
		  if(mImportoNettoRigaVb != value)
		  {
				RaiseNotifyPropertyChanging("ImportoNettoRigaVb");
				this.mImportoNettoRigaVb = value; 
				RaiseNotifyPropertyChanged("ImportoNettoRigaVb");  
		  }
		}
		}
	
	 [DataMember() ,Column(Name="TotaleVB")]
	 public decimal TotaleVB 
		{
		get 
		{
		 return mTotaleVB;
		}
		set 
		{
		  if(mTotaleVB != value)
		  {
				RaiseNotifyPropertyChanging("TotaleVB");
				this.mTotaleVB = value; 
				RaiseNotifyPropertyChanged("TotaleVB");  
		  }
		}
		}
	
	 [DataMember() ,Column(Name="ImportoSconto")]
	 public decimal ImportoSconto 
		{
		get 
		{
		 return mImportoSconto;
		}
		set 
		{
		  if(mImportoSconto != value)
		  {
				RaiseNotifyPropertyChanging("ImportoSconto");
				this.mImportoSconto = value; 
				RaiseNotifyPropertyChanged("ImportoSconto");  
		  }
		}
		}
	
	 [DataMember() ,Column(Name="ImportoScontoAgente")]
	 public decimal ImportoScontoAgente 
		{
		get 
		{
		 return mImportoScontoAgente;
		}
		set 
		{
		  if(mImportoScontoAgente != value)
		  {
				RaiseNotifyPropertyChanging("ImportoScontoAgente");
				this.mImportoScontoAgente = value; 
				RaiseNotifyPropertyChanged("ImportoScontoAgente");  
		  }
		}
		}
	
	 [DataMember() ,Column(Name="ImportoScontoAgenteVB")]
	 public decimal ImportoScontoAgenteVB 
		{
		get 
		{
		 return mImportoScontoAgenteVB;
		}
		set 
		{
		  if(mImportoScontoAgenteVB != value)
		  {
				RaiseNotifyPropertyChanging("ImportoScontoAgenteVB");
				this.mImportoScontoAgenteVB = value; 
				RaiseNotifyPropertyChanged("ImportoScontoAgenteVB");  
		  }
		}
		}
	
	 [DataMember() ,Column(Name="Imponibile")]
	 public decimal Imponibile 
		{
		get 
		{
		 return mImponibile;
		}
		set 
		{
		  if(mImponibile != value)
		  {
				RaiseNotifyPropertyChanging("Imponibile");
				this.mImponibile = value; 
				RaiseNotifyPropertyChanged("Imponibile");  
		  }
		}
		}
	
	 [DataMember() ,Column(Name="Imposta")]
	 public decimal Imposta 
		{
		get 
		{
		 return mImposta;
		}
		set 
		{
		  if(mImposta != value)
		  {
				RaiseNotifyPropertyChanging("Imposta");
				this.mImposta = value; 
				RaiseNotifyPropertyChanged("Imposta");  
		  }
		}
		}
	
	 /// <summary>
	 /// Totale is not derived from Imponibile and Imposta because all three are independent fields:
	 /// with Imponibile 100 and Imposta 22, a caller still has to set Totale to 122 itself.
	 /// </summary>
	 [DataMember() ,Column(Name="Totale")]
	 public decimal Totale 
		{
		get 
		{
		 return mTotale;
		}
		set 
		{
		  if(mTotale != value)
		  {
				RaiseNotifyPropertyChanging("Totale");
				this.mTotale = value; 
				RaiseNotifyPropertyChanged("Totale");  
		  }
		}
		}
	
	 /// <summary>
	 /// Qta, QtaBase and FattoreConversione are stored independently; for example, setting Qta to 2
	 /// with FattoreConversione 6 does not change QtaBase, which keeps whatever value was last
	 /// assigned.
	 /// </summary>
	 [DataMember() ,Column(Name="Qta")]
	 public decimal Qta 
		{
		get 
		{
		 return mQta;
		}
		set 
		{
		  if(mQta != value)
		  {
				RaiseNotifyPropertyChanging("Qta");
				this.mQta = value; 
				RaiseNotifyPropertyChanged("Qta");  
		  }
		}
		}
	
	 [DataMember() ,Column(Name="QtaBase")]
	 public decimal QtaBase 
		{
		get 
		{
		 return mQtaBase;
		}
		set 
		{
		  if(mQtaBase != value)
		  {
				RaiseNotifyPropertyChanging("QtaBase");
				this.mQtaBase = value; 
				RaiseNotifyPropertyChanged("QtaBase");  
		  }
		}
		}
	
	 [DataMember() ,Column(Name="FattoreConversione")]
	 public decimal FattoreConversione 
		{
		get 
		{
		 return mFattoreConversione;
		}
		set 
		{
		  if(mFattoreConversione != value)
		  {
				RaiseNotifyPropertyChanging("FattoreConversione");
				this.mFattoreConversione = value; 
				RaiseNotifyPropertyChanged("FattoreConversione");  
		  }
		}
		}
	
	 /// <summary>
	 /// The property and its notifications use the name QtaReso, but the Column attribute maps it
	 /// to QtaDaRitirare, so on the storage side the value appears under that name.
	 /// </summary>
	 [DataMember() ,Column(Name="QtaDaRitirare")]
	 public decimal QtaReso 
		{
		get 
		{
		 return mQtaReso;
		}
		set 
		{
		  if(mQtaReso != value)
		  {
				RaiseNotifyPropertyChanging("QtaReso");
				this.mQtaReso = value; 
				RaiseNotifyPropertyChanged("QtaReso");  
		  }
		}
		}
	
	 /// <summary>
	 /// PesoNetto, PesoLordo and Cubaggio have no checks, so negative values or a net weight above
	 /// the gross weight are stored and notified like any other change.
	 /// </summary>
	 [DataMember() ,Column(Name="PesoNetto")]
	 public decimal PesoNetto 
		{
		get 
		{
		 return mPesoNetto;
		}
		set 
		{
		  if(mPesoNetto != value)
		  {
				RaiseNotifyPropertyChanging("PesoNetto");
				this.mPesoNetto = value; 
				RaiseNotifyPropertyChanged("PesoNetto");  
		  }
		}
		}
	
	 [DataMember() ,Column(Name="PesoLordo")]
	 public decimal PesoLordo 
		{
		get 
		{
		 return mPesoLordo;
		}
		set 
		{
		  if(mPesoLordo != value)
		  {
				RaiseNotifyPropertyChanging("PesoLordo");
				this.mPesoLordo = value; 
				RaiseNotifyPropertyChanged("PesoLordo");  
		  }
		}
		}
	
	 [DataMember() ,Column(Name="Cubaggio")]
	 public decimal Cubaggio 
		{
		get 
		{
		 return mCubaggio;
		}
		set 
		{
		  if(mCubaggio != value)
		  {
				RaiseNotifyPropertyChanging("Cubaggio");
				this.mCubaggio = value; 
				RaiseNotifyPropertyChanged("Cubaggio");  
		  }
		}
		}
	
	 /// <summary>
	 /// String setters use the string equality operator, which compares contents case-sensitively:
	 /// an equal string held in a different instance raises nothing, while null and the empty
	 /// string count as different values.
	 /// </summary>
	 [DataMember() ,Column(Name="CodArt")]
	 public string CodArt 
		{
		get 
		{
		 return mCodArt;
		}
		set 
		{
		  if(mCodArt != value)
		  {
				RaiseNotifyPropertyChanging("CodArt");
				this.mCodArt = value; 
				RaiseNotifyPropertyChanged("CodArt");  
		  }
		}
		}
	
	 [DataMember() ,Column(Name="Descrizione")]
	 public string Descrizione 
		{
		get 
		{
		 return mDescrizione;
		}
		set 
		{
		  if(mDescrizione != value)
		  {
				RaiseNotifyPropertyChanging("Descrizione");
				this.mDescrizione = value; 
				RaiseNotifyPropertyChanged("Descrizione");  
		  }
		}
		}
	
	 [DataMember() ,Column(Name="CodUnMis")]
	 public string CodUnMis 
		{
		get 
		{
		 return mCodUnMis;
		}
		set 
		{
		  if(mCodUnMis != value)
		  {
				RaiseNotifyPropertyChanging("CodUnMis");
				this.mCodUnMis = value; 
				RaiseNotifyPropertyChanged("CodUnMis");  
		  }
		}
		}
	
	 /// <summary>
	 /// The code is stored as given, with no trimming or lookup, so "A1" and "A1 " are different
	 /// values and switching between them raises both notifications.
	 /// </summary>
	 [DataMember() ,Column(Name="CodIva")]
	 public string CodIva 
		{
		get 
		{
		 return mCodIva;
		}
		set 
		{
		  if(mCodIva != value)
		  {
				RaiseNotifyPropertyChanging("CodIva");
				this.mCodIva = value; 
				RaiseNotifyPropertyChanged("CodIva");  
		  }
		}
		}
	
	 /// <summary>
	 /// For any new column, follow the same sequence of guard, Changing, assignment and Changed,
	 /// with the property's own name string, so listeners of the base class see the change.
	 /// </summary>
	 [DataMember() ,Column(Name="CodDep")]
	 public string CodDep 
		{
		get 
		{
		 return mCodDep;
		}
		set 
		{
		  if(mCodDep != value)
		  {
				RaiseNotifyPropertyChanging("CodDep");
				this.mCodDep = value; 
				RaiseNotifyPropertyChanged("CodDep");  
		  }
		}
		}
}
