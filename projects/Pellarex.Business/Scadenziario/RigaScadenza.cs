using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Scadenziario
{
	/// <summary>
	/// Modulo Gestione Scadenze.
	/// classe contenente le singole righe delle scadenze
	/// </summary>
	/// <remarks>
	/// Nome : RigaScadenza
	/// Versione :  1.0.2.4
	/// Data Creazione: 11/11/2008
	/// Data Ultima Modifica : 11/11/2008
	/// </remarks>
	[DataContract(Namespace = "http://schemas.vendor.example/entity")]
	public class RigaScadenza : Pellarex.EstroAF.AbstractTempTableItem, ICloneable, IUpdatableEntity
	{
		#region Proprietā
		#region Proprietā Private
		/// <summary>
		/// One instalment row of the due-date register. Each public property is tied to a stored
		/// column through Column and to a short data-contract name through DataMember. The S
		/// numbers have gaps and do not follow file order. Renaming a property changes neither
		/// name. Changing a DataMember Name breaks any peer that still uses the old name, and two
		/// members sharing a Name make the contract invalid.
		/// </summary>
		private String mAnnotazioni;
		private Decimal mArrotondamento;
		private Decimal mArrotondamentoVB;
		private String mDivisa;
		private DateTime mDataDocumento;
		private Boolean mDataModificata;
		private DateTime mDataScadenza;
		private Int32 mIdAnagrafica;
		private Int32 mBancaCliente;
		private Int32 mBancaDitta;
		private Int32 mIdDistinta;
		private Int32 mIdDocumento;
		private Int32 mIdScadenza;
		private Int16 mTipologiaPagamento;
		private Decimal mImportoAvere;
		private Decimal mImportoAvereVB;
		private Decimal mImportoDare;
		private Decimal mImportoDareVB;
		private Decimal mImportoEnasarco;
		private Decimal mImportoEnasarcoVB;
		private Decimal mImportoInail;
		private Decimal mImportoInailVB;
		private Decimal mImportoInps;
		private Decimal mImportoInpsVB;
		private Decimal mImportoIrpef;
		private Decimal mImportoIrpefVB;
		private Boolean mImportoModificato;
		private Int32 mLinkApertura;
		private Int16 mLinkRataOriginale;
		private Int32 mLinkScadenzaOriginale;
		private Int16 mNumeroRata;
		private String mNumeroDocumento;
		private String mPartita;
		private Int16 mRataApertura;
		private Boolean mRataDaInsoluto;
		private StatoEffetto mStatoEffetto;
		private TipoAnagraficaOperativa mTipoAnagrafica;
		private TipologiaDocumento mTipoDocumento;
		private TipoRata mTipoRata;
		private DateTime mUltimaModifica;
		private String mUtente;
		private Int32 mIdRiga;
		private Boolean mEffetto;
		private Decimal mImportoChiusura;
		private Decimal mImportoChiusuraVB;
		private Decimal mImportoChiusuraNoProvv;
		private Decimal mImportoChiusuraNoProvvVB;
		private String mCausale;
		private String mDescrizioneTipoPagamento;
		private String mDescrizioneBancaCliente;
		private String mDescrizioneBancaDitta;
		private DateTime mOldDataScadenza;
		private TipologiaDocumento mOldTipoDocumento;
		private Decimal mOldImportoDare;
		private Decimal mOldImportoDareVB;
		private Decimal mOldImportoAvere;
		private Decimal mOldImportoAvereVB;
		private Decimal mSaldoChiusura;
		private Decimal mSaldoChiusuraVB;
		private Decimal mSaldoChiusuraNoProvv;
		private Decimal mSaldoChiusuraNoProvvVB;
		private Decimal mEnasarcoPercipienti;
		private Decimal mEnasarcoPercipientiVB;
		private Decimal mEnasarcoAzienda;
		private Decimal mEnasarcoAziendaVB;
		private Decimal mSaldoNetto;
		private Decimal mSaldoNettoVB;
		private Decimal mOldImportoIrpef;
		private Decimal mOldImportoIrpefVB;
		private Decimal mOldImportoEnasarco;
		private Decimal mOldImportoEnasarcoVB;
		private Decimal mOldEnasarcoPercipienti;
		private Decimal mOldEnasarcoPercipientiVB;
		private Decimal mOldEnasarcoAzienda;
		private Decimal mOldEnasarcoAziendaVB;
		private Decimal mOldImportoInps;
		private Decimal mOldImportoInpsVB;
		private Decimal mOldImportoInail;
		private Decimal mOldImportoInailVB;
		private Int32 mChiusuraIdDistinta;
		private Decimal mImportoIrpefNetto;
		private Decimal mImportoIrpefNettoVB;
		private Decimal mImportoInpsNetto;
		private Decimal mImportoInpsNettoVB;
		private Decimal mImportoInailNetto;
		private Decimal mImportoInailNettoVB;
		private Decimal mImportoEnasarcoNetto;
		private Decimal mImportoEnasarcoNettoVB;
		private Decimal mImportoEnasarcoPercNetto;
		private Decimal mImportoEnasarcoPercNettoVB;
		private Decimal mImportoEnasarcoAzNetto;
		private Decimal mImportoEnasarcoAzNettoVB;
		private Boolean mInsolutoNoSopensione;
		private TipologiaDocumento mTipoDocumentoOriginale;
		private String mCodiceContoRigaContabile; private Segno mSegnoChiusura;
		private StatoAutorizzazioneScadenze mStatoAutorizzScad;

		/// <summary>
		/// Indica il tipo di registro iva a cui appartiene il documento.
		/// </summary>
		private TipoRegistro mTipoRegIva;

		private Decimal mOldImportoChiusura;
		private Decimal mOldImportoChiusuraVB;
		private Decimal mOldImportoChiusuraNoProvv;
		private Decimal mOldImportoChiusuraNoProvvVB;
		private Boolean mChiusuraTipologiaEffetto;
		private Boolean mAnnotazioneModificata;
		private Boolean mNumeroDocumentoModificato;
		private Boolean mDataDocumentoModificata;

		#endregion
		#endregion

		#region Costruttori
		/// <summary>
		/// Classe del Modulo RigaScadenza
		/// </summary>
		/// <remarks>
		/// Data di Creazione:11/11/2008
		/// Data Ultima Modifica:11/11/2008
		/// </remarks>
		public RigaScadenza()
		{
			// Inizializzo ogni tipo data con la data minima
			DataDocumento = DBHelper.NullDateValue;
			// Only DataDocumento and DataScadenza start at the null date. OldDataScadenza and
			// UltimaModifica keep default(DateTime). Both assignments go through the setters, so
			// each raises a notice pair during construction whenever DBHelper.NullDateValue
			// differs from default(DateTime).
			DataScadenza = DBHelper.NullDateValue;
			// Starts at -1 rather than 0, the Int32 default that IdRiga, IdDocumento, IdDistinta
			// and the other ids keep. Code that tests IdScadenza on a freshly built row has to
			// compare with -1. Because this goes through the setter, construction raises a
			// Changing/Changed pair for IdScadenza going from 0 to -1.
			IdScadenza = -1;
		}
		#endregion

		#region Proprietā pubbliche
		/// <summary>
		/// Proprietā mAnnotazioni
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S1")]
		[Column(Name = "Annotazioni")]
		[StringLen(50)]
		public String Annotazioni
		{
			// StringLen(50) only declares the limit. This setter stores a longer string as given,
			// so the check falls to whatever reads the attribute. No other string property here
			// declares a length.
			get { return mAnnotazioni; }
			set
			{
				// String != compares by value, ordinally and case-sensitively. "abc" to "ABC"
				// counts as a change, but assigning an equal string built elsewhere does not. null
				// and "" are different, so switching between them raises both notices. All string
				// setters here use the same test.
				if (mAnnotazioni != value)
				{
					// Every setter in this class follows the same order. Changing is raised while
					// the field still holds the old value, the field is written, and then Changed
					// is raised with the new value in place. A Changing handler that reads the
					// property sees the old value; a Changed handler sees the new one. The names
					// passed are literals, so renaming a property without updating them leaves
					// listeners watching a name that never fires.
					RaiseNotifyPropertyChanging("Annotazioni");
					mAnnotazioni = value;
					RaiseNotifyPropertyChanged("Annotazioni");
				}
			}
		}

		/// <summary>
		/// Proprietā mArrotondamento
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S2")]
		[Column(Name = "Arrotondamento")]
		public Decimal Arrotondamento
		{
			get { return mArrotondamento;  }
			set
			{
				// Decimal equality ignores scale. With 1.0 stored, assigning 1.00 compares equal,
				// so nothing is written or raised and the stored value keeps one decimal place.
				// Every Decimal property in this class behaves this way.
				if (mArrotondamento != value)
				{
					RaiseNotifyPropertyChanging("Arrotondamento");
					mArrotondamento = value;
					RaiseNotifyPropertyChanged("Arrotondamento");
				}
			}
		}

		/// <summary>
		/// Proprietā mArrotondamentoVB
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S3")]
		[Column(Name = "ArrotondamentoVB")]
		public Decimal ArrotondamentoVB
		{
			get { return mArrotondamentoVB;  }
			set
			{
				if (mArrotondamentoVB != value)
				{
					RaiseNotifyPropertyChanging("ArrotondamentoVB");
					mArrotondamentoVB = value;
					RaiseNotifyPropertyChanged("ArrotondamentoVB");
				}
			}
		}

		/// <summary>
		/// Proprietā mCodDivisa
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S4")]
		[Column(Name = "CodDivisa")]
		public String Divisa
		{
			// Stored under the column CodDivisa, so property name and column name differ. The same
			// is true for DataDoc, IdBancaCliente, IdBancaDitta, IdDoc, IdTipologiaPagamento,
			// NrRata, CodCausale, the Descr columns, EnasarcoPerc and EnasarcoAz with their Old
			// and VB forms, InsolutoNoSosp, TipoDocOriginale and CodConto. Queries against the
			// table use the column names.
			get { return mDivisa; }
			set
			{
				if (mDivisa != value)
				{
					RaiseNotifyPropertyChanging("Divisa");
					mDivisa = value;
					RaiseNotifyPropertyChanged("Divisa");
				}
			}
		}

		/// <summary>
		/// Proprietā mDataDocumento
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S5")]
		[Column(Name = "DataDoc")]
		public DateTime DataDocumento
		{
			get { return mDataDocumento; }
			set
			{
				// DateTime equality compares ticks only. A value that differs from the stored one
				// just in Kind counts as unchanged: it is not stored and no notice is raised. The
				// other DateTime properties behave the same.
				if (mDataDocumento != value)
				{
					RaiseNotifyPropertyChanging("DataDocumento");
					mDataDocumento = value;
					RaiseNotifyPropertyChanged("DataDocumento");
				}
			}
		}

		/// <summary>
		/// Proprietā mDataModificata
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S6")]
		[Column(Name = "DataModificata")]
		public Boolean DataModificata
		{
			// This flag changes only when it is assigned directly. Setting DataScadenza or
			// DataDocumento does not touch it. Likewise, no setter in this class raises
			// ImportoModificato, AnnotazioneModificata, NumeroDocumentoModificato or
			// DataDocumentoModificata on its own.
			get { return mDataModificata; }
			set
			{
				if (mDataModificata != value)
				{
					RaiseNotifyPropertyChanging("DataModificata");
					mDataModificata = value;
					RaiseNotifyPropertyChanged("DataModificata");
				}
			}
		}

		/// <summary>
		/// Proprietā mDataScadenza
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S7")]
		[Column(Name = "DataScadenza")]
		public DateTime DataScadenza
		{
			// Starts at DBHelper.NullDateValue, not default(DateTime). A test for an unset due
			// date must compare with that value.
			get { return mDataScadenza; }
			set
			{
				if (mDataScadenza != value)
				{
					RaiseNotifyPropertyChanging("DataScadenza");
					mDataScadenza = value;
					RaiseNotifyPropertyChanged("DataScadenza");
				}
			}
		}

		/// <summary>
		/// Proprietā mIdAnagrafica
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S10")]
		[Column(Name = "IdAnagrafica")]
		public Int32 IdAnagrafica
		{
			get { return mIdAnagrafica; }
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
		/// Proprietā mBancaCliente
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S11")]
		[Column(Name = "IdBancaCliente")]
		public Int32 BancaCliente
		{
			// Holds the bank id, while DescrizioneBancaCliente holds its text. Changing one does
			// not update the other, so a new id can sit next to an outdated description.
			get { return mBancaCliente; }
			set
			{
				if (mBancaCliente != value)
				{
					RaiseNotifyPropertyChanging("BancaCliente");
					mBancaCliente = value;
					RaiseNotifyPropertyChanged("BancaCliente");
				}
			}
		}

		/// <summary>
		/// Proprietā mBancaDitta
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S12")]
		[Column(Name = "IdBancaDitta")]
		public Int32 BancaDitta
		{
			get { return mBancaDitta; }
			set
			{
				if (mBancaDitta != value)
				{
					RaiseNotifyPropertyChanging("BancaDitta");
					mBancaDitta = value;
					RaiseNotifyPropertyChanged("BancaDitta");
				}
			}
		}

		/// <summary>
		/// Proprietā mIdDistinta
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S13")]
		[Column(Name = "IdDistinta")]
		public Int32 IdDistinta
		{
			get { return mIdDistinta; }
			set
			{
				if (mIdDistinta != value)
				{
					RaiseNotifyPropertyChanging("IdDistinta");
					mIdDistinta = value;
					RaiseNotifyPropertyChanged("IdDistinta");
				}
			}
		}

		/// <summary>
		/// Proprietā mIdDocumento
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S14")]
		[Column(Name = "IdDoc")]
		public Int32 IdDocumento
		{
			get { return mIdDocumento; }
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

		/// <summary>
		/// Proprietā mIdScadenza
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S15")]
		[Column(Name = "IdScadenza")]
		public Int32 IdScadenza
		{
			// Starts at -1 from the constructor, unlike the other Int32 ids, which start at 0.
			get { return mIdScadenza; }
			set
			{
				if (mIdScadenza != value)
				{
					RaiseNotifyPropertyChanging("IdScadenza");
					mIdScadenza = value;
					RaiseNotifyPropertyChanged("IdScadenza");
				}
			}
		}

		/// <summary>
		/// Proprietā mTipologiaPagamento
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S16")]
		[Column(Name = "IdTipologiaPagamento")]
		public Int16 TipologiaPagamento
		{
			// Holds the payment-type code, while DescrizioneTipoPagamento holds its text. Neither
			// setter refreshes the other.
			get { return mTipologiaPagamento; }
			set
			{
				if (mTipologiaPagamento != value)
				{
					RaiseNotifyPropertyChanging("TipologiaPagamento");
					mTipologiaPagamento = value;
					RaiseNotifyPropertyChanged("TipologiaPagamento");
				}
			}
		}

		/// <summary>
		/// Proprietā mImportoAvere
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S17")]
		[Column(Name = "ImportoAvere")]
		public Decimal ImportoAvere
		{
			get { return mImportoAvere;  }
			set
			{
				if (mImportoAvere != value)
				{
					RaiseNotifyPropertyChanging("ImportoAvere");
					mImportoAvere = value;
					RaiseNotifyPropertyChanged("ImportoAvere");
				}
			}
		}

		/// <summary>
		/// Proprietā mImportoAvereVB
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S18")]
		[Column(Name = "ImportoAvereVB")]
		public Decimal ImportoAvereVB
		{
			// Each amount has a VB twin with its own field. Setting one side of a pair leaves the
			// other as it was, and no notice crosses between them, so keeping the two consistent
			// is up to the caller. The same holds for every VB property below.
			get { return mImportoAvereVB;  }
			set
			{
				if (mImportoAvereVB != value)
				{
					RaiseNotifyPropertyChanging("ImportoAvereVB");
					mImportoAvereVB = value;
					RaiseNotifyPropertyChanged("ImportoAvereVB");
				}
			}
		}

		/// <summary>
		/// Proprietā mImportoDare
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S19")]
		[Column(Name = "ImportoDare")]
		public Decimal ImportoDare
		{
			get { return mImportoDare;  }
			set
			{
				if (mImportoDare != value)
				{
					RaiseNotifyPropertyChanging("ImportoDare");
					mImportoDare = value;
					RaiseNotifyPropertyChanged("ImportoDare");
				}
			}
		}

		/// <summary>
		/// Proprietā mImportoDareVB
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S20")]
		[Column(Name = "ImportoDareVB")]
		public Decimal ImportoDareVB
		{
			get { return mImportoDareVB;  }
			set
			{
				if (mImportoDareVB != value)
				{
					RaiseNotifyPropertyChanging("ImportoDareVB");
					mImportoDareVB = value;
					RaiseNotifyPropertyChanged("ImportoDareVB");
				}
			}
		}

		/// <summary>
		/// Proprietā mImportoEnasarco
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S21")]
		[Column(Name = "ImportoEnasarco")]
		public Decimal ImportoEnasarco
		{
			get { return mImportoEnasarco;  }
			set
			{
				if (mImportoEnasarco != value)
				{
					RaiseNotifyPropertyChanging("ImportoEnasarco");
					mImportoEnasarco = value;
					RaiseNotifyPropertyChanged("ImportoEnasarco");
				}
			}
		}

		/// <summary>
		/// Proprietā mImportoEnasarcoVB
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S22")]
		[Column(Name = "ImportoEnasarcoVB")]
		public Decimal ImportoEnasarcoVB
		{
			get { return mImportoEnasarcoVB;  }
			set
			{
				if (mImportoEnasarcoVB != value)
				{
					RaiseNotifyPropertyChanging("ImportoEnasarcoVB");
					mImportoEnasarcoVB = value;
					RaiseNotifyPropertyChanged("ImportoEnasarcoVB");
				}
			}
		}

		/// <summary>
		/// Proprietā mImportoInail
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S23")]
		[Column(Name = "ImportoInail")]
		public Decimal ImportoInail
		{
			get { return mImportoInail;  }
			set
			{
				if (mImportoInail != value)
				{
					RaiseNotifyPropertyChanging("ImportoInail");
					mImportoInail = value;
					RaiseNotifyPropertyChanged("ImportoInail");
				}
			}
		}

		/// <summary>
		/// Proprietā mImportoInailVB
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S24")]
		[Column(Name = "ImportoInailVB")]
		public Decimal ImportoInailVB
		{
			get { return mImportoInailVB;  }
			set
			{
				if (mImportoInailVB != value)
				{
					RaiseNotifyPropertyChanging("ImportoInailVB");
					mImportoInailVB = value;
					RaiseNotifyPropertyChanged("ImportoInailVB");
				}
			}
		}

		/// <summary>
		/// Proprietā mImportoInps
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S25")]
		[Column(Name = "ImportoInps")]
		public Decimal ImportoInps
		{
			get { return mImportoInps;  }
			set
			{
				if (mImportoInps != value)
				{
					RaiseNotifyPropertyChanging("ImportoInps");
					mImportoInps = value;
					RaiseNotifyPropertyChanged("ImportoInps");
				}
			}
		}

		/// <summary>
		/// Proprietā mImportoInpsVB
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S26")]
		[Column(Name = "ImportoInpsVB")]
		public Decimal ImportoInpsVB
		{
			get { return mImportoInpsVB;  }
			set
			{
				if (mImportoInpsVB != value)
				{
					RaiseNotifyPropertyChanging("ImportoInpsVB");
					mImportoInpsVB = value;
					RaiseNotifyPropertyChanged("ImportoInpsVB");
				}
			}
		}

		/// <summary>
		/// Proprietā mImportoIrpef
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S27")]
		[Column(Name = "ImportoIrpef")]
		public Decimal ImportoIrpef
		{
			get { return mImportoIrpef;  }
			set
			{
				if (mImportoIrpef != value)
				{
					RaiseNotifyPropertyChanging("ImportoIrpef");
					mImportoIrpef = value;
					RaiseNotifyPropertyChanged("ImportoIrpef");
				}
			}
		}

		/// <summary>
		/// Proprietā mImportoIrpefVB
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S28")]
		[Column(Name = "ImportoIrpefVB")]
		public Decimal ImportoIrpefVB
		{
			get { return mImportoIrpefVB;  }
			set
			{
				if (mImportoIrpefVB != value)
				{
					RaiseNotifyPropertyChanging("ImportoIrpefVB");
					mImportoIrpefVB = value;
					RaiseNotifyPropertyChanged("ImportoIrpefVB");
				}
			}
		}

		/// <summary>
		/// Proprietā mImportoModificato
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S29")]
		[Column(Name = "ImportoModificato")]
		public Boolean ImportoModificato
		{
			get { return mImportoModificato; }
			set
			{
				if (mImportoModificato != value)
				{
					RaiseNotifyPropertyChanging("ImportoModificato");
					mImportoModificato = value;
					RaiseNotifyPropertyChanged("ImportoModificato");
				}
			}
		}

		/// <summary>
		/// Proprietā mLinkApertura
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S30")]
		[Column(Name = "LinkApertura")]
		public Int32 LinkApertura
		{
			get { return mLinkApertura; }
			set
			{
				if (mLinkApertura != value)
				{
					RaiseNotifyPropertyChanging("LinkApertura");
					mLinkApertura = value;
					RaiseNotifyPropertyChanged("LinkApertura");
				}
			}
		}

		/// <summary>
		/// Proprietā mLinkRataOriginale
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S31")]
		[Column(Name = "LinkRataOriginale")]
		public Int16 LinkRataOriginale
		{
			// Instalment numbers here are Int16 (NumeroRata, RataApertura, this one), while the
			// links to a scadenza or to an apertura are Int32. Mixing them needs a cast from
			// Int32.
			get { return mLinkRataOriginale; }
			set
			{
				if (mLinkRataOriginale != value)
				{
					RaiseNotifyPropertyChanging("LinkRataOriginale");
					mLinkRataOriginale = value;
					RaiseNotifyPropertyChanged("LinkRataOriginale");
				}
			}
		}

		/// <summary>
		/// Proprietā mLinkScadenzaOriginale
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S32")]
		[Column(Name = "LinkScadenzaOriginale")]
		public Int32 LinkScadenzaOriginale
		{
			get { return mLinkScadenzaOriginale; }
			set
			{
				if (mLinkScadenzaOriginale != value)
				{
					RaiseNotifyPropertyChanging("LinkScadenzaOriginale");
					mLinkScadenzaOriginale = value;
					RaiseNotifyPropertyChanged("LinkScadenzaOriginale");
				}
			}
		}

		/// <summary>
		/// Proprietā mNumeroRata
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S33")]
		[Column(Name = "NrRata")]
		public Int16 NumeroRata
		{
			// Int16, so the value runs from -32768 to 32767. Assigning from an Int32 needs an
			// explicit cast, and in an unchecked context (Int16)40000 becomes -25536.
			get { return mNumeroRata; }
			set
			{
				if (mNumeroRata != value)
				{
					RaiseNotifyPropertyChanging("NumeroRata");
					mNumeroRata = value;
					RaiseNotifyPropertyChanged("NumeroRata");
				}
			}
		}

		/// <summary>
		/// Proprietā mNumeroDocumento
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S34")]
		[Column(Name = "NumeroDocumento")]
		public String NumeroDocumento
		{
			get { return mNumeroDocumento; }
			set
			{
				if (mNumeroDocumento != value)
				{
					RaiseNotifyPropertyChanging("NumeroDocumento");
					mNumeroDocumento = value;
					RaiseNotifyPropertyChanged("NumeroDocumento");
				}
			}
		}

		/// <summary>
		/// Proprietā mPartita
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S37")]
		[Column(Name = "Partita")]
		public String Partita
		{
			get { return mPartita; }
			set
			{
				if (mPartita != value)
				{
					RaiseNotifyPropertyChanging("Partita");
					mPartita = value;
					RaiseNotifyPropertyChanged("Partita");
				}
			}
		}

		/// <summary>
		/// Proprietā mRataApertura
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S38")]
		[Column(Name = "RataApertura")]
		public Int16 RataApertura
		{
			get { return mRataApertura; }
			set
			{
				if (mRataApertura != value)
				{
					RaiseNotifyPropertyChanging("RataApertura");
					mRataApertura = value;
					RaiseNotifyPropertyChanged("RataApertura");
				}
			}
		}

		/// <summary>
		/// Proprietā mRataDaInsoluto
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S39")]
		[Column(Name = "RataDaInsoluto")]
		public Boolean RataDaInsoluto
		{
			get { return mRataDaInsoluto; }
			set
			{
				if (mRataDaInsoluto != value)
				{
					RaiseNotifyPropertyChanging("RataDaInsoluto");
					mRataDaInsoluto = value;
					RaiseNotifyPropertyChanged("RataDaInsoluto");
				}
			}
		}

		/// <summary>
		/// Proprietā mStatoEffetto
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S40")]
		[Column(Name = "StatoEffetto")]
		public StatoEffetto StatoEffetto
		{
			// A new row holds enum value 0 here, whether or not StatoEffetto names a member for 0.
			// The setter accepts any underlying value, including ones with no name. The other enum
			// properties behave the same.
			get { return mStatoEffetto;  }
			set
			{
				if (mStatoEffetto != value)
				{
					RaiseNotifyPropertyChanging("StatoEffetto");
					mStatoEffetto = value;
					RaiseNotifyPropertyChanged("StatoEffetto");
				}
			}
		}

		/// <summary>
		/// Proprietā mTipoAnagrafica
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S41")]
		[Column(Name = "TipoAnagrafica")]
		public TipoAnagraficaOperativa TipoAnagrafica
		{
			get { return mTipoAnagrafica;  }
			set
			{
				if (mTipoAnagrafica != value)
				{
					RaiseNotifyPropertyChanging("TipoAnagrafica");
					mTipoAnagrafica = value;
					RaiseNotifyPropertyChanged("TipoAnagrafica");
				}
			}
		}

		/// <summary>
		/// Proprietā mTipoDocumento
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S42")]
		[Column(Name = "TipoDocumento")]
		public TipologiaDocumento TipoDocumento
		{
			get { return mTipoDocumento;  }
			set
			{
				if (mTipoDocumento != value)
				{
					RaiseNotifyPropertyChanging("TipoDocumento");
					mTipoDocumento = value;
					RaiseNotifyPropertyChanged("TipoDocumento");
				}
			}
		}

		/// <summary>
		/// Proprietā mTipoRata
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S43")]
		[Column(Name = "TipoRata")]
		public TipoRata TipoRata
		{
			get { return mTipoRata;  }
			set
			{
				if (mTipoRata != value)
				{
					RaiseNotifyPropertyChanging("TipoRata");
					mTipoRata = value;
					RaiseNotifyPropertyChanged("TipoRata");
				}
			}
		}

		/// <summary>
		/// Proprietā mUltimaModifica
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S45")]
		[Column(Name = "UltimaModifica")]
		public DateTime UltimaModifica
		{
			// Starts at default(DateTime) and is never stamped by the other setters. Changing any
			// property leaves it as it was until it is assigned.
			get { return mUltimaModifica; }
			set
			{
				if (mUltimaModifica != value)
				{
					RaiseNotifyPropertyChanging("UltimaModifica");
					mUltimaModifica = value;
					RaiseNotifyPropertyChanged("UltimaModifica");
				}
			}
		}

		/// <summary>
		/// Proprietā mUtente
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S46")]
		[Column(Name = "Utente")]
		public String Utente
		{
			get { return mUtente; }
			set
			{
				if (mUtente != value)
				{
					RaiseNotifyPropertyChanging("Utente");
					mUtente = value;
					RaiseNotifyPropertyChanged("Utente");
				}
			}
		}

		/// <summary>
		/// Proprietā mIdRiga
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S47")]
		[Column(Name = "IdRiga")]
		public Int32 IdRiga
		{
			get { return mIdRiga; }
			set
			{
				if (mIdRiga != value)
				{
					RaiseNotifyPropertyChanging("IdRiga");
					mIdRiga = value;
					RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}

		/// <summary>
		/// Proprietā mEffetto
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S48")]
		[Column(Name = "Effetto")]
		public Boolean Effetto
		{
			get { return mEffetto; }
			set
			{
				if (mEffetto != value)
				{
					RaiseNotifyPropertyChanging("Effetto");
					mEffetto = value;
					RaiseNotifyPropertyChanged("Effetto");
				}
			}
		}

		/// <summary>
		/// Proprietā mImportoChiusura
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S49")]
		[Column(Name = "ImportoChiusura")]
		public Decimal ImportoChiusura
		{
			get { return mImportoChiusura;  }
			set
			{
				if (mImportoChiusura != value)
				{
					// SaldoChiusura is announced as changing before ImportoChiusura and as changed
					// after it, so the balance's notices wrap around the amount's. This setter
					// never writes mSaldoChiusura. A SaldoChiusura handler that reads the balance
					// during either notice gets whatever balance is stored, not a value worked out
					// from the new amount.
					RaiseNotifyPropertyChanging("SaldoChiusura");
					RaiseNotifyPropertyChanging("ImportoChiusura");
					mImportoChiusura = value;
					RaiseNotifyPropertyChanged("ImportoChiusura");
					RaiseNotifyPropertyChanged("SaldoChiusura");
				}
			}
		}

		/// <summary>
		/// Proprietā mImportoChiusuraVB
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S50")]
		[Column(Name = "ImportoChiusuraVB")]
		public Decimal ImportoChiusuraVB
		{
			get { return mImportoChiusuraVB;  }
			set
			{
				if (mImportoChiusuraVB != value)
				{
					// The VB twin uses the same wrapping order: SaldoChiusuraVB changing,
					// ImportoChiusuraVB changing, the write, ImportoChiusuraVB changed, then
					// SaldoChiusuraVB changed. mSaldoChiusuraVB is left as it is. No notice is
					// raised for ImportoChiusura or SaldoChiusura, so the two currencies have to
					// be set separately.
					RaiseNotifyPropertyChanging("SaldoChiusuraVB");
					RaiseNotifyPropertyChanging("ImportoChiusuraVB");
					mImportoChiusuraVB = value;
					RaiseNotifyPropertyChanged("ImportoChiusuraVB");
					RaiseNotifyPropertyChanged("SaldoChiusuraVB");
				}
			}
		}

		/// <summary>
		/// Proprietā mImportoChiusuraNoProvv
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S51")]
		[Column(Name = "ImportoChiusuraNoProvv")]
		public Decimal ImportoChiusuraNoProvv
		{
			get { return mImportoChiusuraNoProvv;  }
			set
			{
				if (mImportoChiusuraNoProvv != value)
				{
					// The notices run balance, amount, write, balance, amount. So the Changed for
					// SaldoChiusuraNoProvv arrives before the Changed for ImportoChiusuraNoProvv.
					// A listener that treats the amount's Changed as the last notice of this
					// assignment will see the balance's Changed first. mSaldoChiusuraNoProvv
					// itself is not written here.
					RaiseNotifyPropertyChanging("SaldoChiusuraNoProvv");
					RaiseNotifyPropertyChanging("ImportoChiusuraNoProvv");
					mImportoChiusuraNoProvv = value;
					// The new amount is already stored at this point. A SaldoChiusuraNoProvv
					// handler that reads ImportoChiusuraNoProvv here sees the new value, while a
					// Changing handler above saw the old one.
					RaiseNotifyPropertyChanged("SaldoChiusuraNoProvv");
					RaiseNotifyPropertyChanged("ImportoChiusuraNoProvv");
				}
			}
		}

		/// <summary>
		/// Proprietā mImportoChiusuraNoProvvVB
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S52")]
		[Column(Name = "ImportoChiusuraNoProvvVB")]
		public Decimal ImportoChiusuraNoProvvVB
		{
			get { return mImportoChiusuraNoProvvVB;  }
			set
			{
				if (mImportoChiusuraNoProvvVB != value)
				{
					// The VB variant follows the same sequence: balance changing, amount changing,
					// write, balance changed, amount changed. mSaldoChiusuraNoProvvVB stays
					// untouched, and the non-VB pair gets no notice.
					RaiseNotifyPropertyChanging("SaldoChiusuraNoProvvVB");
					RaiseNotifyPropertyChanging("ImportoChiusuraNoProvvVB");
					mImportoChiusuraNoProvvVB = value;
					RaiseNotifyPropertyChanged("SaldoChiusuraNoProvvVB");
					RaiseNotifyPropertyChanged("ImportoChiusuraNoProvvVB");
				}
			}
		}

		/// <summary>
		/// Proprietā mCausale
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S53")]
		[Column(Name = "CodCausale")]
		public String Causale
		{
			get { return mCausale; }
			set
			{
				if (mCausale != value)
				{
					RaiseNotifyPropertyChanging("Causale");
					mCausale = value;
					RaiseNotifyPropertyChanged("Causale");
				}
			}
		}

		/// <summary>
		/// Proprietā mDescrizioneTipoPagamento
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S54")]
		[Column(Name = "DescrTipoPagamento")]
		public String DescrizioneTipoPagamento
		{
			get { return mDescrizioneTipoPagamento; }
			set
			{
				if (mDescrizioneTipoPagamento != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneTipoPagamento");
					mDescrizioneTipoPagamento = value;
					RaiseNotifyPropertyChanged("DescrizioneTipoPagamento");
				}
			}
		}

		/// <summary>
		/// Proprietā mDescrizioneBancaCliente
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S55")]
		[Column(Name = "DescrBancaCliente")]
		public String DescrizioneBancaCliente
		{
			get { return mDescrizioneBancaCliente; }
			set
			{
				if (mDescrizioneBancaCliente != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneBancaCliente");
					mDescrizioneBancaCliente = value;
					RaiseNotifyPropertyChanged("DescrizioneBancaCliente");
				}
			}
		}

		/// <summary>
		/// Proprietā mDescrizioneBancaDitta
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S56")]
		[Column(Name = "DescrBancaDitta")]
		public String DescrizioneBancaDitta
		{
			get { return mDescrizioneBancaDitta; }
			set
			{
				if (mDescrizioneBancaDitta != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneBancaDitta");
					mDescrizioneBancaDitta = value;
					RaiseNotifyPropertyChanged("DescrizioneBancaDitta");
				}
			}
		}

		/// <summary>
		/// Proprietā mOldDataScadenza
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S58")]
		[Column(Name = "OldDataScadenza")]
		public DateTime OldDataScadenza
		{
			// The Old* members are written only through their own setters, plus whatever Clone
			// copies. Nothing in this class copies the current DataScadenza, TipoDocumento or
			// amounts into them when those change, so a caller that relies on them has to fill
			// them first.
			get { return mOldDataScadenza; }
			set
			{
				if (mOldDataScadenza != value)
				{
					RaiseNotifyPropertyChanging("OldDataScadenza");
					mOldDataScadenza = value;
					RaiseNotifyPropertyChanged("OldDataScadenza");
				}
			}
		}

		/// <summary>
		/// Proprietā mOldTipoDocumento
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S59")]
		[Column(Name = "OldTipoDocumento")]
		public TipologiaDocumento OldTipoDocumento
		{
			get { return mOldTipoDocumento;  }
			set
			{
				if (mOldTipoDocumento != value)
				{
					RaiseNotifyPropertyChanging("OldTipoDocumento");
					mOldTipoDocumento = value;
					RaiseNotifyPropertyChanged("OldTipoDocumento");
				}
			}
		}


		/// <summary>
		/// Proprietā mOldImportoDare
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S63")]
		[Column(Name = "OldImportoDare")]
		public Decimal OldImportoDare
		{
			get { return mOldImportoDare;  }
			set
			{
				if (mOldImportoDare != value)
				{
					RaiseNotifyPropertyChanging("OldImportoDare");
					mOldImportoDare = value;
					RaiseNotifyPropertyChanged("OldImportoDare");
				}
			}
		}

		/// <summary>
		/// Proprietā mOldImportoDareVB
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S64")]
		[Column(Name = "OldImportoDareVB")]
		public Decimal OldImportoDareVB
		{
			get { return mOldImportoDareVB;  }
			set
			{
				if (mOldImportoDareVB != value)
				{
					RaiseNotifyPropertyChanging("OldImportoDareVB");
					mOldImportoDareVB = value;
					RaiseNotifyPropertyChanged("OldImportoDareVB");
				}
			}
		}

		/// <summary>
		/// Proprietā mOldImportoAvere
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S65")]
		[Column(Name = "OldImportoAvere")]
		public Decimal OldImportoAvere
		{
			get { return mOldImportoAvere;  }
			set
			{
				if (mOldImportoAvere != value)
				{
					RaiseNotifyPropertyChanging("OldImportoAvere");
					mOldImportoAvere = value;
					RaiseNotifyPropertyChanged("OldImportoAvere");
				}
			}
		}

		/// <summary>
		/// Proprietā mOldImportoAvereVB
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S66")]
		[Column(Name = "OldImportoAvereVB")]
		public Decimal OldImportoAvereVB
		{
			get { return mOldImportoAvereVB;  }
			set
			{
				if (mOldImportoAvereVB != value)
				{
					RaiseNotifyPropertyChanging("OldImportoAvereVB");
					mOldImportoAvereVB = value;
					RaiseNotifyPropertyChanged("OldImportoAvereVB");
				}
			}
		}

		/// <summary>
		/// Proprietā mSaldoChiusura
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.1.9.11
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 16/01/2009
		/// </remarks>
		[DataMember(Name = "S67")]
		[Column(Name = "SaldoChiusura")]
		public Decimal SaldoChiusura
		{
			// Setting the balance directly raises only its own notices and leaves ImportoChiusura
			// alone. In the other direction, setting ImportoChiusura announces SaldoChiusura
			// without writing it.
			get { return mSaldoChiusura; }
			set
			{
				if (mSaldoChiusura != value)
				{
					RaiseNotifyPropertyChanging("SaldoChiusura");
					mSaldoChiusura = value;
					RaiseNotifyPropertyChanged("SaldoChiusura");
				}
			}
		}

		/// <summary>
		/// Proprietā mSaldoChiusuraVB
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S68")]
		[Column(Name = "SaldoChiusuraVB")]
		public Decimal SaldoChiusuraVB
		{
			get { return mSaldoChiusuraVB; }
			set
			{
				if (mSaldoChiusuraVB != value)
				{
					RaiseNotifyPropertyChanging("SaldoChiusuraVB");
					mSaldoChiusuraVB = value;
					RaiseNotifyPropertyChanged("SaldoChiusuraVB");
				}
			}
		}

		/// <summary>
		/// Proprietā mSaldoChiusuraNoProvv
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S69")]
		[Column(Name = "SaldoChiusuraNoProvv")]
		public Decimal SaldoChiusuraNoProvv
		{
			get { return mSaldoChiusuraNoProvv; }
			set
			{
				if (mSaldoChiusuraNoProvv != value)
				{
					RaiseNotifyPropertyChanging("SaldoChiusuraNoProvv");
					mSaldoChiusuraNoProvv = value;
					RaiseNotifyPropertyChanged("SaldoChiusuraNoProvv");
				}
			}
		}

		/// <summary>
		/// Proprietā mSaldoChiusuraNoProvvVB
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S70")]
		[Column(Name = "SaldoChiusuraNoProvvVB")]
		public Decimal SaldoChiusuraNoProvvVB
		{
			get { return mSaldoChiusuraNoProvvVB; }
			set
			{
				if (mSaldoChiusuraNoProvvVB != value)
				{
					RaiseNotifyPropertyChanging("SaldoChiusuraNoProvvVB");
					mSaldoChiusuraNoProvvVB = value;
					RaiseNotifyPropertyChanged("SaldoChiusuraNoProvvVB");
				}
			}
		}

		/// <summary>
		/// Proprietā mEnasarcoPercipienti
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S71")]
		[Column(Name = "EnasarcoPerc")]
		public Decimal EnasarcoPercipienti
		{
			get { return mEnasarcoPercipienti; }
			set
			{
				if (mEnasarcoPercipienti != value)
				{
					RaiseNotifyPropertyChanging("EnasarcoPercipienti");
					mEnasarcoPercipienti = value;
					RaiseNotifyPropertyChanged("EnasarcoPercipienti");
				}
			}
		}

		/// <summary>
		/// Proprietā mEnasarcoPercipientiVB
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S72")]
		[Column(Name = "EnasarcoPercVB")]
		public Decimal EnasarcoPercipientiVB
		{
			get { return mEnasarcoPercipientiVB; }
			set
			{
				if (mEnasarcoPercipientiVB != value)
				{
					RaiseNotifyPropertyChanging("EnasarcoPercipientiVB");
					mEnasarcoPercipientiVB = value;
					RaiseNotifyPropertyChanged("EnasarcoPercipientiVB");
				}
			}
		}

		/// <summary>
		/// Proprietā mEnasarcoAzienda
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S73")]
		[Column(Name = "EnasarcoAz")]
		public Decimal EnasarcoAzienda
		{
			get { return mEnasarcoAzienda; }
			set
			{
				if (mEnasarcoAzienda != value)
				{
					RaiseNotifyPropertyChanging("EnasarcoAzienda");
					mEnasarcoAzienda = value;
					RaiseNotifyPropertyChanged("EnasarcoAzienda");
				}
			}
		}

		/// <summary>
		/// Proprietā mEnasarcoAziendaVB
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S74")]
		[Column(Name = "EnasarcoAzVB")]
		public Decimal EnasarcoAziendaVB
		{
			get { return mEnasarcoAziendaVB; }
			set
			{
				if (mEnasarcoAziendaVB != value)
				{
					RaiseNotifyPropertyChanging("EnasarcoAziendaVB");
					mEnasarcoAziendaVB = value;
					RaiseNotifyPropertyChanged("EnasarcoAziendaVB");
				}
			}
		}

		/// <summary>
		/// Proprietā mSaldoNetto
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S75")]
		[Column(Name = "SaldoNetto")]
		public Decimal SaldoNetto
		{
			// Stored like the other balances. No setter here recomputes it from the withholding
			// amounts or from the closing amounts, so it changes only when assigned.
			get { return mSaldoNetto; }
			set
			{
				if (mSaldoNetto != value)
				{
					RaiseNotifyPropertyChanging("SaldoNetto");
					mSaldoNetto = value;
					RaiseNotifyPropertyChanged("SaldoNetto");
				}
			}
		}

		/// <summary>
		/// Proprietā mSaldoNettoVB
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S76")]
		[Column(Name = "SaldoNettoVB")]
		public Decimal SaldoNettoVB
		{
			get { return mSaldoNettoVB; }
			set
			{
				if (mSaldoNettoVB != value)
				{
					RaiseNotifyPropertyChanging("SaldoNettoVB");
					mSaldoNettoVB = value;
					RaiseNotifyPropertyChanged("SaldoNettoVB");
				}
			}
		}

		/// <summary>
		/// Proprietā mOldImportoIrpef
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S77")]
		[Column(Name = "OldImportoIrpef")]
		public Decimal OldImportoIrpef
		{
			get { return mOldImportoIrpef; }
			set
			{
				if (mOldImportoIrpef != value)
				{
					RaiseNotifyPropertyChanging("OldImportoIrpef");
					mOldImportoIrpef = value;
					RaiseNotifyPropertyChanged("OldImportoIrpef");
				}
			}
		}

		/// <summary>
		/// Proprietā mOldImportoIrpefVB
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S78")]
		[Column(Name = "OldImportoIrpefVB")]
		public Decimal OldImportoIrpefVB
		{
			get { return mOldImportoIrpefVB; }
			set
			{
				if (mOldImportoIrpefVB != value)
				{
					RaiseNotifyPropertyChanging("OldImportoIrpefVB");
					mOldImportoIrpefVB = value;
					RaiseNotifyPropertyChanged("OldImportoIrpefVB");
				}
			}
		}

		/// <summary>
		/// Proprietā mOldImportoEnasarco
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S79")]
		[Column(Name = "OldImportoEnasarco")]
		public Decimal OldImportoEnasarco
		{
			get { return mOldImportoEnasarco; }
			set
			{
				if (mOldImportoEnasarco != value)
				{
					RaiseNotifyPropertyChanging("OldImportoEnasarco");
					mOldImportoEnasarco = value;
					RaiseNotifyPropertyChanged("OldImportoEnasarco");
				}
			}
		}

		/// <summary>
		/// Proprietā mOldImportoEnasarcoVB
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S80")]
		[Column(Name = "OldImportoEnasarcoVB")]
		public Decimal OldImportoEnasarcoVB
		{
			get { return mOldImportoEnasarcoVB; }
			set
			{
				if (mOldImportoEnasarcoVB != value)
				{
					RaiseNotifyPropertyChanging("OldImportoEnasarcoVB");
					mOldImportoEnasarcoVB = value;
					RaiseNotifyPropertyChanged("OldImportoEnasarcoVB");
				}
			}
		}

		/// <summary>
		/// Proprietā mOldEnasarcoPercipienti
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S81")]
		[Column(Name = "OldEnasarcoPerc")]
		public Decimal OldEnasarcoPercipienti
		{
			get { return mOldEnasarcoPercipienti; }
			set
			{
				if (mOldEnasarcoPercipienti != value)
				{
					RaiseNotifyPropertyChanging("OldEnasarcoPercipienti");
					mOldEnasarcoPercipienti = value;
					RaiseNotifyPropertyChanged("OldEnasarcoPercipienti");
				}
			}
		}

		/// <summary>
		/// Proprietā mOldEnasarcoPercipientiVB
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S82")]
		[Column(Name = "OldEnasarcoPercVB")]
		public Decimal OldEnasarcoPercipientiVB
		{
			get { return mOldEnasarcoPercipientiVB; }
			set
			{
				if (mOldEnasarcoPercipientiVB != value)
				{
					RaiseNotifyPropertyChanging("OldEnasarcoPercipientiVB");
					mOldEnasarcoPercipientiVB = value;
					RaiseNotifyPropertyChanged("OldEnasarcoPercipientiVB");
				}
			}
		}

		/// <summary>
		/// Proprietā mOldEnasarcoAzienda
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S83")]
		[Column(Name = "OldEnasarcoAz")]
		public Decimal OldEnasarcoAzienda
		{
			get { return mOldEnasarcoAzienda; }
			set
			{
				if (mOldEnasarcoAzienda != value)
				{
					RaiseNotifyPropertyChanging("OldEnasarcoAzienda");
					mOldEnasarcoAzienda = value;
					RaiseNotifyPropertyChanged("OldEnasarcoAzienda");
				}
			}
		}

		/// <summary>
		/// Proprietā mOldEnasarcoAziendaVB
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S84")]
		[Column(Name = "OldEnasarcoAzVB")]
		public Decimal OldEnasarcoAziendaVB
		{
			get { return mOldEnasarcoAziendaVB; }
			set
			{
				if (mOldEnasarcoAziendaVB != value)
				{
					RaiseNotifyPropertyChanging("OldEnasarcoAziendaVB");
					mOldEnasarcoAziendaVB = value;
					RaiseNotifyPropertyChanged("OldEnasarcoAziendaVB");
				}
			}
		}

		/// <summary>
		/// Proprietā mOldImportoInps
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S85")]
		[Column(Name = "OldImportoInps")]
		public Decimal OldImportoInps
		{
			get { return mOldImportoInps; }
			set
			{
				if (mOldImportoInps != value)
				{
					RaiseNotifyPropertyChanging("OldImportoInps");
					mOldImportoInps = value;
					RaiseNotifyPropertyChanged("OldImportoInps");
				}
			}
		}

		/// <summary>
		/// Proprietā mOldImportoInpsVB
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S86")]
		[Column(Name = "OldImportoInpsVB")]
		public Decimal OldImportoInpsVB
		{
			get { return mOldImportoInpsVB; }
			set
			{
				if (mOldImportoInpsVB != value)
				{
					RaiseNotifyPropertyChanging("OldImportoInpsVB");
					mOldImportoInpsVB = value;
					RaiseNotifyPropertyChanged("OldImportoInpsVB");
				}
			}
		}

		/// <summary>
		/// Proprietā mOldImportoInail
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S87")]
		[Column(Name = "OldImportoInail")]
		public Decimal OldImportoInail
		{
			get { return mOldImportoInail; }
			set
			{
				if (mOldImportoInail != value)
				{
					RaiseNotifyPropertyChanging("OldImportoInail");
					mOldImportoInail = value;
					RaiseNotifyPropertyChanged("OldImportoInail");
				}
			}
		}

		/// <summary>
		/// Proprietā mOldImportoInailVB
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S88")]
		[Column(Name = "OldImportoInailVB")]
		public Decimal OldImportoInailVB
		{
			get { return mOldImportoInailVB; }
			set
			{
				if (mOldImportoInailVB != value)
				{
					RaiseNotifyPropertyChanging("OldImportoInailVB");
					mOldImportoInailVB = value;
					RaiseNotifyPropertyChanged("OldImportoInailVB");
				}
			}
		}

		/// <summary>
		/// Proprietā mChiusuraIdDistinta
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S94")]
		[Column(Name = "ChiusuraIdDistinta")]
		public Int32 ChiusuraIdDistinta
		{
			// Kept apart from IdDistinta. Setting either one leaves the other unchanged and raises
			// no notice for it.
			get { return mChiusuraIdDistinta; }
			set
			{
				if (mChiusuraIdDistinta != value)
				{
					RaiseNotifyPropertyChanging("ChiusuraIdDistinta");
					mChiusuraIdDistinta = value;
					RaiseNotifyPropertyChanged("ChiusuraIdDistinta");
				}
			}
		}

		/// <summary>
		/// Proprietā mImportoIrpefNetto
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S95")]
		[Column(Name = "ImportoIrpefNetto")]
		public Decimal ImportoIrpefNetto
		{
			// The Netto amounts are stored, not derived. A change to ImportoIrpef leaves
			// ImportoIrpefNetto as it was and raises no notice for it. The same applies to the
			// Inps, Inail and Enasarco Netto properties and their VB forms.
			get { return mImportoIrpefNetto; }
			set
			{
				if (mImportoIrpefNetto != value)
				{
					RaiseNotifyPropertyChanging("ImportoIrpefNetto");
					mImportoIrpefNetto = value;
					RaiseNotifyPropertyChanged("ImportoIrpefNetto");
				}
			}
		}

		/// <summary>
		/// Proprietā mImportoIrpefNettoVB
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S96")]
		[Column(Name = "ImportoIrpefNettoVB")]
		public Decimal ImportoIrpefNettoVB
		{
			get { return mImportoIrpefNettoVB; }
			set
			{
				if (mImportoIrpefNettoVB != value)
				{
					RaiseNotifyPropertyChanging("ImportoIrpefNettoVB");
					mImportoIrpefNettoVB = value;
					RaiseNotifyPropertyChanged("ImportoIrpefNettoVB");
				}
			}
		}

		/// <summary>
		/// Proprietā mImportoInpsNetto
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S97")]
		[Column(Name = "ImportoInpsNetto")]
		public Decimal ImportoInpsNetto
		{
			get { return mImportoInpsNetto; }
			set
			{
				if (mImportoInpsNetto != value)
				{
					RaiseNotifyPropertyChanging("ImportoInpsNetto");
					mImportoInpsNetto = value;
					RaiseNotifyPropertyChanged("ImportoInpsNetto");
				}
			}
		}

		/// <summary>
		/// Proprietā mImportoInpsNettoVB
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S98")]
		[Column(Name = "ImportoInpsNettoVB")]
		public Decimal ImportoInpsNettoVB
		{
			get { return mImportoInpsNettoVB; }
			set
			{
				if (mImportoInpsNettoVB != value)
				{
					RaiseNotifyPropertyChanging("ImportoInpsNettoVB");
					mImportoInpsNettoVB = value;
					RaiseNotifyPropertyChanged("ImportoInpsNettoVB");
				}
			}
		}

		/// <summary>
		/// Proprietā mImportoInailNetto
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S99")]
		[Column(Name = "ImportoInailNetto")]
		public Decimal ImportoInailNetto
		{
			get { return mImportoInailNetto; }
			set
			{
				if (mImportoInailNetto != value)
				{
					RaiseNotifyPropertyChanging("ImportoInailNetto");
					mImportoInailNetto = value;
					RaiseNotifyPropertyChanged("ImportoInailNetto");
				}
			}
		}

		/// <summary>
		/// Proprietā mImportoInailNettoVB
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S100")]
		[Column(Name = "ImportoInailNettoVB")]
		public Decimal ImportoInailNettoVB
		{
			get { return mImportoInailNettoVB; }
			set
			{
				if (mImportoInailNettoVB != value)
				{
					RaiseNotifyPropertyChanging("ImportoInailNettoVB");
					mImportoInailNettoVB = value;
					RaiseNotifyPropertyChanged("ImportoInailNettoVB");
				}
			}
		}
		/// <summary>
		/// Proprietā mImportoEnasarcoNetto
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S101")]
		[Column(Name = "ImportoEnasarcoNetto")]
		public Decimal ImportoEnasarcoNetto
		{
			get { return mImportoEnasarcoNetto; }
			set
			{
				if (mImportoEnasarcoNetto != value)
				{
					RaiseNotifyPropertyChanging("ImportoEnasarcoNetto");
					mImportoEnasarcoNetto = value;
					RaiseNotifyPropertyChanged("ImportoEnasarcoNetto");
				}
			}
		}

		/// <summary>
		/// Proprietā mImportoEnasarcoNettoVB
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S102")]
		[Column(Name = "ImportoEnasarcoNettoVB")]
		public Decimal ImportoEnasarcoNettoVB
		{
			get { return mImportoEnasarcoNettoVB; }
			set
			{
				if (mImportoEnasarcoNettoVB != value)
				{
					RaiseNotifyPropertyChanging("ImportoEnasarcoNettoVB");
					mImportoEnasarcoNettoVB = value;
					RaiseNotifyPropertyChanged("ImportoEnasarcoNettoVB");
				}
			}
		}

		/// <summary>
		/// Proprietā mImportoEnasarcoPercNetto
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S103")]
		[Column(Name = "ImportoEnasarcoPercNetto")]
		public Decimal ImportoEnasarcoPercNetto
		{
			get { return mImportoEnasarcoPercNetto; }
			set
			{
				if (mImportoEnasarcoPercNetto != value)
				{
					RaiseNotifyPropertyChanging("ImportoEnasarcoPercNetto");
					mImportoEnasarcoPercNetto = value;
					RaiseNotifyPropertyChanged("ImportoEnasarcoPercNetto");
				}
			}
		}
		/// <summary>
		/// Proprietā mImportoEnasarcoPercNettoVB
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S104")]
		[Column(Name = "ImportoEnasarcoPercNettoVB")]
		public Decimal ImportoEnasarcoPercNettoVB
		{
			get { return mImportoEnasarcoPercNettoVB; }
			set
			{
				if (mImportoEnasarcoPercNettoVB != value)
				{
					RaiseNotifyPropertyChanging("ImportoEnasarcoPercNettoVB");
					mImportoEnasarcoPercNettoVB = value;
					RaiseNotifyPropertyChanged("ImportoEnasarcoPercNettoVB");
				}
			}
		}

		/// <summary>
		/// Proprietā mImportoEnasarcoAzNetto
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S105")]
		[Column(Name = "ImportoEnasarcoAzNetto")]
		public Decimal ImportoEnasarcoAzNetto
		{
			get { return mImportoEnasarcoAzNetto; }
			set
			{
				if (mImportoEnasarcoAzNetto != value)
				{
					RaiseNotifyPropertyChanging("ImportoEnasarcoAzNetto");
					mImportoEnasarcoAzNetto = value;
					RaiseNotifyPropertyChanged("ImportoEnasarcoAzNetto");
				}
			}
		}

		/// <summary>
		/// Proprietā mImportoEnasarcoAzNettoVB
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S106")]
		[Column(Name = "ImportoEnasarcoAzNettoVB")]
		public Decimal ImportoEnasarcoAzNettoVB
		{
			get { return mImportoEnasarcoAzNettoVB; }
			set
			{
				if (mImportoEnasarcoAzNettoVB != value)
				{
					RaiseNotifyPropertyChanging("ImportoEnasarcoAzNettoVB");
					mImportoEnasarcoAzNettoVB = value;
					RaiseNotifyPropertyChanged("ImportoEnasarcoAzNettoVB");
				}
			}
		}

		/// <summary>
		/// Proprietā mInsolutoNoSopensione
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 11/11/2008
		/// Data Ultima Modifica : 11/11/2008
		/// </remarks>
		[DataMember(Name = "S107")]
		[Column(Name = "InsolutoNoSosp")]
		public Boolean InsolutoNoSopensione
		{
			get { return mInsolutoNoSopensione; }
			set
			{
				if (mInsolutoNoSopensione != value)
				{
					RaiseNotifyPropertyChanging("InsolutoNoSopensione");
					mInsolutoNoSopensione = value;
					RaiseNotifyPropertyChanged("InsolutoNoSopensione");
				}
			}
		}

		/// <summary>
		/// Proprietā mTipoDocumentoOriginale
		/// </summary>
		/// <remarks>
		/// Nome : 
		/// Versione :  1.0.5.6
		/// Data Creazione: 01/11/2010 
		/// Data Ultima Modifica : 25/10/2011
		/// </remarks>
		[DataMember(Name = "S109")]
		[Column(Name = "TipoDocOriginale")]
		public TipologiaDocumento TipoDocumentoOriginale
		{
			// Kept apart from TipoDocumento and OldTipoDocumento. Setting either of those leaves
			// this one unchanged.
			get { return mTipoDocumentoOriginale;  }
			set
			{
				if (mTipoDocumentoOriginale != value)
				{
					RaiseNotifyPropertyChanging("TipoDocumentoOriginale");
					mTipoDocumentoOriginale = value;
					RaiseNotifyPropertyChanged("TipoDocumentoOriginale");
				}
			}
		}

		/// <summary>
		/// Proprietā mCodiceContoRigaContabile
		/// </summary>
		/// <remarks>
		/// Nome : 
		/// Versione :  1.0.5.6
		/// Data Creazione: 01/11/2010 
		/// Data Ultima Modifica : 25/10/2011
		/// </remarks>
		[DataMember(Name = "S110")]
		[Column(Name = "CodConto")]
		public String CodiceContoRigaContabile
		{
			get { return mCodiceContoRigaContabile; }
			set
			{
				if (mCodiceContoRigaContabile != value)
				{
					RaiseNotifyPropertyChanging("CodiceContoRigaContabile");
					mCodiceContoRigaContabile = value;
					RaiseNotifyPropertyChanged("CodiceContoRigaContabile");
				}
			}
		}

		/// <summary>
		/// Proprietā mSegnoChiusura
		/// </summary>
		/// <remarks>
		/// Nome : 
		/// Versione :  1.0.5.5
		/// Data Creazione: 16/09/2011 
		/// Data Ultima Modifica : 
		/// </remarks>
		[DataMember(Name="S111")]
		[Column(Name="SegnoChiusura")]
		public Segno SegnoChiusura
		{
			get { return mSegnoChiusura;  }
			set
			{ 
					if (mSegnoChiusura != value)
					{
						RaiseNotifyPropertyChanging("SegnoChiusura");
						mSegnoChiusura = value;
						RaiseNotifyPropertyChanged("SegnoChiusura");
					}
			 }
		}


		/// <summary>
		/// Proprietā mStatoAutorizzScad
		/// </summary>
		/// <remarks>
		/// Nome : 
		/// Versione :  1.0.5.6
		/// Data Creazione: 01/11/2010 
		/// Data Ultima Modifica : 25/01/2012
		/// </remarks>
		[DataMember(Name="S114")]
		[Column(Name = "StatoAutorizzScad")]
		public StatoAutorizzazioneScadenze StatoAutorizzScad
		{
			get { return mStatoAutorizzScad; }
			set
			{
				if (mStatoAutorizzScad != value)
				{
					RaiseNotifyPropertyChanging("StatoAutorizzScad");
					mStatoAutorizzScad = value;
					RaiseNotifyPropertyChanged("StatoAutorizzScad");
				}
			}

		}


		/// <summary>
		/// Proprietā mTipoRegIva
		/// </summary>
		/// <remarks>
		/// Nome : 
		/// Versione :  1.1.1.3
		/// Data Creazione: 04/11/2011 
		/// Data Ultima Modifica : 04/11/2011
		/// </remarks>
		[DataMember(Name="S115")]
		[Column(Name = "TipoRegIva")]
		public TipoRegistro TipoRegIva
		{
			get { return mTipoRegIva; }
			set
			{
				if (mTipoRegIva != value)
				{
					RaiseNotifyPropertyChanging("TipoRegIva");
					mTipoRegIva = value;
					RaiseNotifyPropertyChanged("TipoRegIva");
				}
			}
		}

		/// <summary>
		/// Proprietā mOldImportoChiusura
		/// </summary>
		/// <remarks>
		/// Nome : 
		/// Versione :  1.0.2.4
		/// Data Creazione: 01/11/2010 
		/// Data Ultima Modifica : 25/10/2011
		/// </remarks>
		[DataMember(Name="S89")]
		[Column(Name = "OldImportoChiusura")]
		public Decimal OldImportoChiusura
		{
			// S89 to S92 are declared here, after S115. Without an Order on DataMember, the
			// serializer writes members in ordinal order of their Name (S1, S10, S100, S101, ...,
			// S11, ...), not in file order. Members can move within the file freely, but the Name
			// values must stay as they are.
			get { return mOldImportoChiusura; }
			set
			{
				if (mOldImportoChiusura != value)
				{
					RaiseNotifyPropertyChanging("OldImportoChiusura");
					mOldImportoChiusura = value;
					RaiseNotifyPropertyChanged("OldImportoChiusura");
				}
			}
		}


		/// <summary>
		/// Proprietā mOldImportoChiusuraVB
		/// </summary>
		/// <remarks>
		/// Nome : 
		/// Versione :  1.0.2.4
		/// Data Creazione: 01/11/2010 
		/// Data Ultima Modifica : 25/10/2011
		/// </remarks>
		[DataMember(Name="S90")]
		[Column(Name = "OldImportoChiusuraVB")]
		public Decimal OldImportoChiusuraVB
		{
			get { return mOldImportoChiusuraVB; }
			set
			{
				if (mOldImportoChiusuraVB != value)
				{
					RaiseNotifyPropertyChanging("OldImportoChiusuraVB");
					mOldImportoChiusuraVB = value;
					RaiseNotifyPropertyChanged("OldImportoChiusuraVB");
				}
			}
		}


		/// <summary>
		/// Proprietā mOldImportoChiusuraNoProvv
		/// </summary>
		/// <remarks>
		/// Nome : 
		/// Versione :  1.0.2.4
		/// Data Creazione: 01/11/2010 
		/// Data Ultima Modifica : 25/10/2011
		/// </remarks>
		[DataMember(Name="S91")]
		[Column(Name = "OldImportoChiusuraNoProvv")]
		public Decimal OldImportoChiusuraNoProvv
		{
			get { return mOldImportoChiusuraNoProvv; }
			set
			{
				if (mOldImportoChiusuraNoProvv != value)
				{
					RaiseNotifyPropertyChanging("OldImportoChiusuraNoProvv");
					mOldImportoChiusuraNoProvv = value;
					RaiseNotifyPropertyChanged("OldImportoChiusuraNoProvv");
				}
			}
		}

		/// <summary>
		/// Proprietā mOldImportoChiusuraNoProvvVB
		/// </summary>
		/// <remarks>
		/// Nome : 
		/// Versione :  1.0.2.4
		/// Data Creazione: 01/11/2010 
		/// Data Ultima Modifica : 25/10/2011
		/// </remarks>
		[DataMember(Name="S92")]
		[Column(Name = "OldImportoChiusuraNoProvvVB")]
		public Decimal OldImportoChiusuraNoProvvVB
		{
			get { return mOldImportoChiusuraNoProvvVB; }
			set
			{
				if (mOldImportoChiusuraNoProvvVB != value)
				{
					RaiseNotifyPropertyChanging("OldImportoChiusuraNoProvvVB");
					mOldImportoChiusuraNoProvvVB = value;
					RaiseNotifyPropertyChanged("OldImportoChiusuraNoProvvVB");
				}
			}
		}


		/// <summary>
		/// Proprietā mChiusuraTipologiaEffetto
		/// </summary>
		/// <remarks>
		/// Nome :  
		/// Versione :  1.0.2.4
		/// Data Creazione: 01/11/2010 
		/// Data Ultima Modifica : 25/10/2011
		/// </remarks>
		[DataMember(Name="S93")]
		public Boolean ChiusuraTipologiaEffetto
		{
			// This is the only property with a DataMember but no Column attribute. It travels in
			// the data contract as S93 but declares no stored column, unlike every neighbour.
			get {return mChiusuraTipologiaEffetto;}
			set
			{
				if (mChiusuraTipologiaEffetto != value)
				{
					RaiseNotifyPropertyChanging("ChiusuraTipologiaEffetto");
					mChiusuraTipologiaEffetto = value;
					RaiseNotifyPropertyChanged("ChiusuraTipologiaEffetto");
				}
			}
		}

		/// <summary>
		/// Proprietā mAnnotazioneModificata
		/// </summary>
		/// <remarks>
		/// Nome : 
		/// Versione :  1.1.3.12
		/// Data Creazione: 24/01/2012 
		/// Data Ultima Modifica : 
		/// </remarks>		
		[DataMember(Name="S108")]
		[Column(Name = "AnnotazioneModificata")]
		public Boolean AnnotazioneModificata
		{
			get { return mAnnotazioneModificata; }
			set
			{
				if (mAnnotazioneModificata != value)
				{
					RaiseNotifyPropertyChanging("AnnotazioneModificata");
					mAnnotazioneModificata = value;
					RaiseNotifyPropertyChanged("AnnotazioneModificata");
				}
			}
		}

		/// <summary>
		/// Proprietā mNumeroDocumentoModificato
		/// </summary>
		/// <remarks>
		/// Nome : 
		/// Versione :  1.1.3.13
		/// Data Creazione: 24/01/2012 
		/// Data Ultima Modifica : 
		/// </remarks>		
		[DataMember(Name="S112")]
		[Column(Name = "NumeroDocumentoModificato")]
		public Boolean NumeroDocumentoModificato
		{
			get { return mNumeroDocumentoModificato; }
			set
			{
				if (mNumeroDocumentoModificato != value)
				{
					RaiseNotifyPropertyChanging("NumeroDocumentoModificato");
					mNumeroDocumentoModificato = value;
					RaiseNotifyPropertyChanged("NumeroDocumentoModificato");
				}
			}
		}

		/// <summary>
		/// Proprietā mDataDocumentoModificata
		/// </summary>
		/// <remarks>
		/// Nome : 
		/// Versione :  1.1.3.13
		/// Data Creazione: 24/01/2012 
		/// Data Ultima Modifica : 
		/// </remarks>		
		[DataMember(Name = "S113")]
		[Column(Name = "DataDocumentoModificata")]
		public Boolean DataDocumentoModificata
		{
			get { return mDataDocumentoModificata; }
			set
			{
				if (mDataDocumentoModificata != value)
				{
					RaiseNotifyPropertyChanging("DataDocumentoModificata");
					mDataDocumentoModificata = value;
					RaiseNotifyPropertyChanged("DataDocumentoModificata");
				}
			}
		}
		#endregion
		#region Implementazione metodi delle interfacce
		/// <summary>
		/// Metodo clone
		/// </summary>
		/// <remarks>
		/// Data di Creazione: 18/05/2006 17:00:51
		/// Data Ultima Modifica: 18/05/2006 17:00:51
		/// Versione: 1.0.0.0
		/// </remarks>
		/// <returns>copia dell'oggetto</returns>
		public object Clone()
		{
			// The copy is first built by the constructor. Before EntityMapper.Copy runs,
			// IdScadenza is -1 and DataDocumento and DataScadenza hold DBHelper.NullDateValue. Any
			// member that Copy does not write keeps those starting values rather than this row's.
			RigaScadenza costCenter = new RigaScadenza();
			EntityMapper.Copy(this, costCenter);
			// Returned as object to satisfy ICloneable, so callers cast back to RigaScadenza.
			return costCenter;
		}
		#endregion
	}
}
