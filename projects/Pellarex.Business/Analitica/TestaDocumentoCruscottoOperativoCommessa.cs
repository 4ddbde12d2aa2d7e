/*
 * Holds the header values of one document as a serializable entity shaped like the accounting
 * header, with private fields behind DataMember properties tagged with Column names. Each setter
 * notifies changing, stores, then notifies changed, and does so only when the value differs.
 * Beside the identifiers, dates and codes, it carries a payment code, a closure state and six
 * decimal totals, and no member derives any of them from another. Setting one property never
 * touches another field, so whoever assigns the totals, currency and closure state must keep them
 * consistent.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
	/// <summary>
	/// Entity per TestaDocumentoCruscottoOperativoCommessa
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class TestaDocumentoCruscottoOperativoCommessa : AbstractTempTableItem
	{

				/// <summary>
				/// IdDoc and IdMovCommessa start at 0 and accept any int, so an unassigned id
				/// cannot be told apart from a stored 0.
				/// </summary>
				private int mIdDoc;

				private int mIdMovCommessa;

				private System.DateTime mDataRegistrazione;

				private System.DateTime mDataDocumento;

				private string mCodCausale;

				private string mRiferimento;

				private string mPartita;

				private string mNumeroDocumento;

				private string mSezionaleIva;

				/// <summary>
				/// Of the three entities, only this one carries a payment code. It is stored as
				/// given, with no format check.
				/// </summary>
				private string mCodPagamento;

				private string mCodDivisa;

				private decimal mTotImponibile;

				private decimal mTotImposta;

				private decimal mTotDocumento;

				private string mCommento;

				/// <summary>
				/// This starts at the enum's zero value. Changing the closure state leaves every
				/// total and date untouched.
				/// </summary>
				private Pellarex.Enum.StatoChiusuraDocumento mStatoChiusura;

				private string mRagioneSociale;

				private decimal mTotMerce;

				private decimal mTotNonImponibile;

				private decimal mTotDaPagare;

				private Pellarex.Enum.TipologiaDocumento mTipoDocumento; 
		
			
		/// <summary>
		/// Id Doc
		/// </summary>
		[DataMember]
		[Column(Name="IdDoc")]
				public int IdDoc
				{
		    get	{ return this.mIdDoc; }
					set
					{		
						// The guard keeps a repeated assignment free of notifications: setting
						// IdDoc to 7 twice raises the changing/changed pair once.
						if (this.mIdDoc != value)
						{
							// This is raised before the store, so listeners see the old IdDoc; an
							// exception from a listener here leaves the field unchanged.
							this.RaiseNotifyPropertyChanging("IdDoc");
							this.mIdDoc = value;
							this.RaiseNotifyPropertyChanged("IdDoc");
						}
		    }
		}	
		
			
		/// <summary>
		/// Id MovCommessa
		/// </summary>
		[DataMember]
		[Column(Name="IdMovCommessa")]
				public int IdMovCommessa
				{
		    get	{ return this.mIdMovCommessa; }
					set
					{		
						if (this.mIdMovCommessa != value)
						{
							this.RaiseNotifyPropertyChanging("IdMovCommessa");
							this.mIdMovCommessa = value;
							this.RaiseNotifyPropertyChanged("IdMovCommessa");
						}
		    }
		}	
		
			
		/// <summary>
		/// DataRegistrazione
		/// </summary>
		[DataMember]
		[Column(Name="DataRegistrazione")]
				public System.DateTime DataRegistrazione
				{
		    get	{ return this.mDataRegistrazione; }
					set
					{		
						// Comparing DateTime values ignores Kind, so only a different tick count
						// is treated as a new registration date.
						if (this.mDataRegistrazione != value)
						{
							this.RaiseNotifyPropertyChanging("DataRegistrazione");
							this.mDataRegistrazione = value;
							this.RaiseNotifyPropertyChanged("DataRegistrazione");
						}
		    }
		}	
		
			
		/// <summary>
		/// DataDocumento
		/// </summary>
		[DataMember]
		[Column(Name="DataDocumento")]
				public System.DateTime DataDocumento
				{
		    get	{ return this.mDataDocumento; }
					set
					{		
						if (this.mDataDocumento != value)
						{
							this.RaiseNotifyPropertyChanging("DataDocumento");
							this.mDataDocumento = value;
							this.RaiseNotifyPropertyChanged("DataDocumento");
						}
		    }
		}	
		
			
		/// <summary>
		/// Cod Causale
		/// </summary>
		[DataMember]
		[Column(Name="CodCausale")]
				public string CodCausale
				{
		    get	{ return this.mCodCausale; }
					set
					{		
						if (this.mCodCausale != value)
						{
							this.RaiseNotifyPropertyChanging("CodCausale");
							this.mCodCausale = value;
							this.RaiseNotifyPropertyChanged("CodCausale");
						}
		    }
		}	
		
			
		/// <summary>
		/// Riferimento
		/// </summary>
		[DataMember]
		[Column(Name="Riferimento")]
				public string Riferimento
				{
		    get	{ return this.mRiferimento; }
					set
					{		
						if (this.mRiferimento != value)
						{
							this.RaiseNotifyPropertyChanging("Riferimento");
							this.mRiferimento = value;
							this.RaiseNotifyPropertyChanged("Riferimento");
						}
		    }
		}	
		
			
		/// <summary>
		/// Partita
		/// </summary>
		[DataMember]
		[Column(Name="Partita")]
				public string Partita
				{
		    get	{ return this.mPartita; }
					set
					{		
						// Partita and NumeroDocumento are free strings; an empty string and null
						// count as different values, so moving between them notifies.
						if (this.mPartita != value)
						{
							this.RaiseNotifyPropertyChanging("Partita");
							this.mPartita = value;
							this.RaiseNotifyPropertyChanged("Partita");
						}
		    }
		}	
		
			
		/// <summary>
		/// NumeroDocumento
		/// </summary>
		[DataMember]
		[Column(Name="NumeroDocumento")]
				public string NumeroDocumento
				{
		    get	{ return this.mNumeroDocumento; }
					set
					{		
						if (this.mNumeroDocumento != value)
						{
							this.RaiseNotifyPropertyChanging("NumeroDocumento");
							this.mNumeroDocumento = value;
							this.RaiseNotifyPropertyChanged("NumeroDocumento");
						}
		    }
		}	
		
			
		/// <summary>
		/// SezionaleIva
		/// </summary>
		[DataMember]
		[Column(Name="SezionaleIva")]
				public string SezionaleIva
				{
		    get	{ return this.mSezionaleIva; }
					set
					{		
						if (this.mSezionaleIva != value)
						{
							this.RaiseNotifyPropertyChanging("SezionaleIva");
							this.mSezionaleIva = value;
							this.RaiseNotifyPropertyChanged("SezionaleIva");
						}
		    }
		}	
		
			
		/// <summary>
		/// CodPagamento
		/// </summary>
		[DataMember]
		[Column(Name="CodPagamento")]
				public string CodPagamento
				{
		    get	{ return this.mCodPagamento; }
					set
					{		
						if (this.mCodPagamento != value)
						{
							this.RaiseNotifyPropertyChanging("CodPagamento");
							this.mCodPagamento = value;
							this.RaiseNotifyPropertyChanged("CodPagamento");
						}
		    }
		}	
		
			
		/// <summary>
		/// CodDivisa
		/// </summary>
		[DataMember]
		[Column(Name="CodDivisa")]
				public string CodDivisa
				{
		    get	{ return this.mCodDivisa; }
					set
					{		
						// Changing CodDivisa converts nothing: all six decimal totals keep their
						// amounts, whatever currency code is set.
						if (this.mCodDivisa != value)
						{
							this.RaiseNotifyPropertyChanging("CodDivisa");
							this.mCodDivisa = value;
							this.RaiseNotifyPropertyChanged("CodDivisa");
						}
		    }
		}	
		
			
		/// <summary>
		/// TotImponibile
		/// </summary>
		[DataMember]
		[Column(Name="TotImponibile")]
				public decimal TotImponibile
				{
		    get	{ return this.mTotImponibile; }
					set
					{		
						// Decimal comparison is exact and ignores scale: a value computed as 0.1m
						// + 0.2m equals a stored 0.3m, so no notification fires.
						if (this.mTotImponibile != value)
						{
							this.RaiseNotifyPropertyChanging("TotImponibile");
							this.mTotImponibile = value;
							this.RaiseNotifyPropertyChanged("TotImponibile");
						}
		    }
		}	
		
			
		/// <summary>
		/// TotImposta
		/// </summary>
		[DataMember]
		[Column(Name="TotImposta")]
				public decimal TotImposta
				{
		    get	{ return this.mTotImposta; }
					set
					{		
						if (this.mTotImposta != value)
						{
							this.RaiseNotifyPropertyChanging("TotImposta");
							this.mTotImposta = value;
							this.RaiseNotifyPropertyChanged("TotImposta");
						}
		    }
		}	
		
			
		/// <summary>
		/// TotDocumento
		/// </summary>
		[DataMember]
		[Column(Name="TotDocumento")]
				public decimal TotDocumento
				{
		    get	{ return this.mTotDocumento; }
					set
					{		
						if (this.mTotDocumento != value)
						{
							this.RaiseNotifyPropertyChanging("TotDocumento");
							this.mTotDocumento = value;
							this.RaiseNotifyPropertyChanged("TotDocumento");
						}
		    }
		}	
		
			
		/// <summary>
		/// Commento
		/// </summary>
		[DataMember]
		[Column(Name="Commento")]
				public string Commento
				{
		    get	{ return this.mCommento; }
					set
					{		
						if (this.mCommento != value)
						{
							// Commento is stored whole, with no length limit applied before it
							// reaches the field.
							this.RaiseNotifyPropertyChanging("Commento");
							this.mCommento = value;
							this.RaiseNotifyPropertyChanged("Commento");
						}
		    }
		}	
		
			
		/// <summary>
		/// Stato Chiusura
		/// </summary>
		[DataMember]
		[Column(Name="StatoChiusura")]
				public Pellarex.Enum.StatoChiusuraDocumento StatoChiusura
				{
		    get	{ return this.mStatoChiusura; }
					set
					{		
						// Enum comparison is by underlying number, so assigning an undefined
						// numeric value still passes the guard, is stored and notifies; nothing
						// limits it to named members.
						if (this.mStatoChiusura != value)
						{
							this.RaiseNotifyPropertyChanging("StatoChiusura");
							this.mStatoChiusura = value;
							this.RaiseNotifyPropertyChanged("StatoChiusura");
						}
		    }
		}	
		
			
		/// <summary>
		/// Ragione Sociale
		/// </summary>
		[DataMember]
		[Column(Name="RagioneSociale")]
				public string RagioneSociale
				{
		    get	{ return this.mRagioneSociale; }
					set
					{		
						if (this.mRagioneSociale != value)
						{
							this.RaiseNotifyPropertyChanging("RagioneSociale");
							this.mRagioneSociale = value;
							this.RaiseNotifyPropertyChanged("RagioneSociale");
						}
		    }
		}	
		
			
		/// <summary>
		/// Tot Merce
		/// </summary>
		[DataMember]
		[Column(Name="TotMerce")]
				public decimal TotMerce
				{
		    get	{ return this.mTotMerce; }
					set
					{		
						// TotMerce sits beside TotImponibile and TotNonImponibile with no sum
						// enforced, so setting it leaves the other two as they were.
						if (this.mTotMerce != value)
						{
							this.RaiseNotifyPropertyChanging("TotMerce");
							this.mTotMerce = value;
							this.RaiseNotifyPropertyChanged("TotMerce");
						}
		    }
		}	
		
			
		/// <summary>
		/// Tot Non Imponibile
		/// </summary>
		[DataMember]
		[Column(Name="TotNonImp")]
				public decimal TotNonImponibile
				{
		    get	{ return this.mTotNonImponibile; }
					set
					{		
						// The Column attribute names this TotNonImp while the notifications carry
						// TotNonImponibile, so the two names refer to one value.
						if (this.mTotNonImponibile != value)
						{
							this.RaiseNotifyPropertyChanging("TotNonImponibile");
							this.mTotNonImponibile = value;
							this.RaiseNotifyPropertyChanged("TotNonImponibile");
						}
		    }
		}	
		
			
		/// <summary>
		/// Tot Da Pagare
		/// </summary>
		[DataMember]
		[Column(Name="TotDaPagare")]
				public decimal TotDaPagare
				{
		    get	{ return this.mTotDaPagare; }
					set
					{		
						// TotDaPagare is not derived from TotDocumento or any other total:
						// TotDocumento 122 and TotDaPagare 0 can coexist, since each setter acts
						// alone.
						if (this.mTotDaPagare != value)
						{
							this.RaiseNotifyPropertyChanging("TotDaPagare");
							this.mTotDaPagare = value;
							this.RaiseNotifyPropertyChanged("TotDaPagare");
						}
		    }
		}	
		
			
		/// <summary>
		/// Tipo Documento
		/// </summary>
		[DataMember]
		[Column(Name="TipoDocumento")]
				public Pellarex.Enum.TipologiaDocumento TipoDocumento
				{
		    get	{ return this.mTipoDocumento; }
					set
					{		
						// The accounting header's Column name for this property is
						// TipoDocumentoPrimaNota, but here the column carries the property's own
						// name, TipoDocumento.
						if (this.mTipoDocumento != value)
						{
							this.RaiseNotifyPropertyChanging("TipoDocumento");
							this.mTipoDocumento = value;
							// This is raised after the store, so a throwing listener still leaves
							// TipoDocumento updated. The changing notification above is the last
							// point where the old value is visible.
							this.RaiseNotifyPropertyChanged("TipoDocumento");
						}
		    }
		}	
		
	}  
}
