using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
	/// <summary>
	/// Represents a data import entity.
	/// </summary>
	[DataContract]
	public class DataImportEntity : AbstractActionViewEntity
	{
		/// <summary>
		/// Unlike the other entities, no property here has a Column mapping. The whole selection
		/// exists only as data contract members.
		/// </summary>
		private string mDestination;
		private string mDestinationDatabase;
		private string mSource;
		private string mSourceDatabase;
		private string mDestinationServer;
		/// <summary>
		/// All import flags start false, so a newly constructed instance selects nothing to copy.
		/// The flags are independent: no setter changes another property, and nothing here makes
		/// one choice depend on another.
		/// </summary>
		private bool mImportAliquoteIva;
		private bool mImportCondizioniDiPagamento;
		private bool mImportPianoDeiConti;
		private bool mImportSchemaBilancioCEE;
		private bool mImportAnagraficaArticoli;
		private bool mImportCausaliDiMagazzino;
		private bool mImportCategorieMerceologiche;
		private bool mImportCategorieStatistiche;
		private bool mImportClasseArticoli;
		private bool mImportNaturaArticoli;
		private bool mImportFamiglieArticoli;
		private bool mImportDepositi;
		private bool mImportMagazzini;
		private bool mImportUnitaDiMisura;
		private bool mImportAree;
		private bool mImportAnagraficheClienti;
		private bool mImportAnagraficheFornitori;
		private bool mImportAnagraficheContatti;
		private bool mImportAnagraficheVettori;
		private bool mImportAnagraficheAgenti;
		private bool mImportCausaliTrasporto;
		private bool mImportCategorieClienti;
		private bool mImportCategorieFornitori;
		private bool mImportCategorieAgenti;
		private bool mImportDivise;
		private bool mImportLingue;
		private bool mImportNazioni;
		private bool mImportPorti;
		private bool mImportRegioni;
		private bool mImportSezionaliContabili;
		private bool mImportClassiDistinte;
		private bool mImportSezionaliProvvisori;
		private bool mImportSezionaliIva;
		private bool mImportBollettari;
		private bool mImportClassiOrdini;

		/// <summary>
		/// Initializes a new instance of the <see cref="DataImportEntity"/> class.
		/// </summary>
		public DataImportEntity()
		{
		}

		/// <summary>
		/// Gets or sets the destination.
		/// </summary>
		[Required, DataMember]
		public string Destination
		{
			get
			{
				return this.mDestination;
			}
			set
			{
				// The name passed to both events must match the property name exactly. A mismatch
				// would notify a property that does not exist, and listeners keyed on the real
				// name would miss the change. Every setter below follows this rule.
				if (this.mDestination != value)
				{
					this.RaiseNotifyPropertyChanging("Destination");
					this.mDestination = value;
					this.RaiseNotifyPropertyChanged("Destination");
				}
			}
		}

		/// <summary>
		/// Gets or sets the destination database.
		/// </summary>
		[DataMember]
		public string DestinationDatabase
		{
			get
			{
				return this.mDestinationDatabase;
			}
			set
			{
				if (this.mDestinationDatabase != value)
				{
					this.RaiseNotifyPropertyChanging("DestinationDatabase");
					this.mDestinationDatabase = value;
					this.RaiseNotifyPropertyChanged("DestinationDatabase");
				}
			}
		}

		/// <summary>
		/// Gets or sets the source.
		/// </summary>
		[DataMember]
		public string Source
		{
			get
			{
				return this.mSource;
			}
			set
			{
				// Source carries no Required attribute, unlike Destination. Its presence is
				// checked in OnIsValid instead, so a null or empty Source is caught only when
				// validation runs.
				if (this.mSource != value)
				{
					this.RaiseNotifyPropertyChanging("Source");
					this.mSource = value;
					this.RaiseNotifyPropertyChanged("Source");
				}
			}
		}

		/// <summary>
		/// Gets or sets the source database.
		/// </summary>
		[DataMember]
		public string SourceDatabase
		{
			get
			{
				return this.mSourceDatabase;
			}
			set
			{
				if (this.mSourceDatabase != value)
				{
					this.RaiseNotifyPropertyChanging("SourceDatabase");
					this.mSourceDatabase = value;
					this.RaiseNotifyPropertyChanged("SourceDatabase");
				}
			}
		}

		/// <summary>
		/// Gets or sets the destination server.
		/// </summary>
		[DataMember]
		public string DestinationServer
		{
			get
			{
				return this.mDestinationServer;
			}
			set
			{
				if (this.mDestinationServer != value)
				{
					this.RaiseNotifyPropertyChanging("DestinationServer");
					this.mDestinationServer = value;
					this.RaiseNotifyPropertyChanged("DestinationServer");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import AliquoteIva.
		/// </summary>
		[DataMember]
		public bool ImportAliquoteIva
		{
			get
			{
				return this.mImportAliquoteIva;
			}
			set
			{
				// Reassigning the value a flag already holds raises no events; this holds for
				// every flag below.
				if (this.mImportAliquoteIva != value)
				{
					this.RaiseNotifyPropertyChanging("ImportAliquoteIva");
					this.mImportAliquoteIva = value;
					this.RaiseNotifyPropertyChanged("ImportAliquoteIva");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import CondizioniDiPagamento.
		/// </summary>
		[DataMember]
		public bool ImportCondizioniDiPagamento
		{
			get
			{
				return this.mImportCondizioniDiPagamento;
			}
			set
			{
				if (this.mImportCondizioniDiPagamento != value)
				{
					this.RaiseNotifyPropertyChanging("ImportCondizioniDiPagamento");
					this.mImportCondizioniDiPagamento = value;
					this.RaiseNotifyPropertyChanged("ImportCondizioniDiPagamento");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import PianoDeiConti.
		/// </summary>
		[DataMember]
		public bool ImportPianoDeiConti
		{
			get
			{
				return this.mImportPianoDeiConti;
			}
			set
			{
				if (this.mImportPianoDeiConti != value)
				{
					this.RaiseNotifyPropertyChanging("ImportPianoDeiConti");
					this.mImportPianoDeiConti = value;
					this.RaiseNotifyPropertyChanged("ImportPianoDeiConti");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import SchemaBilancioCEE.
		/// </summary>
		[DataMember]
		public bool ImportSchemaBilancioCEE
		{
			get
			{
				return this.mImportSchemaBilancioCEE;
			}
			set
			{
				if (this.mImportSchemaBilancioCEE != value)
				{
					this.RaiseNotifyPropertyChanging("ImportSchemaBilancioCEE");
					this.mImportSchemaBilancioCEE = value;
					this.RaiseNotifyPropertyChanged("ImportSchemaBilancioCEE");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import AnagraficaArticoli.
		/// </summary>
		[DataMember]
		public bool ImportAnagraficaArticoli
		{
			get
			{
				return this.mImportAnagraficaArticoli;
			}
			set
			{
				if (this.mImportAnagraficaArticoli != value)
				{
					this.RaiseNotifyPropertyChanging("ImportAnagraficaArticoli");
					this.mImportAnagraficaArticoli = value;
					this.RaiseNotifyPropertyChanged("ImportAnagraficaArticoli");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import CausaliDiMagazzino.
		/// </summary>
		[DataMember]
		public bool ImportCausaliDiMagazzino
		{
			get
			{
				return this.mImportCausaliDiMagazzino;
			}
			set
			{
				if (this.mImportCausaliDiMagazzino != value)
				{
					this.RaiseNotifyPropertyChanging("ImportCausaliDiMagazzino");
					this.mImportCausaliDiMagazzino = value;
					this.RaiseNotifyPropertyChanged("ImportCausaliDiMagazzino");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import CategorieMerceologiche.
		/// </summary>
		[DataMember]
		public bool ImportCategorieMerceologiche
		{
			get
			{
				return this.mImportCategorieMerceologiche;
			}
			set
			{
				if (this.mImportCategorieMerceologiche != value)
				{
					this.RaiseNotifyPropertyChanging("ImportCategorieMerceologiche");
					this.mImportCategorieMerceologiche = value;
					this.RaiseNotifyPropertyChanged("ImportCategorieMerceologiche");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import CategorieStatistiche.
		/// </summary>
		[DataMember]
		public bool ImportCategorieStatistiche
		{
			get
			{
				return this.mImportCategorieStatistiche;
			}
			set
			{
				if (this.mImportCategorieStatistiche != value)
				{
					this.RaiseNotifyPropertyChanging("ImportCategorieStatistiche");
					this.mImportCategorieStatistiche = value;
					this.RaiseNotifyPropertyChanged("ImportCategorieStatistiche");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import ClasseArticoli.
		/// </summary>
		[DataMember]
		public bool ImportClasseArticoli
		{
			get
			{
				return this.mImportClasseArticoli;
			}
			set
			{
				if (this.mImportClasseArticoli != value)
				{
					this.RaiseNotifyPropertyChanging("ImportClasseArticoli");
					this.mImportClasseArticoli = value;
					this.RaiseNotifyPropertyChanged("ImportClasseArticoli");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import NaturaArticoli.
		/// </summary>
		[DataMember]
		public bool ImportNaturaArticoli
		{
			get
			{
				return this.mImportNaturaArticoli;
			}
			set
			{
				if (this.mImportNaturaArticoli != value)
				{
					this.RaiseNotifyPropertyChanging("ImportNaturaArticoli");
					this.mImportNaturaArticoli = value;
					this.RaiseNotifyPropertyChanged("ImportNaturaArticoli");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import FamiglieArticoli.
		/// </summary>
		[DataMember]
		public bool ImportFamiglieArticoli
		{
			get
			{
				return this.mImportFamiglieArticoli;
			}
			set
			{
				if (this.mImportFamiglieArticoli != value)
				{
					this.RaiseNotifyPropertyChanging("ImportFamiglieArticoli");
					this.mImportFamiglieArticoli = value;
					this.RaiseNotifyPropertyChanged("ImportFamiglieArticoli");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import Depositi.
		/// </summary>
		[DataMember]
		public bool ImportDepositi
		{
			get
			{
				return this.mImportDepositi;
			}
			set
			{
				if (this.mImportDepositi != value)
				{
					this.RaiseNotifyPropertyChanging("ImportDepositi");
					this.mImportDepositi = value;
					this.RaiseNotifyPropertyChanged("ImportDepositi");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import Magazzini.
		/// </summary>
		[DataMember]
		public bool ImportMagazzini
		{
			get
			{
				return this.mImportMagazzini;
			}
			set
			{
				if (this.mImportMagazzini != value)
				{
					this.RaiseNotifyPropertyChanging("ImportMagazzini");
					this.mImportMagazzini = value;
					this.RaiseNotifyPropertyChanged("ImportMagazzini");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import UnitaDiMisura.
		/// </summary>
		[DataMember]
		public bool ImportUnitaDiMisura
		{
			get
			{
				return this.mImportUnitaDiMisura;
			}
			set
			{
				if (this.mImportUnitaDiMisura != value)
				{
					this.RaiseNotifyPropertyChanging("ImportUnitaDiMisura");
					this.mImportUnitaDiMisura = value;
					this.RaiseNotifyPropertyChanged("ImportUnitaDiMisura");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import Aree.
		/// </summary>
		[DataMember]
		public bool ImportAree
		{
			get
			{
				return this.mImportAree;
			}
			set
			{
				if (this.mImportAree != value)
				{
					this.RaiseNotifyPropertyChanging("ImportAree");
					this.mImportAree = value;
					this.RaiseNotifyPropertyChanged("ImportAree");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import AnagraficheClienti.
		/// </summary>
		[DataMember]
		public bool ImportAnagraficheClienti
		{
			get
			{
				return this.mImportAnagraficheClienti;
			}
			set
			{
				if (this.mImportAnagraficheClienti != value)
				{
					this.RaiseNotifyPropertyChanging("ImportAnagraficheClienti");
					this.mImportAnagraficheClienti = value;
					this.RaiseNotifyPropertyChanged("ImportAnagraficheClienti");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import AnagraficheFornitori.
		/// </summary>
		[DataMember]
		public bool ImportAnagraficheFornitori
		{
			get
			{
				return this.mImportAnagraficheFornitori;
			}
			set
			{
				if (this.mImportAnagraficheFornitori != value)
				{
					this.RaiseNotifyPropertyChanging("ImportAnagraficheFornitori");
					this.mImportAnagraficheFornitori = value;
					this.RaiseNotifyPropertyChanged("ImportAnagraficheFornitori");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import AnagraficheContatti.
		/// </summary>
		[DataMember]
		public bool ImportAnagraficheContatti
		{
			get
			{
				return this.mImportAnagraficheContatti;
			}
			set
			{
				if (this.mImportAnagraficheContatti != value)
				{
					this.RaiseNotifyPropertyChanging("ImportAnagraficheContatti");
					this.mImportAnagraficheContatti = value;
					this.RaiseNotifyPropertyChanged("ImportAnagraficheContatti");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import AnagraficheVettori.
		/// </summary>
		[DataMember]
		public bool ImportAnagraficheVettori
		{
			get
			{
				return this.mImportAnagraficheVettori;
			}
			set
			{
				if (this.mImportAnagraficheVettori != value)
				{
					this.RaiseNotifyPropertyChanging("ImportAnagraficheVettori");
					this.mImportAnagraficheVettori = value;
					this.RaiseNotifyPropertyChanged("ImportAnagraficheVettori");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import AnagraficheAgenti.
		/// </summary>
		[DataMember]
		public bool ImportAnagraficheAgenti
		{
			get
			{
				return this.mImportAnagraficheAgenti;
			}
			set
			{
				if (this.mImportAnagraficheAgenti != value)
				{
					this.RaiseNotifyPropertyChanging("ImportAnagraficheAgenti");
					this.mImportAnagraficheAgenti = value;
					this.RaiseNotifyPropertyChanged("ImportAnagraficheAgenti");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import CausaliTrasporto.
		/// </summary>
		[DataMember]
		public bool ImportCausaliTrasporto
		{
			get
			{
				return this.mImportCausaliTrasporto;
			}
			set
			{
				if (this.mImportCausaliTrasporto != value)
				{
					this.RaiseNotifyPropertyChanging("ImportCausaliTrasporto");
					this.mImportCausaliTrasporto = value;
					this.RaiseNotifyPropertyChanged("ImportCausaliTrasporto");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import CategorieClienti.
		/// </summary>
		[DataMember]
		public bool ImportCategorieClienti
		{
			get
			{
				return this.mImportCategorieClienti;
			}
			set
			{
				if (this.mImportCategorieClienti != value)
				{
					this.RaiseNotifyPropertyChanging("ImportCategorieClienti");
					this.mImportCategorieClienti = value;
					this.RaiseNotifyPropertyChanged("ImportCategorieClienti");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import CategorieFornitori.
		/// </summary>
		[DataMember]
		public bool ImportCategorieFornitori
		{
			get
			{
				return this.mImportCategorieFornitori;
			}
			set
			{
				if (this.mImportCategorieFornitori != value)
				{
					this.RaiseNotifyPropertyChanging("ImportCategorieFornitori");
					this.mImportCategorieFornitori = value;
					this.RaiseNotifyPropertyChanged("ImportCategorieFornitori");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import CategorieAgenti.
		/// </summary>
		[DataMember]
		public bool ImportCategorieAgenti
		{
			get
			{
				return this.mImportCategorieAgenti;
			}
			set
			{
				if (this.mImportCategorieAgenti != value)
				{
					this.RaiseNotifyPropertyChanging("ImportCategorieAgenti");
					this.mImportCategorieAgenti = value;
					this.RaiseNotifyPropertyChanged("ImportCategorieAgenti");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import Divise.
		/// </summary>
		[DataMember]
		public bool ImportDivise
		{
			get
			{
				return this.mImportDivise;
			}
			set
			{
				if (this.mImportDivise != value)
				{
					this.RaiseNotifyPropertyChanging("ImportDivise");
					this.mImportDivise = value;
					this.RaiseNotifyPropertyChanged("ImportDivise");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import Lingue.
		/// </summary>
		[DataMember]
		public bool ImportLingue
		{
			get
			{
				return this.mImportLingue;
			}
			set
			{
				if (this.mImportLingue != value)
				{
					this.RaiseNotifyPropertyChanging("ImportLingue");
					this.mImportLingue = value;
					this.RaiseNotifyPropertyChanged("ImportLingue");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import Nazioni.
		/// </summary>
		[DataMember]
		public bool ImportNazioni
		{
			get
			{
				return this.mImportNazioni;
			}
			set
			{
				if (this.mImportNazioni != value)
				{
					this.RaiseNotifyPropertyChanging("ImportNazioni");
					this.mImportNazioni = value;
					this.RaiseNotifyPropertyChanged("ImportNazioni");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import Porti.
		/// </summary>
		[DataMember]
		public bool ImportPorti
		{
			get
			{
				return this.mImportPorti;
			}
			set
			{
				if (this.mImportPorti != value)
				{
					this.RaiseNotifyPropertyChanging("ImportPorti");
					this.mImportPorti = value;
					this.RaiseNotifyPropertyChanged("ImportPorti");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import Regioni.
		/// </summary>
		[DataMember]
		public bool ImportRegioni
		{
			get
			{
				return this.mImportRegioni;
			}
			set
			{
				if (this.mImportRegioni != value)
				{
					this.RaiseNotifyPropertyChanging("ImportRegioni");
					this.mImportRegioni = value;
					this.RaiseNotifyPropertyChanged("ImportRegioni");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import SezionaliContabili.
		/// </summary>
		[DataMember]
		public bool ImportSezionaliContabili
		{
			get
			{
				return this.mImportSezionaliContabili;
			}
			set
			{
				if (this.mImportSezionaliContabili != value)
				{
					this.RaiseNotifyPropertyChanging("ImportSezionaliContabili");
					this.mImportSezionaliContabili = value;
					this.RaiseNotifyPropertyChanged("ImportSezionaliContabili");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import ClassiDistinte.
		/// </summary>
		[DataMember]
		public bool ImportClassiDistinte
		{
			get
			{
				return this.mImportClassiDistinte;
			}
			set
			{
				if (this.mImportClassiDistinte != value)
				{
					this.RaiseNotifyPropertyChanging("ImportClassiDistinte");
					this.mImportClassiDistinte = value;
					this.RaiseNotifyPropertyChanged("ImportClassiDistinte");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import SezionaliProvvisori.
		/// </summary>
		[DataMember]
		public bool ImportSezionaliProvvisori
		{
			get
			{
				return this.mImportSezionaliProvvisori;
			}
			set
			{
				if (this.mImportSezionaliProvvisori != value)
				{
					this.RaiseNotifyPropertyChanging("ImportSezionaliProvvisori");
					this.mImportSezionaliProvvisori = value;
					this.RaiseNotifyPropertyChanged("ImportSezionaliProvvisori");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import SezionaliIva.
		/// </summary>
		[DataMember]
		public bool ImportSezionaliIva
		{
			get
			{
				return this.mImportSezionaliIva;
			}
			set
			{
				if (this.mImportSezionaliIva != value)
				{
					this.RaiseNotifyPropertyChanging("ImportSezionaliIva");
					this.mImportSezionaliIva = value;
					this.RaiseNotifyPropertyChanged("ImportSezionaliIva");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import Bollettari.
		/// </summary>
		[DataMember]
		public bool ImportBollettari
		{
			get
			{
				return this.mImportBollettari;
			}
			set
			{
				if (this.mImportBollettari != value)
				{
					this.RaiseNotifyPropertyChanging("ImportBollettari");
					this.mImportBollettari = value;
					this.RaiseNotifyPropertyChanged("ImportBollettari");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import ClassiOrdini.
		/// </summary>
		[DataMember]
		public bool ImportClassiOrdini
		{
			get
			{
				return this.mImportClassiOrdini;
			}
			set
			{
				if (this.mImportClassiOrdini != value)
				{
					this.RaiseNotifyPropertyChanging("ImportClassiOrdini");
					this.mImportClassiOrdini = value;
					this.RaiseNotifyPropertyChanged("ImportClassiOrdini");
				}
			}
		}

		/// <inheritdoc/>
		protected override void OnIsValid(MessageList messageList)
		{
			// The base rules run first, so any messages they add come before the Source message in
			// the list.
			base.OnIsValid(messageList);

			// Both null and "" are rejected, but a whitespace-only name passes this check. None of
			// the database or server names is checked here; only Source is.
			if (string.IsNullOrEmpty(this.Source))
			{
				// The message is added to the list, not thrown, so validation carries on and
				// collects it with any others. The third argument ties the message to the
				// property, so it must be kept in step with the property name if that is renamed.
				messageList.Add(new MessageItem("Definire l'Azienda sorgente", -1, "Source"));
			}
		}
	}
}
