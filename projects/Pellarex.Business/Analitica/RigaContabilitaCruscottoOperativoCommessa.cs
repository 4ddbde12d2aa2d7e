/*
 * Carries one row of values as a serializable entity: each private field sits behind a DataMember
 * property tagged with a Column name, and every setter notifies changing, stores, then notifies
 * changed, through RaiseNotifyPropertyChanging and RaiseNotifyPropertyChanged, which this class
 * does not define. No property computes, derives or validates anything, and a setter only decides
 * whether the incoming value is new, using the type's own != operator. Properties may be set in
 * any order. A field never assigned keeps its type default, such as 0 for ints and null for
 * strings.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
	/// <summary>
	/// Entity per RigaContabilitaCruscottoOperativoCommessa
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaContabilitaCruscottoOperativoCommessa : AbstractTempTableItem
	{

				/// <summary>
				/// IdPrimaNota, NumeroRiga and IdRiga are three independent ints, and nothing here
				/// keeps them unique or in sequence, so duplicates and zero are stored as given.
				/// </summary>
				private int mIdPrimaNota;

				private int mNumeroRiga;

				private int mIdRiga;

				private Pellarex.Enum.TipoRigaPrimaNota mTipoRiga;

				private Pellarex.Enum.TipoAnagraficaOperativa mTipoCliFor;

				private string mCodConto;

				private string mDescrizione;

				private string mCodDivisa;

				/// <summary>
				/// Dare and Avere are two separate decimals with no rule binding them: setting one
				/// never clears or adjusts the other, and neither is checked for sign.
				/// </summary>
				private decimal mImportoDare;

				private decimal mImportoAvere;

				private string mPartita;

				private string mCommento; 
		
			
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
						// Repeating the current value does nothing: setting 42 twice fires the
						// changing/changed pair only on the first call.
						if (this.mIdPrimaNota != value)
						{
							// This fires while the field still holds the old value, so a listener
							// reading IdPrimaNota here sees the value about to be replaced; if it
							// throws, the store below never runs.
							this.RaiseNotifyPropertyChanging("IdPrimaNota");
							this.mIdPrimaNota = value;
							// This fires only after the store, so a listener now reads the new
							// value; if this call throws, the field has already changed.
							this.RaiseNotifyPropertyChanged("IdPrimaNota");
						}
		    }
		}	
		
			
		/// <summary>
		/// NumeroRiga
		/// </summary>
		[DataMember]
		[Column(Name="NumeroRiga")]
				public int NumeroRiga
				{
		    get	{ return this.mNumeroRiga; }
					set
					{		
						if (this.mNumeroRiga != value)
						{
							this.RaiseNotifyPropertyChanging("NumeroRiga");
							this.mNumeroRiga = value;
							this.RaiseNotifyPropertyChanged("NumeroRiga");
						}
		    }
		}	
		
			
		/// <summary>
		/// IdRiga
		/// </summary>
		[DataMember]
		[Column(Name="IdRiga")]
				public int IdRiga
				{
		    get	{ return this.mIdRiga; }
					set
					{		
						if (this.mIdRiga != value)
						{
							this.RaiseNotifyPropertyChanging("IdRiga");
							this.mIdRiga = value;
							this.RaiseNotifyPropertyChanged("IdRiga");
						}
		    }
		}	
		
			
		/// <summary>
		/// TipoRiga
		/// </summary>
		[DataMember]
		[Column(Name="TipoRiga")]
				public Pellarex.Enum.TipoRigaPrimaNota TipoRiga
				{
		    get	{ return this.mTipoRiga; }
					set
					{		
						if (this.mTipoRiga != value)
						{
							this.RaiseNotifyPropertyChanging("TipoRiga");
							this.mTipoRiga = value;
							this.RaiseNotifyPropertyChanged("TipoRiga");
						}
		    }
		}	
		
			
		/// <summary>
		/// Tipo Anagrafica
		/// </summary>
		[DataMember]
		[Column(Name="TipoAnagrafica")]
				public Pellarex.Enum.TipoAnagraficaOperativa TipoCliFor
				{
		    get	{ return this.mTipoCliFor; }
					set
					{		
						if (this.mTipoCliFor != value)
						{
							// The Column attribute names this TipoAnagrafica while both
							// notifications carry TipoCliFor, so code keyed on the column name and
							// code keyed on the notification string see two names for one value.
							this.RaiseNotifyPropertyChanging("TipoCliFor");
							this.mTipoCliFor = value;
							this.RaiseNotifyPropertyChanged("TipoCliFor");
						}
		    }
		}	
		
			
		/// <summary>
		/// CodConto
		/// </summary>
		[DataMember]
		[Column(Name="CodConto")]
				public string CodConto
				{
		    get	{ return this.mCodConto; }
					set
					{		
						// String != compares contents, not references: an equal string built
						// elsewhere counts as no change, null to null is no change, and null to
						// empty string is a change.
						if (this.mCodConto != value)
						{
							this.RaiseNotifyPropertyChanging("CodConto");
							this.mCodConto = value;
							this.RaiseNotifyPropertyChanged("CodConto");
						}
		    }
		}	
		
			
		/// <summary>
		/// Descrizione
		/// </summary>
		[DataMember]
		[Column(Name="Descrizione")]
				public string Descrizione
				{
		    get	{ return this.mDescrizione; }
					set
					{		
						if (this.mDescrizione != value)
						{
							this.RaiseNotifyPropertyChanging("Descrizione");
							this.mDescrizione = value;
							this.RaiseNotifyPropertyChanged("Descrizione");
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
						if (this.mCodDivisa != value)
						{
							this.RaiseNotifyPropertyChanging("CodDivisa");
							this.mCodDivisa = value;
							this.RaiseNotifyPropertyChanged("CodDivisa");
						}
		    }
		}	
		
			
		/// <summary>
		/// ImportoDare
		/// </summary>
		[DataMember]
		[Column(Name="ImportoDare")]
				public decimal ImportoDare
				{
		    get	{ return this.mImportoDare; }
					set
					{		
						// Decimal != ignores trailing zeros: with 5m stored, assigning 5.00m
						// compares equal, so the field keeps 5m with its old scale and no
						// notification fires.
						if (this.mImportoDare != value)
						{
							this.RaiseNotifyPropertyChanging("ImportoDare");
							this.mImportoDare = value;
							this.RaiseNotifyPropertyChanged("ImportoDare");
						}
		    }
		}	
		
			
		/// <summary>
		/// ImportoAvere
		/// </summary>
		[DataMember]
		[Column(Name="ImportoAvere")]
				public decimal ImportoAvere
				{
		    get	{ return this.mImportoAvere; }
					set
					{		
						if (this.mImportoAvere != value)
						{
							this.RaiseNotifyPropertyChanging("ImportoAvere");
							this.mImportoAvere = value;
							this.RaiseNotifyPropertyChanged("ImportoAvere");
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
		
	}  
}
