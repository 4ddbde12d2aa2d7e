// $Rev$
//-----------------------------------------------------------------------
#region using
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;
using Pellarex.Common;
#endregion

namespace Pellarex.Vendite
{
	/// <summary>
	/// Holds one product configuration for the DataContract serializer: identity, descriptive data,
	/// prices, five numbered separator/parameter/variant-code groups plus a closing separator, and
	/// the collections of categories, values and rules that validation, pricing and the summary are
	/// computed from.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ConfiguratoreProdottoEntity: AbstractModalEntity
	{
		#region dichiarazioni	
		private int mIdConfigurazione;
		private string mDescrizione;
		private DateTime mDataRegistrazione;
		private string mArticolo;
		private string mArticoloBaseVariante;
		private bool mFromDocumento;
		private TipoFamigliaDocumento mTipoFamiglia;
		private TipologiaDocumento mTipoDocumento;
		private CardEntityState mDocumentoEntityState;
		private bool mConfigurazioneMovimentata;
		private bool mGeneraNuovaConfigurazione;

		private int mIdAnagrafica;
		private decimal mPrezzoVendita;
		private decimal mPrezzoMaggiorazioneTotale;
		private decimal mPrezzoVenditaTotale;
		private bool mAbilitaGestioneDateValidita;
		/// <summary>
		/// Separatore1..6 surround the five Parametro/CodVarianteParametro pairs. All sixteen
		/// fields are overwritten together from a ConfiguratoreProdotto in SetConfiguratoreProdotto
		/// and are not read anywhere else in this class.
		/// </summary>
		private string mSeparatore1;
		private short mParametro1;
		private string mCodVarianteParametro1;
		private string mSeparatore2;
		private short mParametro2;
		private string mCodVarianteParametro2;
		private string mSeparatore3;
		private short mParametro3;
		private string mCodVarianteParametro3;
		private string mSeparatore4;
		private short mParametro4;
		private string mCodVarianteParametro4;
		private string mSeparatore5;
		private short mParametro5;
		private string mCodVarianteParametro5;
		private string mSeparatore6;
		/// <summary>
		/// Category rows: each RigaVariantiOpzioni has a Codice, which value rows reference through
		/// CategoriaVariante. Each row is typed as Variante or Opzione and may be marked
		/// Obbligatoria.
		/// </summary>
		private ObservableList<RigaVariantiOpzioni> mRigheVariantiOpzioniList;
		private ObservableList<RigaValoriVarianteOpzione> mRigheValoriVarianteOpzioneList;

		/// <summary>
		/// A derived view rebuilt by AggiornaRiepilogo. It is cleared and refilled in place rather
		/// than assigned, so the instance stays the same.
		/// </summary>
		private ObservableList<RigaRiepilogoValoriVarianteOpzione> mRigheRiepilogoValoriVarianteOpzioneList;
		#endregion
		#region Costruttori
		/// <summary>
		/// All five collections start empty, so the methods below can call Count, Where and Join
		/// without null checks. An instance built by DataContractSerializer skips constructors and
		/// gets its lists only from the serialized data.
		/// </summary>
		public ConfiguratoreProdottoEntity()
		{
			RigheVariantiOpzioniList = new ObservableList<RigaVariantiOpzioni>();
			RigheValoriVarianteOpzioneList = new ObservableList<RigaValoriVarianteOpzione>();
			RigheValoriTotaliVariantiOpzioniList = new List<RigaValoriVarianteOpzione>();
			RigheRegoleConfigurazioneList = new List<RigaRegoleConfigurazione>();
			RigheRiepilogoValoriVarianteOpzioneList = new ObservableList<RigaRiepilogoValoriVarianteOpzione>();
		}
		#endregion
		#region Proprietà

		/// <summary>
		/// Every notifying property follows the same pattern: compare, raise changing, assign,
		/// raise changed. Assigning an equal value raises nothing. String comparison is by value;
		/// enum, bool, number and DateTime comparisons are by value too.
		/// </summary>
		[DataMember]
		public int IdConfigurazione
		{
			get { return mIdConfigurazione; }
			set
			{
				if (mIdConfigurazione != value)
				{
					RaiseNotifyPropertyChanging("IdConfigurazione");
					mIdConfigurazione = value;
					RaiseNotifyPropertyChanged("IdConfigurazione");
				}
			}
		}

		[DataMember]
		public string Descrizione
		{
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

		[DataMember]
		[Column(Name = "DataRegistrazione")]
		public DateTime DataRegistrazione
		{
			get { return mDataRegistrazione; }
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

		[DataMember]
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

		[DataMember]
		public string ArticoloBaseVariante
		{
			get { return mArticoloBaseVariante; }
			set
			{
				if (mArticoloBaseVariante != value)
				{
					RaiseNotifyPropertyChanging("ArticoloBaseVariante");
					mArticoloBaseVariante = value;
					RaiseNotifyPropertyChanged("ArticoloBaseVariante");
				}
			}
		}

		[DataMember]
		public bool FromDocumento
		{
			get { return mFromDocumento; }
			set
			{
				if (mFromDocumento != value)
				{
					RaiseNotifyPropertyChanging("FromDocumento");
					mFromDocumento = value;
					RaiseNotifyPropertyChanged("FromDocumento");
				}
			}
		}

		[DataMember]
		public TipoFamigliaDocumento TipoFamiglia
		{
			get { return mTipoFamiglia; }
			set
			{
				if (mTipoFamiglia != value)
				{
					RaiseNotifyPropertyChanging("TipoFamiglia");
					mTipoFamiglia = value;
					RaiseNotifyPropertyChanged("TipoFamiglia");
				}
			}
		}

		[DataMember]
		public TipologiaDocumento TipoDocumento
		{
			get { return mTipoDocumento; }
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

		[DataMember]
		public CardEntityState DocumentoEntityState
		{
			get { return mDocumentoEntityState; }
			set
			{
				if (mDocumentoEntityState != value)
				{
					RaiseNotifyPropertyChanging("DocumentoEntityState");
					mDocumentoEntityState = value;
					RaiseNotifyPropertyChanged("DocumentoEntityState");
				}
			}
		}

		[DataMember]
		public bool ConfigurazioneMovimentata
		{
			get { return mConfigurazioneMovimentata; }
			set
			{
				if (mConfigurazioneMovimentata != value)
				{
					RaiseNotifyPropertyChanging("ConfigurazioneMovimentata");
					mConfigurazioneMovimentata = value;
					RaiseNotifyPropertyChanged("ConfigurazioneMovimentata");
				}
			}
		}

		[DataMember]
		public bool GeneraNuovaConfigurazione
		{
			get { return mGeneraNuovaConfigurazione; }
			set
			{
				if (mGeneraNuovaConfigurazione != value)
				{
					RaiseNotifyPropertyChanging("GeneraNuovaConfigurazione");
					mGeneraNuovaConfigurazione = value;
					RaiseNotifyPropertyChanged("GeneraNuovaConfigurazione");
				}
			}
		}

		[DataMember]
		public int IdAnagrafica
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

		[DataMember]
		public decimal PrezzoVendita
		{
			get { return mPrezzoVendita; }
			set
			{
				if (mPrezzoVendita != value)
				{
					RaiseNotifyPropertyChanging("PrezzoVendita");
					mPrezzoVendita = value;
					RaiseNotifyPropertyChanged("PrezzoVendita");
				}
			}
		}

		[DataMember]
		public decimal PrezzoMaggiorazioneTotale
		{
			get { return mPrezzoMaggiorazioneTotale; }
			set
			{
				if (mPrezzoMaggiorazioneTotale != value)
				{
					RaiseNotifyPropertyChanging("PrezzoMaggiorazioneTotale");
					mPrezzoMaggiorazioneTotale = value;
					RaiseNotifyPropertyChanged("PrezzoMaggiorazioneTotale");
				}
			}
		}

		[DataMember]
		public decimal PrezzoVenditaTotale
		{
			get { return mPrezzoVenditaTotale; }
			set
			{
				if (mPrezzoVenditaTotale != value)
				{
					RaiseNotifyPropertyChanging("PrezzoVenditaTotale");
					mPrezzoVenditaTotale = value;
					RaiseNotifyPropertyChanged("PrezzoVenditaTotale");
				}
			}
		}

		[DataMember]
		public bool AbilitaGestioneDateValidita
		{
			get { return mAbilitaGestioneDateValidita; }
			set
			{
				if (mAbilitaGestioneDateValidita != value)
				{
					RaiseNotifyPropertyChanging("AbilitaGestioneDateValidita");
					mAbilitaGestioneDateValidita = value;
					RaiseNotifyPropertyChanged("AbilitaGestioneDateValidita");
				}
			}
		}

		[DataMember]
		public string Separatore1
		{
			get { return mSeparatore1; }
			set
			{
				if (mSeparatore1 != value)
				{
					RaiseNotifyPropertyChanging("Separatore1");
					mSeparatore1 = value;
					RaiseNotifyPropertyChanged("Separatore1");
				}
			}
		}
		[DataMember]
		public short Parametro1
		{
			get { return mParametro1; }
			set
			{
				if (mParametro1 != value)
				{
					RaiseNotifyPropertyChanging("Parametro1");
					mParametro1 = value;
					RaiseNotifyPropertyChanged("Parametro1");
				}
			}
		}
		[DataMember]
		public string CodVarianteParametro1
		{
			get { return mCodVarianteParametro1; }
			set
			{
				if (mCodVarianteParametro1 != value)
				{
					RaiseNotifyPropertyChanging("CodVarianteParametro1");
					mCodVarianteParametro1 = value;
					RaiseNotifyPropertyChanged("CodVarianteParametro1");
				}
			}
		}
		[DataMember]
		public string Separatore2
		{
			get { return mSeparatore2; }
			set
			{
				if (mSeparatore2 != value)
				{
					RaiseNotifyPropertyChanging("Separatore2");
					mSeparatore2 = value;
					RaiseNotifyPropertyChanged("Separatore2");
				}
			}
		}
		[DataMember]
		public short Parametro2
		{
			get { return mParametro2; }
			set
			{
				if (mParametro2 != value)
				{
					RaiseNotifyPropertyChanging("Parametro2");
					mParametro2 = value;
					RaiseNotifyPropertyChanged("Parametro2");
				}
			}
		}
		[DataMember]
		public string CodVarianteParametro2
		{
			get { return mCodVarianteParametro2; }
			set
			{
				if (mCodVarianteParametro2 != value)
				{
					RaiseNotifyPropertyChanging("CodVarianteParametro2");
					mCodVarianteParametro2 = value;
					RaiseNotifyPropertyChanged("CodVarianteParametro2");
				}
			}
		}
		[DataMember]
		public string Separatore3
		{
			get { return mSeparatore3; }
			set
			{
				if (mSeparatore3 != value)
				{
					RaiseNotifyPropertyChanging("Separatore3");
					mSeparatore3 = value;
					RaiseNotifyPropertyChanged("Separatore3");
				}
			}
		}
		[DataMember]
		public short Parametro3
		{
			get { return mParametro3; }
			set
			{
				if (mParametro3 != value)
				{
					RaiseNotifyPropertyChanging("Parametro3");
					mParametro3 = value;
					RaiseNotifyPropertyChanged("Parametro3");
				}
			}
		}
		[DataMember]
		public string CodVarianteParametro3
		{
			get { return mCodVarianteParametro3; }
			set
			{
				if (mCodVarianteParametro3 != value)
				{
					RaiseNotifyPropertyChanging("CodVarianteParametro3");
					mCodVarianteParametro3 = value;
					RaiseNotifyPropertyChanged("CodVarianteParametro3");
				}
			}
		}
		[DataMember]
		public string Separatore4
		{
			get { return mSeparatore4; }
			set
			{
				if (mSeparatore4 != value)
				{
					RaiseNotifyPropertyChanging("Separatore4");
					mSeparatore4 = value;
					RaiseNotifyPropertyChanged("Separatore4");
				}
			}
		}
		[DataMember]
		public short Parametro4
		{
			get { return mParametro4; }
			set
			{
				if (mParametro4 != value)
				{
					RaiseNotifyPropertyChanging("Parametro4");
					mParametro4 = value;
					RaiseNotifyPropertyChanged("Parametro4");
				}
			}
		}
		[DataMember]
		public string CodVarianteParametro4
		{
			get { return mCodVarianteParametro4; }
			set
			{
				if (mCodVarianteParametro4 != value)
				{
					RaiseNotifyPropertyChanging("CodVarianteParametro4");
					mCodVarianteParametro4 = value;
					RaiseNotifyPropertyChanged("CodVarianteParametro4");
				}
			}
		}
		[DataMember]
		public string Separatore5
		{
			get { return mSeparatore5; }
			set
			{
				if (mSeparatore5 != value)
				{
					RaiseNotifyPropertyChanging("Separatore5");
					mSeparatore5 = value;
					RaiseNotifyPropertyChanged("Separatore5");
				}
			}
		}
		[DataMember]
		public short Parametro5
		{
			get { return mParametro5; }
			set
			{
				if (mParametro5 != value)
				{
					RaiseNotifyPropertyChanging("Parametro5");
					mParametro5 = value;
					RaiseNotifyPropertyChanged("Parametro5");
				}
			}
		}
		[DataMember]
		public string CodVarianteParametro5
		{
			get { return mCodVarianteParametro5; }
			set
			{
				if (mCodVarianteParametro5 != value)
				{
					RaiseNotifyPropertyChanging("CodVarianteParametro5");
					mCodVarianteParametro5 = value;
					RaiseNotifyPropertyChanged("CodVarianteParametro5");
				}
			}
		}
		[DataMember]
		public string Separatore6
		{
			get { return mSeparatore6; }
			set
			{
				if (mSeparatore6 != value)
				{
					RaiseNotifyPropertyChanging("Separatore6");
					mSeparatore6 = value;
					RaiseNotifyPropertyChanged("Separatore6");
				}
			}
		}

		/// <summary>
		/// The != here compares list references. Adding or removing rows does not go through this
		/// setter and raises no property notification from it.
		/// </summary>
		[DataMember]
		public ObservableList<RigaVariantiOpzioni> RigheVariantiOpzioniList
		{
			get { return mRigheVariantiOpzioniList; }
			set
			{
				if (mRigheVariantiOpzioniList != value)
				{
					RaiseNotifyPropertyChanging("RigheVariantiOpzioniList");
					mRigheVariantiOpzioniList = value;
					RaiseNotifyPropertyChanged("RigheVariantiOpzioniList");
				}
			}
		}

		[DataMember]
		public ObservableList<RigaValoriVarianteOpzione> RigheValoriVarianteOpzioneList
		{
			get { return mRigheValoriVarianteOpzioneList; }
			set
			{
				if (mRigheValoriVarianteOpzioneList != value)
				{
					RaiseNotifyPropertyChanging("RigheValoriVarianteOpzioneList");
					mRigheValoriVarianteOpzioneList = value;
					RaiseNotifyPropertyChanged("RigheValoriVarianteOpzioneList");
				}
			}
		}

		/// <summary>
		/// These are all value rows of every category, each with its IsSelected flag. Validation,
		/// price surcharges and the summary read selections only from this list. It is a plain
		/// auto-property, so replacing it raises no notification.
		/// </summary>
		[DataMember]
		public List<RigaValoriVarianteOpzione> RigheValoriTotaliVariantiOpzioniList
		{
			get; set;
		}


		/// <summary>
		/// Each rule links value IdVariante1 of CategoriaVariante1 to value IdVariante2 of
		/// CategoriaVariante2. Rules flagged Monodirezionale are filtered out by
		/// CheckSelezioneNonValida and play no part in validation here.
		/// </summary>
		[DataMember]
		public List<RigaRegoleConfigurazione> RigheRegoleConfigurazioneList
		{
			get; set;
		}

		[DataMember]
		public ObservableList<RigaRiepilogoValoriVarianteOpzione> RigheRiepilogoValoriVarianteOpzioneList
		{
			get { return mRigheRiepilogoValoriVarianteOpzioneList; }
			set
			{
				if (mRigheRiepilogoValoriVarianteOpzioneList != value)
				{
					RaiseNotifyPropertyChanging("RigheRiepilogoValoriVarianteOpzioneList");
					mRigheRiepilogoValoriVarianteOpzioneList = value;
					RaiseNotifyPropertyChanged("RigheRiepilogoValoriVarianteOpzioneList");
				}
			}
		}
		#endregion

		#region metodi

		/// <summary>
		/// The base checks run first. Then each category is checked against the compatibility
		/// rules, and problems are appended to messageList as warnings rather than stopping at the
		/// first one.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			base.OnIsValid(messageList);

			foreach(var rigaVariantiOpzioni in RigheVariantiOpzioniList)
			{
				CheckSelezioneNonValida(messageList, rigaVariantiOpzioni);
			}
		}

		/// <summary>
		/// Collects every non-monodirectional rule that touches this category (Codice) and is
		/// triggered by a value selected in some other category. Each rule is oriented so that side
		/// 2 always names the value allowed in this category. If this category has a selected
		/// value, at least one such rule exists, and none of them has that value as IdVariante2, a
		/// warning is added. If no rule is triggered, any value is accepted.
		/// </summary>
		protected virtual void CheckSelezioneNonValida(MessageList messageList, RigaVariantiOpzioni rigaVariantiOpzioni)
		{
			// Rules where this category is the second side. They are triggered through their first
			// side.
			var lstRegoleCat1CV1 = RigheRegoleConfigurazioneList.Where(a => a.CategoriaVariante2 == rigaVariantiOpzioni.Codice && !a.Monodirezionale).ToList();
			// Rules where this category is the first side. They are triggered through their second
			// side, and the second join below swaps their two sides.
			var lstRegoleCat2CV2 = RigheRegoleConfigurazioneList.Where(a => a.CategoriaVariante1 == rigaVariantiOpzioni.Codice && !a.Monodirezionale).ToList();

			// The join key joins category and value id with a '\0' separator, so that category
			// "A1" with id "2" cannot match category "A" with id "12". Only values selected
			// outside this category can trigger a rule. A rule whose key matches more than one
			// selected row appears more than once, which is harmless because only existence is
			// tested later. The projection copies only the listed fields.
			var lstVarianti1SelezionatePerRegoleCat2 = lstRegoleCat1CV1
				.Join(RigheValoriTotaliVariantiOpzioniList.Where(r => r.IsSelected && r.CategoriaVariante != rigaVariantiOpzioni.Codice)
					, a => a.CategoriaVariante1 + '\0' + a.IdVariante1
					, b => b.CategoriaVariante + '\0' + b.IdVariante
					, (c, d) => new RigaRegoleConfigurazione()
					{
						ArticoloBaseVariante = c.ArticoloBaseVariante,
						CategoriaVariante1 = c.CategoriaVariante1,
						CategoriaVariante2 = c.CategoriaVariante2,
						IdVincolo = c.IdVincolo,
						IdRiga = c.IdRiga,
						IdVariante1 = c.IdVariante1,
						IdVariante2 = c.IdVariante2,
					}).ToList();

			// The mirror join matches on side 2. The projection swaps categories and ids, so
			// IdVariante2 ends up holding this category's value, just like the rows from the first
			// join.
			var lstVarianti2SelezionatePerRegoleCat1 = lstRegoleCat2CV2
				.Join(RigheValoriTotaliVariantiOpzioniList.Where(r => r.IsSelected && r.CategoriaVariante != rigaVariantiOpzioni.Codice)
					, a => a.CategoriaVariante2 + '\0' + a.IdVariante2
					, b => b.CategoriaVariante + '\0' + b.IdVariante
					, (c, d) => new RigaRegoleConfigurazione()
					{
						ArticoloBaseVariante = c.ArticoloBaseVariante,
						CategoriaVariante1 = c.CategoriaVariante2,
						CategoriaVariante2 = c.CategoriaVariante1,
						IdVincolo = c.IdVincolo,
						IdRiga = c.IdRiga,
						IdVariante1 = c.IdVariante2,
						IdVariante2 = c.IdVariante1,
					}).ToList();

			// Combined list of every value of this category that some current selection elsewhere
			// allows.
			var lstRegoleCatCV = new List<RigaRegoleConfigurazione>(lstVarianti1SelezionatePerRegoleCat2);
			lstRegoleCatCV.AddRange(lstVarianti2SelezionatePerRegoleCat1);
        
			// Only the first selected value of the category is checked. If the category has no
			// selection, nothing is reported.
			var rigaValoriVariantiOpzioniSelezionata = RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == rigaVariantiOpzioni.Codice && a.IsSelected).FirstOrDefault();
			if(rigaValoriVariantiOpzioniSelezionata != null && lstRegoleCatCV.Count > 0)
			{
				// Example: this category is "COL" and value 5 is selected there. Category "MAT"
				// has value 2 selected. The rules are (MAT,2)->(COL,3) and (COL,7)->(MAT,2), which
				// become allowed COL values {3,7}. Since 5 is not among them, the count is 0 and a
				// warning is added.
				var lstVincoliCV = lstRegoleCatCV.Where(a => a.IdVariante2 == rigaValoriVariantiOpzioniSelezionata.IdVariante).ToList();
				if(lstVincoliCV.Count == 0)
				{
					// {0} receives the selected value's Variante and {1} its category code.
					messageList.Add(new MessageItem("Il valore {0} non rispetta le regole per la Variante {1}", -1, MessageType.Warning, new string[2] { rigaValoriVariantiOpzioniSelezionata.Variante, rigaValoriVariantiOpzioniSelezionata.CategoriaVariante }));
				}
			}
		}

		/// <summary>
		/// Merges a loaded ConfiguratoreProdotto into this entity. IdConfigurazione,
		/// ConfigurazioneMovimentata and the separator/parameter fields are always overwritten.
		/// Description, registration date, IdAnagrafica, Articolo and ArticoloBaseVariante are
		/// taken from result only when still empty (blank string, a date DBHelper.IsNullDate
		/// accepts, or 0). Each collection is filled only if it is empty, so rows already present
		/// are kept and result's rows for that list are ignored. The summary is not copied but
		/// rebuilt at the end.
		/// </summary>
		public virtual void SetConfiguratoreProdotto(ConfiguratoreProdotto result)
		{
			IdConfigurazione = result.IdConfigurazione;
			if(string.IsNullOrWhiteSpace(Descrizione)) { Descrizione = result.Descrizione; }
			if (DBHelper.IsNullDate(DataRegistrazione)) { DataRegistrazione = result.DataRegistrazione; }
			if(IdAnagrafica == 0) { IdAnagrafica = result.IdAnagrafica; }
			if(string.IsNullOrWhiteSpace(Articolo)) { Articolo = result.Articolo; }
			if(string.IsNullOrWhiteSpace(ArticoloBaseVariante)) { ArticoloBaseVariante = result.ArticoloBaseVariante; }
			ConfigurazioneMovimentata = result.ConfigurazioneMovimentata;
			Separatore1 = result.Separatore1;
			Parametro1 = result.Parametro1;
			CodVarianteParametro1 = result.CodVarianteParametro1;
			Separatore2 = result.Separatore2;
			Parametro2 = result.Parametro2;
			CodVarianteParametro2 = result.CodVarianteParametro2;
			Separatore3 = result.Separatore3;
			Parametro3 = result.Parametro3;
			CodVarianteParametro3 = result.CodVarianteParametro3;
			Separatore4 = result.Separatore4;
			Parametro4 = result.Parametro4;
			CodVarianteParametro4 = result.CodVarianteParametro4;
			Separatore5 = result.Separatore5;
			Parametro5 = result.Parametro5;
			CodVarianteParametro5 = result.CodVarianteParametro5;
			Separatore6 = result.Separatore6;

			// Rows are appended to the existing instance rather than the list being replaced, so
			// anything already holding the list sees the new rows.
			if (RigheVariantiOpzioniList.Count == 0)
            {
				foreach (var item in result.RigheVariantiOpzioniList)
				{
					RigheVariantiOpzioniList.Add(item);
				}
			}

			if (RigheValoriTotaliVariantiOpzioniList.Count == 0)
			{
				foreach (var item in result.RigheValoriTotaliVariantiOpzioniList)
				{
					RigheValoriTotaliVariantiOpzioniList.Add(item);
				}
			}

			if (RigheValoriVarianteOpzioneList.Count == 0)
			{
				foreach (var item in result.RigheValoriVarianteOpzioneList)
				{
					RigheValoriVarianteOpzioneList.Add(item);
				}
			}

			if (RigheRegoleConfigurazioneList.Count == 0)
			{
				foreach (var item in result.RigheRegoleConfigurazioneList)
				{
					RigheRegoleConfigurazioneList.Add(item);
				}
			}

			// Must come after all four lists are filled, because the summary is a join of the
			// category rows and the value rows.
			AggiornaRiepilogo();
		}

		/// <summary>
		/// Recomputes the surcharge from the selected value rows and stores both the surcharge and
		/// the resulting total. Nothing here calls it automatically, so it must be rerun after
		/// PrezzoVendita or the selections change. A non-zero fixed MaggiorazionePrezzoVendita
		/// wins, and the row's percentage is then ignored. Example: with PrezzoVendita 200, one row
		/// with fixed 15 and another with fixed 0 and 10 percent give 15 + 200/100*10 = 35, so
		/// PrezzoVenditaTotale is 235. With no selected rows both values end up 0 and 200.
		/// </summary>
		public virtual void SetMaggiorazionePrezzoVendita()
		{
			decimal maggiorazioneTotale;
			maggiorazioneTotale = 0;
			foreach (var riga in RigheValoriTotaliVariantiOpzioniList.Where(a => a.IsSelected))
			{
				if (riga.MaggiorazionePrezzoVendita != decimal.Zero)
				{
					maggiorazioneTotale += riga.MaggiorazionePrezzoVendita;
				}
				else
				if (riga.MaggiorazionePrezzoVenditaPercentuale != decimal.Zero)
				{
					// The percentage applies to the base PrezzoVendita, not to the total
					// accumulated so far, so several percentages never compound.
					maggiorazioneTotale += PrezzoVendita / 100 * riga.MaggiorazionePrezzoVenditaPercentuale;
				}
			}

			PrezzoMaggiorazioneTotale = maggiorazioneTotale;
			PrezzoVenditaTotale = PrezzoVendita + PrezzoMaggiorazioneTotale;
		}

		/// <summary>
		/// Only mandatory categories of type Variante. Categories of type Opzione are returned by
		/// GetRigheOpzioniObbligatorie.
		/// </summary>
		public virtual List<RigaVariantiOpzioni> GetRigheVariantiObbligatorie()
		{
			return RigheVariantiOpzioniList.Where(p => p.TipoVarianteOpzione == TipoVarianteOpzione.Variante && p.Obbligatoria).ToList();

		}

		/// <summary>
		/// Inner join of mandatory Variante categories with selected value rows on Codice =
		/// CategoriaVariante. A mandatory category with no selection produces no row, and one with
		/// two selected values produces two. Comparing against GetRigheVariantiObbligatorie
		/// therefore shows which categories lack a selection. IdRiga comes from the category row,
		/// the rest from the value row. The rows are newly built objects, so editing them leaves
		/// the entity's lists untouched.
		/// </summary>
		public virtual List<RigaValoriVarianteOpzione> GetRigheValoreVariantiSelezionate()
		{
			return RigheVariantiOpzioniList.Where(p => p.Obbligatoria && p.TipoVarianteOpzione == TipoVarianteOpzione.Variante)
				.Join(RigheValoriTotaliVariantiOpzioniList.Where(r => r.IsSelected), a => a.Codice, b => b.CategoriaVariante, (c, d) =>
					new RigaValoriVarianteOpzione
					{
						IsSelected = d.IsSelected,
						IdRiga = c.IdRiga,
						CategoriaVariante = d.CategoriaVariante,
						IdVariante = d.IdVariante,
						Variante = d.Variante,
						Descrizione = d.Descrizione,
					}).ToList();
		}

		/// <summary>
		/// Same filter as GetRigheVariantiObbligatorie, but for the Opzione type.
		/// </summary>
		public virtual List<RigaVariantiOpzioni> GetRigheOpzioniObbligatorie()
		{
			return RigheVariantiOpzioniList.Where(p => p.TipoVarianteOpzione == TipoVarianteOpzione.Opzione && p.Obbligatoria).ToList();
		}

		/// <summary>
		/// Opzione counterpart of GetRigheValoreVariantiSelezionate, with the same join, projection
		/// and behaviour for missing or multiple selections.
		/// </summary>
		public virtual List<RigaValoriVarianteOpzione> GetRigheValoreOpzioniSelezionate()
		{
			return RigheVariantiOpzioniList.Where(p => p.Obbligatoria && p.TipoVarianteOpzione == TipoVarianteOpzione.Opzione)
				.Join(RigheValoriTotaliVariantiOpzioniList.Where(r => r.IsSelected), a => a.Codice, b => b.CategoriaVariante, (c, d) =>
					new RigaValoriVarianteOpzione
					{
						IsSelected = d.IsSelected,
						IdRiga = c.IdRiga,
						CategoriaVariante = d.CategoriaVariante,
						IdVariante = d.IdVariante,
						Variante = d.Variante,
						Descrizione = d.Descrizione,
					}).ToList();
		}

		/// <summary>
		/// Builds one summary row per selected value, across all categories whether mandatory or
		/// not, joining category data (type, number, mandatory flag, description) with value data
		/// (ids, descriptions, surcharges, OpzioneBase). Join keeps the order of
		/// RigheVariantiOpzioniList, so the summary follows category order. Selected values whose
		/// CategoriaVariante matches no category are dropped.
		/// </summary>
		public virtual List<RigaRiepilogoValoriVarianteOpzione> GetRiepilogoValoriVarianteOpzione()
		{
			return RigheVariantiOpzioniList
					.Join(RigheValoriTotaliVariantiOpzioniList.Where(r => r.IsSelected), a => a.Codice, b => b.CategoriaVariante, (c, d) =>
					new RigaRiepilogoValoriVarianteOpzione
					{
						TipoVarianteOpzione = c.TipoVarianteOpzione,
						NrVarianteOpzione = c.NrVarianteOpzione,
						Obbligatoria = c.Obbligatoria,
						IsSelected = d.IsSelected,
						IdRiga = c.IdRiga,
						CategoriaVariante = d.CategoriaVariante,
						DescrizioneCategoriaVariante = c.Descrizione,
						IdVariante = d.IdVariante,
						Variante = d.Variante,
						DescrizioneVariante = d.Descrizione,
						MaggiorazionePrezzoVendita = d.MaggiorazionePrezzoVendita,
						MaggiorazionePrezzoVenditaPercentuale = d.MaggiorazionePrezzoVenditaPercentuale,
						OpzioneBase = d.OpzioneBase,
					}).ToList();
		}

		/// <summary>
		/// Refreshes the summary in place so the list instance and its observers stay the same.
		/// Removal iterates a ToList snapshot because removing from the collection while
		/// enumerating it directly would fail.
		/// </summary>
		public virtual void AggiornaRiepilogo()
		{
			foreach (RigaRiepilogoValoriVarianteOpzione riga in RigheRiepilogoValoriVarianteOpzioneList.ToList())
				RigheRiepilogoValoriVarianteOpzioneList.Remove(riga);

			foreach (var riga in GetRiepilogoValoriVarianteOpzione())
				RigheRiepilogoValoriVarianteOpzioneList.Add(riga);
		}


		#endregion
	}
}
