/*
 * Defines serializable data carriers for quotes. It extends the partial
 * PreventiviPerCommessaEntity with customer, product and exempt VAT codes and rates, plus default
 * service data for an automatically generated revenue row. It also declares two sealed row
 * entities, RigaPreventivoSAL and RigaPreventivoPianoFatturazione. Both derive from
 * AbstractUpdatableEntity and expose each stored value through a property marked DataMember for
 * serialization and Column for its mapped column. Every setter follows one sequence: compare with
 * the backing field, then, only on a real change, raise the changing notification, write the field
 * and raise the changed notification. No property computes or validates anything, so amounts hold
 * whatever the caller assigns.
 */
namespace Pellarex.Analitica 
{
	using Pellarex.EstroAF;

	using System;
	using System.Runtime.Serialization;


	#region PreventiviPerCommessaEntity

	/// <summary>
	/// Definisce la classe per la gestione dell'entit&agrave; PreventiviPerCommessa
	/// </summary>
	public partial class PreventiviPerCommessaEntity : PreventivazioneEntityBase
	{
		#region Proprieta'

		/// <summary>
		/// Codice Iva Cliente
		/// </summary>
		[DataMember]
		public string CodiceIvaCliente { get; set; }
		/// <summary>
		/// Aliquota Iva Cliente
		/// </summary>
		[DataMember]
		public decimal AliquotaIvaCliente { get; set; }
		/// <summary>
		/// Codice Iva Prodotto
		/// </summary>
		[DataMember]
		public string CodiceIvaProdotto { get; set; }
		/// <summary>
		/// Aliquota Iva Prodotto
		/// </summary>
		[DataMember]
		public decimal AliquotaIvaProdotto { get; set; }
		/// <summary>
		/// Codice Iva Esente
		/// </summary>
		[DataMember]
		public string CodiceIvaEsente { get; set; }
		/// <summary>
		/// Aliquota Iva Esente
		/// </summary>
		[DataMember]
		public decimal AliquotaIvaEsente { get; set; }

		/// <summary>
		/// Descrizione di default la Servizio Ricavo della riga automatica, serve per la generazione automatica della riga, nuovi ordini ricavo
		/// </summary>
		[DataMember]
		public string ServizioRigaAutomaticaRicavo { get; set; }
		/// <summary>
		/// Descrizione di default del Servizio Ricavo della riga automatica, serve per la generazione automatica della riga, nuovi ordini ricavo
		/// </summary>
		[DataMember]
		public string DescrizioneServizioRigaAutomaticaRicavo { get; set; }
		/// <summary>
		/// Descrizione di default della Unita di Misura del Servizio Ricavo della riga automatica, serve per la generazione automatica della riga, nuovi ordini ricavo
		/// </summary>
		[DataMember]
		public string UnitaMisuraServizioRigaAutomaticaRicavo { get; set; }
		/// <summary>
		/// Categoria del Servizio Ricavo della riga automatica, serve per la generazione automatica della riga, nuovi ordini ricavo
		/// </summary>
		[DataMember]
		public string CategoriaServizioRigaAutomaticaRicavo { get; set; }
		#endregion
	}

	#endregion

	#region RigaPreventivoSAL

	/// <summary>
	/// Definisce la classe per la gestione dell'entit&agrave; RigaPreventivoSAL
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public sealed class RigaPreventivoSAL : AbstractUpdatableEntity
	{
		#region Variabili
		/// <summary>
		/// The backing fields are written only through the matching property setters below, so
		/// assigning a field directly inside the class would skip both change notifications.
		/// </summary>
		private int mIdPreventivo;
		private int mIdRiga;
		private int mNrRiga;
		private string mCodSottocommessa;
		/// <summary>
		/// This is the numeric tipology value, mapped to the IdTipologia column. The textual code
		/// is kept separately in mCodTipologiaPreventivo, and nothing here keeps the two in step.
		/// </summary>
		private int mTipologiaPreventivo;
		private string mDescrizione;
		private decimal mCostoVB;
		private decimal mRicavoVB;
		/// <summary>
		/// Until assigned, this date holds DateTime.MinValue, the decimals and ints hold zero, the
		/// flags hold false and the strings hold null.
		/// </summary>
		private DateTime mDataPrevistaConsegna;
		private string mCondizionePagamento;
		private string mProdotto;
		private decimal mQuantita;
		private int mIdLinkOrdProd;
		private decimal mQuantitaProdotta;
		private bool mRigaChiusa;
		private decimal mPercentualeRicarico;
		/// <summary>
		/// The VAT code and its rate in mAliquotaIva are stored independently, and no code in this
		/// class looks up the rate from the code.
		/// </summary>
		private string mCodIva;
		private decimal mImponibile;
		private decimal mImposta;
		/// <summary>
		/// Totale is stored, not computed: nothing here adds Imponibile and Imposta, so keeping the
		/// three consistent is up to the caller.
		/// </summary>
		private decimal mTotale;
		private decimal mMargine;
		private bool mRigaRettifica;
		private decimal mArrotondamento;
		private string mCodTipologiaPreventivo;
		private decimal mAliquotaIva;
		#endregion
		#region Proprieta'

		/// <summary>
		/// Id Preventivo
		/// </summary>
		[DataMember]
		[Column(Name = "IdPreventivo")]
		public int IdPreventivo
		{
			// The getter returns the backing field with no side effects.
			get
			{
				return mIdPreventivo;
			}
			// This is the setter shape repeated by every property in this file: leave unchanged
			// values alone, otherwise notify before and after the write.
			set
			{
				// Because of the equality guard, assigning the current value raises no
				// notifications; for example, setting 42 when 42 is already stored leaves
				// listeners untouched.
				if (mIdPreventivo != value)
				{
					// Changing fires before the field is written, so a handler that reads
					// IdPreventivo at this point still sees the old value.
					RaiseNotifyPropertyChanging("IdPreventivo");
					mIdPreventivo = value;
					// Changed fires after the write, so handlers now read the new value. The
					// string passed is the property name, not the Column name.
					RaiseNotifyPropertyChanged("IdPreventivo");
				}
			}
		}
		/// <summary>
		/// Id Riga del Preventivo
		/// </summary>
		[DataMember]
		[Column(Name = "IdRiga")]
		public int IdRiga
		{
			get
			{
				return mIdRiga;
			}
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
		/// Numero Riga
		/// </summary>
		[DataMember]
		[Column(Name = "NrRiga")]
		public int NrRiga
		{
			get
			{
				return mNrRiga;
			}
			set
			{
				if (mNrRiga != value)
				{
					RaiseNotifyPropertyChanging("NrRiga");
					mNrRiga = value;
					RaiseNotifyPropertyChanged("NrRiga");
				}
			}
		}
		/// <summary>
		/// Codice Sottocommessa
		/// </summary>
		[DataMember]
		[Column(Name = "CodSottoCommessa")]
		public string CodSottocommessa
		{
			get
			{
				return mCodSottocommessa;
			}
			set
			{
				// String != compares by value with ordinal case, so "abc" to "ABC" counts as a
				// change, while null to null counts as none.
				if (mCodSottocommessa != value)
				{
					// The notification uses the property spelling CodSottocommessa, while the
					// mapped column is spelled CodSottoCommessa, so listeners must match the
					// property name.
					RaiseNotifyPropertyChanging("CodSottocommessa");
					mCodSottocommessa = value;
					RaiseNotifyPropertyChanged("CodSottocommessa");
				}
			}
		}
		/// <summary>
		/// Tipologia Preventivo
		/// </summary>
		[DataMember]
		[Column(Name = "IdTipologia")]
		public int TipologiaPreventivo
		{
			get
			{
				return mTipologiaPreventivo;
			}
			set
			{
				if (mTipologiaPreventivo != value)
				{
					// The notification is raised as TipologiaPreventivo, even though the column is
					// IdTipologia.
					RaiseNotifyPropertyChanging("TipologiaPreventivo");
					mTipologiaPreventivo = value;
					RaiseNotifyPropertyChanged("TipologiaPreventivo");
				}
			}
		}
		/// <summary>
		/// Descrizione
		/// </summary>
		[DataMember]
		[Column(Name = "Descrizione")]
		public string Descrizione
		{
			get
			{
				return mDescrizione;
			}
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
		/// Valore di Costo
		/// </summary>
		[DataMember]
		[Column(Name = "CostoVB")]
		public decimal CostoVB
		{
			get
			{
				return mCostoVB;
			}
			set
			{
				if (mCostoVB != value)
				{
					RaiseNotifyPropertyChanging("CostoVB");
					mCostoVB = value;
					RaiseNotifyPropertyChanged("CostoVB");
				}
			}
		}
		/// <summary>
		/// Valore di Ricavo
		/// </summary>
		[DataMember]
		[Column(Name = "RicavoVB")]
		public decimal RicavoVB
		{
			get
			{
				return mRicavoVB;
			}
			set
			{
				if (mRicavoVB != value)
				{
					RaiseNotifyPropertyChanging("RicavoVB");
					mRicavoVB = value;
					RaiseNotifyPropertyChanged("RicavoVB");
				}
			}
		}
		/// <summary>
		/// Data Prevista di Consegna
		/// </summary>
		[DataMember]
		[Column(Name = "DataPrevistaConsegna")]
		public DateTime DataPrevistaConsegna
		{
			get
			{
				return mDataPrevistaConsegna;
			}
			set
			{
				// DateTime != compares ticks only, so a value that differs just in DateTimeKind
				// counts as unchanged and the stored Kind is kept.
				if (mDataPrevistaConsegna != value)
				{
					RaiseNotifyPropertyChanging("DataPrevistaConsegna");
					mDataPrevistaConsegna = value;
					RaiseNotifyPropertyChanged("DataPrevistaConsegna");
				}
			}
		}
		/// <summary>
		/// Condizione di Pagamento
		/// </summary>
		[DataMember]
		[Column(Name = "CodPagamento")]
		public string CondizionePagamento
		{
			get
			{
				return mCondizionePagamento;
			}
			set
			{
				if (mCondizionePagamento != value)
				{
					// CondizionePagamento maps to column CodPagamento, but its notifications carry
					// the property name.
					RaiseNotifyPropertyChanging("CondizionePagamento");
					mCondizionePagamento = value;
					RaiseNotifyPropertyChanged("CondizionePagamento");
				}
			}
		}
		/// <summary>
		/// Prodotto
		/// </summary>
		[DataMember]
		[Column(Name = "CodArt")]
		public string Prodotto
		{
			get
			{
				return mProdotto;
			}
			set
			{
				if (mProdotto != value)
				{
					// Prodotto maps to column CodArt, but its notifications carry the property
					// name.
					RaiseNotifyPropertyChanging("Prodotto");
					mProdotto = value;
					RaiseNotifyPropertyChanged("Prodotto");
				}
			}
		}

		/// <summary>
		/// Quantita'
		/// </summary>
		[DataMember]
		[Column(Name = "Qta")]
		public decimal Quantita
		{
			get
			{
				return mQuantita;
			}
			set
			{
				// Decimal != ignores scale: with 5.0 stored, assigning 5.00 compares equal, so no
				// notification fires and the stored value keeps one decimal place.
				if (mQuantita != value)
				{
					RaiseNotifyPropertyChanging("Quantita");
					mQuantita = value;
					RaiseNotifyPropertyChanged("Quantita");
				}
			}
		}
		/// <summary>
		/// Id Link Ordine Produzione
		/// </summary>
		[DataMember]
		[NoTemplate]
		[Column(Name = "IdLinkOrdProd")]
		public int IdLinkOrdProd
		{
			get
			{
				// IdLinkOrdProd, QuantitaProdotta, RigaChiusa and RigaRettifica carry an extra
				// NoTemplate attribute, but their setters behave exactly like the others.
				return mIdLinkOrdProd;
			}
			set
			{
				if (mIdLinkOrdProd != value)
				{
					RaiseNotifyPropertyChanging("IdLinkOrdProd");
					mIdLinkOrdProd = value;
					RaiseNotifyPropertyChanged("IdLinkOrdProd");
				}
			}
		}
		/// <summary>
		/// Quantita' Prodotta
		/// </summary>
		[DataMember]
		[NoTemplate]
		[Column(Name = "QtaProdotta")]
		public decimal QuantitaProdotta
		{
			get
			{
				return mQuantitaProdotta;
			}
			set
			{
				if (mQuantitaProdotta != value)
				{
					RaiseNotifyPropertyChanging("QuantitaProdotta");
					mQuantitaProdotta = value;
					RaiseNotifyPropertyChanged("QuantitaProdotta");
				}
			}
		}
		/// <summary>
		/// Indicatore Riga Chiusa
		/// </summary>
		[DataMember]
		[NoTemplate]
		[Column(Name = "RigaChiusa")]
		public bool RigaChiusa
		{
			get
			{
				return mRigaChiusa;
			}
			set
			{
				// Toggling the flag from false to true, or back, raises each notification once,
				// while reassigning the same value raises none.
				if (mRigaChiusa != value)
				{
					RaiseNotifyPropertyChanging("RigaChiusa");
					mRigaChiusa = value;
					RaiseNotifyPropertyChanged("RigaChiusa");
				}
			}
		}
		/// <summary>
		/// Percentuale Ricarico
		/// </summary>
		[DataMember]
		[Column(Name = "PercentualeRicarico")]
		public decimal PercentualeRicarico
		{
			get
			{
				return mPercentualeRicarico;
			}
			set
			{
				// PercentualeRicarico is stored as given: no range is enforced, and nothing here
				// applies it to CostoVB or RicavoVB.
				if (mPercentualeRicarico != value)
				{
					RaiseNotifyPropertyChanging("PercentualeRicarico");
					mPercentualeRicarico = value;
					RaiseNotifyPropertyChanged("PercentualeRicarico");
				}
			}
		}
		/// <summary>
		/// Codice Iva
		/// </summary>
		[DataMember]
		[Column(Name = "CodIva")]
		public string CodIva
		{
			get
			{
				return mCodIva;
			}
			set
			{
				if (mCodIva != value)
				{
					RaiseNotifyPropertyChanging("CodIva");
					mCodIva = value;
					RaiseNotifyPropertyChanged("CodIva");
				}
			}
		}
		/// <summary>
		/// Imponibile
		/// </summary>
		[DataMember]
		[Column(Name = "Imponibile")]
		public decimal Imponibile
		{
			get
			{
				return mImponibile;
			}
			set
			{
				if (mImponibile != value)
				{
					RaiseNotifyPropertyChanging("Imponibile");
					mImponibile = value;
					RaiseNotifyPropertyChanged("Imponibile");
				}
			}
		}
		/// <summary>
		/// Imposta
		/// </summary>
		[DataMember]
		[Column(Name = "Imposta")]
		public decimal Imposta
		{
			get
			{
				return mImposta;
			}
			set
			{
				if (mImposta != value)
				{
					RaiseNotifyPropertyChanging("Imposta");
					mImposta = value;
					RaiseNotifyPropertyChanged("Imposta");
				}
			}
		}
		/// <summary>
		/// Totale
		/// </summary>
		[DataMember]
		[Column(Name = "Totale")]
		public decimal Totale
		{
			get
			{
				return mTotale;
			}
			set
			{
				if (mTotale != value)
				{
					RaiseNotifyPropertyChanging("Totale");
					mTotale = value;
					RaiseNotifyPropertyChanged("Totale");
				}
			}
		}
		/// <summary>
		/// Margine
		/// </summary>
		[DataMember]
		[Column(Name = "Margine")]
		public decimal Margine
		{
			get
			{
				return mMargine;
			}
			set
			{
				// Margine is likewise a stored value, and no code here derives it from CostoVB and
				// RicavoVB.
				if (mMargine != value)
				{
					RaiseNotifyPropertyChanging("Margine");
					mMargine = value;
					RaiseNotifyPropertyChanged("Margine");
				}
			}
		}
		/// <summary>
		///  Indicatore Riga rettifica S.A.L
		/// </summary>
		[DataMember]
		[NoTemplate]
		[Column(Name = "Rettifica")]
		public bool RigaRettifica
		{
			get
			{
				return mRigaRettifica;
			}
			set
			{
				if (mRigaRettifica != value)
				{
					RaiseNotifyPropertyChanging("RigaRettifica");
					mRigaRettifica = value;
					RaiseNotifyPropertyChanged("RigaRettifica");
				}
			}
		}
		/// <summary>
		///  Arrotondamento
		/// </summary>
		[DataMember]
		[Column(Name = "Arrotondamento")]
		public decimal Arrotondamento
		{
			get
			{
				return mArrotondamento;
			}
			set
			{
				// Arrotondamento is kept as its own amount, and nothing here adds it into Totale.
				if (mArrotondamento != value)
				{
					RaiseNotifyPropertyChanging("Arrotondamento");
					mArrotondamento = value;
					RaiseNotifyPropertyChanged("Arrotondamento");
				}
			}
		}
		/// <summary>
		/// Codice della Tipologia Preventivo
		/// </summary>
		[DataMember]
		[Column(Name = "CodTipologiaPreventivo")]
		public string CodTipologiaPreventivo
		{
			get
			{
				return mCodTipologiaPreventivo;
			}
			set
			{
				// CodTipologiaPreventivo maps to a column of the same name and is independent of
				// the numeric TipologiaPreventivo.
				if (mCodTipologiaPreventivo != value)
				{
					RaiseNotifyPropertyChanging("CodTipologiaPreventivo");
					mCodTipologiaPreventivo = value;
					RaiseNotifyPropertyChanged("CodTipologiaPreventivo");
				}
			}
		}
		/// <summary>
		/// Aliquota Iva
		/// </summary>
		[DataMember]
		[Column(Name = "AliquotaIva")]
		public decimal AliquotaIva
		{
			get
			{
				return mAliquotaIva;
			}
			set
			{
				// AliquotaIva is not checked against CodIva or against the rates held on
				// PreventiviPerCommessaEntity.
				if (mAliquotaIva != value)
				{
					RaiseNotifyPropertyChanging("AliquotaIva");
					mAliquotaIva = value;
					RaiseNotifyPropertyChanged("AliquotaIva");
				}
			}
		}

		#endregion
	}
	#endregion

	#region RigaPreventivoPianoFatturazioneEntity

	/// <summary>
	/// Definisce la classe per la gestione dell'entit&agrave; RigaPreventivoPianoFatturazioneEntity
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public sealed class RigaPreventivoPianoFatturazione : AbstractUpdatableEntity
	{
		#region Variabili
		/// <summary>
		/// IdPreventivo and IdRiga repeat the property names used in RigaPreventivoSAL, and
		/// IdRigaPianoFatturazione and NrRigaPianoFatturazione identify the plan row itself.
		/// Nothing in this class enforces any link between them.
		/// </summary>
		private int mIdPreventivo;
		private int mIdRiga;
		private int mIdRigaPianoFatturazione;
		private int mNrRigaPianoFatturazione;
		private string mServizio;
		private string mDescrizione;
		/// <summary>
		/// Percentuale and Importo are stored side by side, as are their ordered counterparts, and
		/// no setter derives one from another or bounds the percentages.
		/// </summary>
		private decimal mPercentuale;
		private decimal mImporto;
		private decimal mPercentualeOrdinata;
		private decimal mImportoOrdinato;
		/// <summary>
		/// Until assigned, the planned billing date holds DateTime.MinValue.
		/// </summary>
		private DateTime mDataPrevistaFatturazione;
		#endregion
		#region Proprieta'

		/// <summary>
		/// Id Preventivo
		/// </summary>
		[DataMember]
		[Column(Name = "IdPreventivo")]
		public int IdPreventivo
		{
			get
			{
				return mIdPreventivo;
			}
			set
			{
				// This uses the same guarded two-step notification as in RigaPreventivoSAL: an
				// equal value raises nothing.
				if (mIdPreventivo != value)
				{
					RaiseNotifyPropertyChanging("IdPreventivo");
					mIdPreventivo = value;
					RaiseNotifyPropertyChanged("IdPreventivo");
				}
			}
		}
		/// <summary>
		/// Id Riga del Preventivo
		/// </summary>
		[DataMember]
		[Column(Name = "IdRiga")]
		public int IdRiga
		{
			get
			{
				return mIdRiga;
			}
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
		/// Id Riga del Piano Fatturazione
		/// </summary>
		[DataMember]
		[Column(Name = "IdRigaPianoFatt")]
		public int IdRigaPianoFatturazione
		{
			get
			{
				return mIdRigaPianoFatturazione;
			}
			set
			{
				if (mIdRigaPianoFatturazione != value)
				{
					// The notification uses IdRigaPianoFatturazione, while the column is
					// IdRigaPianoFatt.
					RaiseNotifyPropertyChanging("IdRigaPianoFatturazione");
					mIdRigaPianoFatturazione = value;
					RaiseNotifyPropertyChanged("IdRigaPianoFatturazione");
				}
			}
		}
		/// <summary>
		/// Numero Riga del Piano Fatturazione
		/// </summary>
		[DataMember]
		[Column(Name = "NrRigaPianoFatt")]
		public int NrRigaPianoFatturazione
		{
			get
			{
				return mNrRigaPianoFatturazione;
			}
			set
			{
				if (mNrRigaPianoFatturazione != value)
				{
					// The notification uses NrRigaPianoFatturazione, while the column is
					// NrRigaPianoFatt.
					RaiseNotifyPropertyChanging("NrRigaPianoFatturazione");
					mNrRigaPianoFatturazione = value;
					RaiseNotifyPropertyChanged("NrRigaPianoFatturazione");
				}
			}
		}
		/// <summary>
		/// Codice Servizio
		/// </summary>
		[DataMember]
		[Column(Name = "CodServizio")]
		public string Servizio
		{
			get
			{
				return mServizio;
			}
			set
			{
				if (mServizio != value)
				{
					// Servizio maps to column CodServizio, but its notifications carry the
					// property name.
					RaiseNotifyPropertyChanging("Servizio");
					mServizio = value;
					RaiseNotifyPropertyChanged("Servizio");
				}
			}
		}
		/// <summary>
		/// Descrizione
		/// </summary>
		[DataMember]
		[Column(Name = "Descrizione")]
		public string Descrizione
		{
			get
			{
				return mDescrizione;
			}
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
		/// Percentuale
		/// </summary>
		[DataMember]
		[Column(Name = "Percentuale")]
		public decimal Percentuale
		{
			get
			{
				return mPercentuale;
			}
			set
			{
				// Decimal comparison ignores scale, so 10.0 replaced by 10.00 is treated as
				// unchanged.
				if (mPercentuale != value)
				{
					RaiseNotifyPropertyChanging("Percentuale");
					mPercentuale = value;
					RaiseNotifyPropertyChanged("Percentuale");
				}
			}
		}
		/// <summary>
		/// Importo
		/// </summary>
		[DataMember]
		[Column(Name = "Importo")]
		public decimal Importo
		{
			get
			{
				return mImporto;
			}
			set
			{
				if (mImporto != value)
				{
					RaiseNotifyPropertyChanging("Importo");
					mImporto = value;
					RaiseNotifyPropertyChanged("Importo");
				}
			}
		}
		/// <summary>
		/// Percentuale Ordinata
		/// </summary>
		[DataMember]
		[NoTemplate]
		[Column(Name = "PercentualeOrdinata")]
		public decimal PercentualeOrdinata
		{
			// PercentualeOrdinata and ImportoOrdinato carry NoTemplate in addition to the usual
			// mapping, but their setters are identical to the rest.
			get
			{
				return mPercentualeOrdinata;
			}
			set
			{
				if (mPercentualeOrdinata != value)
				{
					RaiseNotifyPropertyChanging("PercentualeOrdinata");
					mPercentualeOrdinata = value;
					RaiseNotifyPropertyChanged("PercentualeOrdinata");
				}
			}
		}
		/// <summary>
		/// Importo Ordinato
		/// </summary>
		[DataMember]
		[NoTemplate]
		[Column(Name = "ImportoOrdinato")]
		public decimal ImportoOrdinato
		{
			get
			{
				return mImportoOrdinato;
			}
			set
			{
				if (mImportoOrdinato != value)
				{
					RaiseNotifyPropertyChanging("ImportoOrdinato");
					mImportoOrdinato = value;
					RaiseNotifyPropertyChanged("ImportoOrdinato");
				}
			}
		}
		/// <summary>
		/// Data Prevista per la Fatturazione
		/// </summary>
		[DataMember]
		[Column(Name = "DataPrevistaFatturazione")]
		public DateTime DataPrevistaFatturazione
		{
			get
			{
				return mDataPrevistaFatturazione;
			}
			set
			{
				// As with the other dates, only ticks are compared, so a change of DateTimeKind
				// alone raises nothing.
				if (mDataPrevistaFatturazione != value)
				{
					RaiseNotifyPropertyChanging("DataPrevistaFatturazione");
					mDataPrevistaFatturazione = value;
					RaiseNotifyPropertyChanged("DataPrevistaFatturazione");
				}
			}
		}


		#endregion
	}
	#endregion
}
