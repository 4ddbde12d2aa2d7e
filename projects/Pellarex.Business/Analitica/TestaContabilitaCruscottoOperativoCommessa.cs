/*
 * Holds the header values of one accounting record as a serializable entity built like the row
 * entity, with private fields behind DataMember properties tagged with Column names. Each setter
 * notifies changing, stores, then notifies changed, and does so only when the value differs. It
 * shares property names such as IdPrimaNota, Partita, CodDivisa and Commento with the row entity,
 * but nothing here links instances or checks that a header agrees with its rows. Dates are plain
 * DateTime values, and no member derives any of the three decimal totals from another.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
	/// <summary>
	/// Entity per TestaContabilitaCruscottoOperativoCommessa
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class TestaContabilitaCruscottoOperativoCommessa : AbstractTempTableItem
	{

				private Pellarex.Enum.TipoRegistro mTipoRegIva;

				private int mIdPrimaNota;

				private int mIdMovCommessa;

				/// <summary>
				/// The four DateTime fields start at DateTime.MinValue until assigned, so an unset
				/// date cannot be told apart from one deliberately set to that minimum.
				/// </summary>
				private System.DateTime mDataRegistrazione;

				private System.DateTime mDataDocumento;

				private string mCodCausale;

				private string mRagioneSociale;

				private string mRiferimento;

				private string mPartita;

				private string mNumeroDocumento;

				private string mSezionaleIva;

				/// <summary>
				/// Protocollo is an int while NumeroDocumento and SezionaleIva are strings, so an
				/// unset protocol reads as 0 rather than null.
				/// </summary>
				private int mProtocollo;

				private string mCodDivisa;

				/// <summary>
				/// TotImponibile, TotImposta and TotDocumento are stored independently: setting
				/// TotImponibile to 100 and TotImposta to 22 leaves TotDocumento at whatever was
				/// last assigned, for example 0, rather than 122.
				/// </summary>
				private decimal mTotImponibile;

				private decimal mTotImposta;

				private decimal mTotDocumento;

				private string mCommento;

				private System.DateTime mDataIva;

				private System.DateTime mDataCompetenza;

				private Pellarex.Enum.TipologiaDocumento mTipoDocumento; 
		
			
		/// <summary>
		/// Tipo Registro
		/// </summary>
		[DataMember]
		[Column(Name="TipoRegIva")]
				public Pellarex.Enum.TipoRegistro TipoRegIva
				{
		    get	{ return this.mTipoRegIva; }
					set
					{		
						// Enum != compares underlying numbers, so if two enum names share a value,
						// switching from one to the other counts as no change and raises nothing.
						if (this.mTipoRegIva != value)
						{
							this.RaiseNotifyPropertyChanging("TipoRegIva");
							this.mTipoRegIva = value;
							this.RaiseNotifyPropertyChanged("TipoRegIva");
						}
		    }
		}	
		
			
		/// <summary>
		/// Id PrimaNota
		/// </summary>
		[DataMember]
		[Column(Name="IdPrimaNota")]
				public int IdPrimaNota
				{
		    get	{ return this.mIdPrimaNota; }
					set
					{		
						if (this.mIdPrimaNota != value)
						{
							this.RaiseNotifyPropertyChanging("IdPrimaNota");
							// The store sits between the two notifications, so the
							// changing/changed pair brackets exactly one assignment of the field.
							this.mIdPrimaNota = value;
							this.RaiseNotifyPropertyChanged("IdPrimaNota");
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
		/// Data Registrazione
		/// </summary>
		[DataMember]
		[Column(Name="DataRegistrazione")]
				public System.DateTime DataRegistrazione
				{
		    get	{ return this.mDataRegistrazione; }
					set
					{		
						// DateTime != compares ticks and ignores Kind: the same tick count tagged
						// Utc instead of Local counts as no change, so the stored Kind stays as it
						// was.
						if (this.mDataRegistrazione != value)
						{
							this.RaiseNotifyPropertyChanging("DataRegistrazione");
							this.mDataRegistrazione = value;
							this.RaiseNotifyPropertyChanged("DataRegistrazione");
						}
		    }
		}	
		
			
		/// <summary>
		/// Data Documento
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
						// Strings compare by ordinal, case-sensitive contents, so changing only
						// the case of CodCausale, say from ab to AB, counts as a change and raises
						// both notifications.
						if (this.mCodCausale != value)
						{
							this.RaiseNotifyPropertyChanging("CodCausale");
							this.mCodCausale = value;
							this.RaiseNotifyPropertyChanged("CodCausale");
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
						// RagioneSociale is stored as given, with no trimming or empty-to-null
						// mapping, so a value with a trailing space differs from one without and
						// notifies.
						if (this.mRagioneSociale != value)
						{
							this.RaiseNotifyPropertyChanging("RagioneSociale");
							this.mRagioneSociale = value;
							this.RaiseNotifyPropertyChanged("RagioneSociale");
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
						if (this.mPartita != value)
						{
							this.RaiseNotifyPropertyChanging("Partita");
							this.mPartita = value;
							this.RaiseNotifyPropertyChanged("Partita");
						}
		    }
		}	
		
			
		/// <summary>
		/// Numero Documento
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
		/// Cod Sezionale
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
		/// Protocollo
		/// </summary>
		[DataMember]
		[Column(Name="Protocollo")]
				public int Protocollo
				{
		    get	{ return this.mProtocollo; }
					set
					{		
						// There is no range check here: 0 and negative protocol numbers are stored
						// and notified like any other change.
						if (this.mProtocollo != value)
						{
							this.RaiseNotifyPropertyChanging("Protocollo");
							this.mProtocollo = value;
							this.RaiseNotifyPropertyChanged("Protocollo");
						}
		    }
		}	
		
			
		/// <summary>
		/// Cod Divisa
		/// </summary>
		[DataMember]
		[Column(Name="CodDivisa")]
				public string CodDivisa
				{
		    get	{ return this.mCodDivisa; }
					set
					{		
						if (this.mCodDivisa != value)
						{
							this.RaiseNotifyPropertyChanging("CodDivisa");
							this.mCodDivisa = value;
							this.RaiseNotifyPropertyChanged("CodDivisa");
						}
		    }
		}	
		
			
		/// <summary>
		/// Tot Imponibile
		/// </summary>
		[DataMember]
		[Column(Name="TotImponibile")]
				public decimal TotImponibile
				{
		    get	{ return this.mTotImponibile; }
					set
					{		
						if (this.mTotImponibile != value)
						{
							this.RaiseNotifyPropertyChanging("TotImponibile");
							this.mTotImponibile = value;
							// Notifying after the store lets a listener that recomputes totals
							// read the new TotImponibile; no such recomputation happens inside
							// this class.
							this.RaiseNotifyPropertyChanged("TotImponibile");
						}
		    }
		}	
		
			
		/// <summary>
		/// Tot Imposta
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
		/// Tot Documento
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
							// There is no sign check, so a TotDocumento of -50 is kept exactly as
							// given.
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
							this.RaiseNotifyPropertyChanging("Commento");
							this.mCommento = value;
							this.RaiseNotifyPropertyChanged("Commento");
						}
		    }
		}	
		
			
		/// <summary>
		/// Data Iva
		/// </summary>
		[DataMember]
		[Column(Name="DataIva")]
				public System.DateTime DataIva
				{
		    get	{ return this.mDataIva; }
					set
					{		
						// The time-of-day part is kept, not truncated, so two values on the same
						// day with different times compare unequal and the second still notifies.
						if (this.mDataIva != value)
						{
							this.RaiseNotifyPropertyChanging("DataIva");
							this.mDataIva = value;
							this.RaiseNotifyPropertyChanged("DataIva");
						}
		    }
		}	
		
			
		/// <summary>
		/// Data Competenza
		/// </summary>
		[DataMember]
		[Column(Name="DataCompetenza")]
				public System.DateTime DataCompetenza
				{
		    get	{ return this.mDataCompetenza; }
					set
					{		
						if (this.mDataCompetenza != value)
						{
							this.RaiseNotifyPropertyChanging("DataCompetenza");
							this.mDataCompetenza = value;
							this.RaiseNotifyPropertyChanged("DataCompetenza");
						}
		    }
		}	
		
			
		/// <summary>
		/// Tipo Documento
		/// </summary>
		[DataMember]
		[Column(Name="TipoDocumentoPrimaNota")]
				public Pellarex.Enum.TipologiaDocumento TipoDocumento
				{
		    get	{ return this.mTipoDocumento; }
					set
					{		
						// The Column attribute names this TipoDocumentoPrimaNota while the
						// notifications use TipoDocumento; the document header entity maps the
						// same property name to a column called TipoDocumento.
						if (this.mTipoDocumento != value)
						{
							this.RaiseNotifyPropertyChanging("TipoDocumento");
							this.mTipoDocumento = value;
							// This is the setter's last step: if a changed listener throws here,
							// TipoDocumento already holds the new value and the exception leaves
							// the setter.
							this.RaiseNotifyPropertyChanged("TipoDocumento");
						}
		    }
		}	
		
	}  
}
