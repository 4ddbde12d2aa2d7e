/*
 * Defines the base for one row of an analytic movement: a cost and revenue pair, quantity, unit
 * cost and hours, plus codes and descriptions for the account, item, worker, role, machine,
 * processing, product line and business unit it refers to. Each value lives in a private field
 * behind a property that raises a changing notification, stores the value and raises a changed
 * notification, and it skips all three when the value is unchanged. Column attributes map the
 * properties to column names that often differ from the property names, and the DataMember names
 * fix the serialized keys. Subclasses supply the link to the parent movement through
 * IdMovimentoAnalitico.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
	#region RigaMovimentoAnalitico.

	//
	// Interfaccia delle righe movimento analitico.
	//
	[DataContract(Namespace = "http://www.pellarex.example/entity")]
	public abstract class RigaMovimentoAnalitico : AbstractUpdatableEntity
	{
		#region Costanti.
		#endregion

		#region Attributi.

		/// <summary>
		/// Backing fields; writing them directly bypasses the change notifications that the
		/// properties raise.
		/// </summary>
		private int mIdRiga;
		private int mNrRiga;
		private string mCodContoAnalitico;
		private string mDescrizioneContoAnalitico;
		private decimal mCostoVB;
		private decimal mRicavoVB;
		private string mCodUnitaMisura;
		private decimal mQuantita;
		private string mCommento;
		private string mArticolo;
		private string mOperaio;
		private string mRuolo;
		private string mMacchina;
		private string mLavorazioneInterna;
		private string mLavorazioneEsterna;
		private decimal mCostoUnitario;
		private int mOre;
		private string mCategoriaMerceologica;
		private string mCodUnitaBusiness;
		private string mCodLineaProdotto;
		private string mAnagraficaLavorazioni;
		private string mCentroLavoro;
		private string mCodCausaleAnalitica;
		private string mDescrizioneMatServLav;
		private string mDescrizioneAnagraficaLavorazioni;

		#endregion

		#region Proprietà.

		/// <summary>
		/// No Name is given, so the serializer uses the property name as the key, unlike the
		/// RMA-coded members below; there is no Column attribute here, so each subclass decides how
		/// the id is stored.
		/// </summary>
		[DataMember]
		public abstract int IdMovimentoAnalitico { get; set; }

		/// <summary>
		/// Because of the comparison before the assignment, setting the same value again raises
		/// neither notification; every property in this class repeats the pattern.
		/// </summary>
		[DataMember(Name = "RMA1")]
		[Column(Name = "IdRiga")]
		public int IdRiga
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

		[DataMember(Name = "RMA2")]
		[Column(Name = "NrRiga")]
		public Int32 NrRiga
		{
			get { return mNrRiga; }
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
		/// Strings are compared by value, so assigning equal text does nothing, but null and an
		/// empty string count as different and do trigger notifications.
		/// </summary>
		[DataMember(Name = "RMA3")]
		[Column(Name = "CodContoAnalitico")]
		public string CodContoAnalitico
		{
			get { return mCodContoAnalitico; }
			set
			{
				if (mCodContoAnalitico != value)
				{
					RaiseNotifyPropertyChanging("CodContoAnalitico");
					mCodContoAnalitico = value;
					RaiseNotifyPropertyChanged("CodContoAnalitico");
				}
			}
		}

		[DataMember(Name = "RMA4")]
		[Column(Name = "DescrizioneContoAnalitico")]
		public string DescrizioneContoAnalitico
		{
			get { return mDescrizioneContoAnalitico; }
			set
			{
				if (mDescrizioneContoAnalitico != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneContoAnalitico");
					mDescrizioneContoAnalitico = value;
					RaiseNotifyPropertyChanged("DescrizioneContoAnalitico");
				}
			}
		}

		/// <summary>
		/// MovimentoAnaliticoEntity.CalcolaTotali adds CostoVB and RicavoVB of every row into
		/// TotMovimento; this setter does not touch that total, so call CalcolaTotali after
		/// changing amounts.
		/// </summary>
		[DataMember(Name = "RMA5")]
		[Column(Name = "CostoVB")]
		public decimal CostoVB
		{
			get { return mCostoVB; }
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

		[DataMember(Name = "RMA6")]
		[Column(Name = "RicavoVB")]
		public decimal RicavoVB
		{
			get { return mRicavoVB; }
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

		[DataMember(Name = "RMA7")]
		[Column(Name = "CodUnitaMisura")]
		public string CodUnitaMisura
		{
			get { return mCodUnitaMisura; }
			set
			{
				if (mCodUnitaMisura != value)
				{
					RaiseNotifyPropertyChanging("CodUnitaMisura");
					mCodUnitaMisura = value;
					RaiseNotifyPropertyChanged("CodUnitaMisura");
				}
			}
		}

		/// <summary>
		/// Mapped to column Qta; throughout this class the Column name is what links a property to
		/// storage, for example Articolo to CodArt and Operaio to CodOperaio.
		/// </summary>
		[DataMember(Name = "RMA8")]
		[Column(Name = "Qta")]
		public decimal Quantita
		{
			get { return mQuantita; }
			set
			{
				if (mQuantita != value)
				{
					RaiseNotifyPropertyChanging("Quantita");
					mQuantita = value;
					RaiseNotifyPropertyChanged("Quantita");
				}
			}
		}

		/// <summary>
		/// Limited to 50 characters by StringLen, the same limit as the movement's own Commento.
		/// </summary>
		[DataMember(Name = "RMA9")]
		[Column(Name = "Commento")]
		[StringLen(50)]
		public string Commento
		{
			get { return mCommento; }
			set
			{
				if (mCommento != value)
				{
					RaiseNotifyPropertyChanging("Commento");
					mCommento = value;
					RaiseNotifyPropertyChanged("Commento");
				}
			}
		}

		[DataMember(Name = "RMA10")]
		[Column(Name = "CodArt")]
		public string Articolo
		{
			get { return mArticolo; }
			set
			{
				if (mArticolo != value)
				{
					RaiseNotifyPropertyChanging("Articolo");
					mArticolo = value;
					RaiseNotifyPropertyChanged("Articolo");
				}
			}
		}

		[DataMember(Name = "RMA11")]
		[Column(Name = "CodOperaio")]
		public string Operaio
		{
			get { return mOperaio; }
			set
			{
				if (mOperaio != value)
				{
					RaiseNotifyPropertyChanging("Operaio");
					mOperaio = value;
					RaiseNotifyPropertyChanged("Operaio");
				}
			}
		}

		[DataMember(Name = "RMA12")]
		[Column(Name = "CodRuolo")]
		public string Ruolo
		{
			get { return mRuolo; }
			set
			{
				if (mRuolo != value)
				{
					RaiseNotifyPropertyChanging("Ruolo");
					mRuolo = value;
					RaiseNotifyPropertyChanged("Ruolo");
				}
			}
		}

		[DataMember(Name = "RMA13")]
		[Column(Name = "CodMacchina")]
		public string Macchina
		{
			get { return mMacchina; }
			set
			{
				if (mMacchina != value)
				{
					RaiseNotifyPropertyChanging("Macchina");
					mMacchina = value;
					RaiseNotifyPropertyChanged("Macchina");
				}
			}
		}

		[DataMember(Name = "RMA14")]
		[Column(Name = "CodLavInterna")]
		public string LavorazioneInterna
		{
			get { return mLavorazioneInterna; }
			set
			{
				if (mLavorazioneInterna != value)
				{
					RaiseNotifyPropertyChanging("LavorazioneInterna");
					mLavorazioneInterna = value;
					RaiseNotifyPropertyChanged("LavorazioneInterna");
				}
			}
		}

		[DataMember(Name = "RMA15")]
		[Column(Name = "CodLavEsterna")]
		public string LavorazioneEsterna
		{
			get { return mLavorazioneEsterna; }
			set
			{
				if (mLavorazioneEsterna != value)
				{
					RaiseNotifyPropertyChanging("LavorazioneEsterna");
					mLavorazioneEsterna = value;
					RaiseNotifyPropertyChanged("LavorazioneEsterna");
				}
			}
		}

		/// <summary>
		/// Stored independently of Quantita and CostoVB; nothing in this class derives one from the
		/// others, so keeping them consistent is up to the caller.
		/// </summary>
		[DataMember(Name = "RMA16")]
		[Column(Name = "CostoUnitario")]
		public decimal CostoUnitario
		{
			get { return mCostoUnitario; }
			set
			{
				if (mCostoUnitario != value)
				{
					RaiseNotifyPropertyChanging("CostoUnitario");
					mCostoUnitario = value;
					RaiseNotifyPropertyChanged("CostoUnitario");
				}
			}
		}

		/// <summary>
		/// An int, so hours cannot hold fractions: a caller with 1.5 hours has to round or truncate
		/// it before assigning.
		/// </summary>
		[DataMember(Name = "RMA17")]
		[Column(Name = "Ore")]
		public int Ore
		{
			get { return mOre; }
			set
			{
				if (mOre != value)
				{
					RaiseNotifyPropertyChanging("Ore");
					mOre = value;
					RaiseNotifyPropertyChanged("Ore");
				}
			}
		}

		[DataMember(Name = "RMA18")]
		[Column(Name = "CodMerc")]
		public string CategoriaMerceologica
		{
			get { return mCategoriaMerceologica; }
			set
			{
				if (mCategoriaMerceologica != value)
				{
					RaiseNotifyPropertyChanging("CategoriaMerceologica");
					mCategoriaMerceologica = value;
					RaiseNotifyPropertyChanged("CategoriaMerceologica");
				}
			}
		}

		[DataMember(Name = "RMA19")]
		[Column(Name = "CodUnitaBusiness")]
		public string CodUnitaBusiness
		{
			get { return mCodUnitaBusiness; }
			set
			{
				if (mCodUnitaBusiness != value)
				{
					RaiseNotifyPropertyChanging("CodUnitaBusiness");
					mCodUnitaBusiness = value;
					RaiseNotifyPropertyChanged("CodUnitaBusiness");
				}
			}
		}

		[DataMember(Name = "RMA20")]
		[Column(Name = "CodLineaProdotto")]
		public string CodLineaProdotto
		{
			get { return mCodLineaProdotto; }
			set
			{
				if (mCodLineaProdotto != value)
				{
					RaiseNotifyPropertyChanging("CodLineaProdotto");
					mCodLineaProdotto = value;
					RaiseNotifyPropertyChanged("CodLineaProdotto");
				}
			}
		}

		/// <summary>
		/// Mapped to column CodAnagLavorazioni; DescrizioneAnagraficaLavorazioni further down is a
		/// separate property that nothing in this class fills from it.
		/// </summary>
		[DataMember(Name = "RMA21")]
		[Column(Name = "CodAnagLavorazioni")]
		public string AnagraficaLavorazioni
		{
			get { return mAnagraficaLavorazioni; }
			set
			{
				if (mAnagraficaLavorazioni != value)
				{
					RaiseNotifyPropertyChanging("AnagraficaLavorazioni");
					mAnagraficaLavorazioni = value;
					RaiseNotifyPropertyChanged("AnagraficaLavorazioni");
				}
			}
		}

		[DataMember(Name = "RMA22")]
		[Column(Name = "CodCentroLavoro")]
		public string CentroLavoro
		{
			get { return mCentroLavoro; }
			set
			{
				if (mCentroLavoro != value)
				{
					RaiseNotifyPropertyChanging("CentroLavoro");
					mCentroLavoro = value;
					RaiseNotifyPropertyChanged("CentroLavoro");
				}
			}
		}

		[DataMember(Name = "RMA23")]
		[Column(Name = "CodCausaleAnalitica")]
		public string CodCausaleAnalitica
		{
			get { return mCodCausaleAnalitica; }
			set
			{
				if (mCodCausaleAnalitica != value)
				{
					RaiseNotifyPropertyChanging("CodCausaleAnalitica");
					mCodCausaleAnalitica = value;
					RaiseNotifyPropertyChanged("CodCausaleAnalitica");
				}
			}
		}

		[DataMember(Name = "RMA24")]
		[Column(Name = "DescrizioneMatServLav")]
		public string DescrizioneMatServLav
		{
			get { return mDescrizioneMatServLav; }
			set
			{
				if (mDescrizioneMatServLav != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneMatServLav");
					mDescrizioneMatServLav = value;
					RaiseNotifyPropertyChanged("DescrizioneMatServLav");
				}
			}
		}

		/// <summary>
		/// RMA25 is the highest serialized key here; a new member needs an RMA key that does not
		/// reuse an existing one, or deserialization would assign values to the wrong properties.
		/// </summary>
		[DataMember(Name = "RMA25")]
		[Column(Name = "DescrizioneAnagraficaLavorazioni")]
		public string DescrizioneAnagraficaLavorazioni
		{
			get { return mDescrizioneAnagraficaLavorazioni; }
			set
			{
				if (mDescrizioneAnagraficaLavorazioni != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneAnagraficaLavorazioni");
					mDescrizioneAnagraficaLavorazioni = value;
					RaiseNotifyPropertyChanged("DescrizioneAnagraficaLavorazioni");
				}
			}
		}

		#endregion

		#region Costruttori.

		/// <summary>
		/// Protected, so rows can only be created as concrete subclasses, which must also implement
		/// IdMovimentoAnalitico.
		/// </summary>
		protected RigaMovimentoAnalitico()
		{

		}

		#endregion

		#region Metodi.
		#endregion
	}

	#endregion
}
