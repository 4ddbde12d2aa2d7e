/*
 * Data-contract types for Intrastat work. ParametriIntrastat holds one year's settings: a
 * periodicity value for each month of sales (Cessioni) and purchases (Acquisti), plus flags and a
 * weight ratio. Its setters are protected, so outside code can only read these values. Periodicita
 * returns the twelve monthly values of one flow in calendar order. ParametriGenerazioneIntrastat
 * is a mutable request object that GetIntrastat in AlbeTorIntrastat passes to the factory.
 * RigaIntrastatServizi is an updatable row whose setters raise change notifications and which
 * copies itself through EntityMapper.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;
namespace Pellarex.Intrastat
{
	# region SchedaIntrastat

	/// <summary>
	/// Marked cacheable under three card item names. Each property is tied to its data by the
	/// Column name, not by the property name.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[EDICachable(CardItemNames = new string[] { "ParametriIntrastat", "ParametriAzienda", "ParametriAziendaAvanzati" })]
	public class ParametriIntrastat : EntityDataInfoBase
	{
		// Every property keeps its default until filled: 0, false, null, or the enum's zero value.
		public ParametriIntrastat() { }

		#region Proprietà

		#region Testata

		#region - Anno -

		// Stored as a short, while GetParametriIntrastat takes the year as an int.
		[DataMember] [Column(Name = "Anno")]
		public short Anno { get; protected set; }

		#endregion

		#region - CessioniGennaio -

		// Each month has its own column, with suffixes _01 to _12 matching January to December,
		// and Periodicita reads them in that order.
		[DataMember] [Column(Name = "Cessioni_01")]
		public TipoPeriodicitaIntrastat CessioniGennaio { get; protected set; }

		#endregion

		#region - CessioniFebbraio -

		[DataMember] [Column(Name = "Cessioni_02")]
		public TipoPeriodicitaIntrastat CessioniFebbraio { get; protected set; }

		#endregion

		#region - CessioniMarzo -

		[DataMember] [Column(Name = "Cessioni_03")]
		public TipoPeriodicitaIntrastat CessioniMarzo { get; protected set; }

		#endregion

		#region - CessioniAprile -

		[DataMember] [Column(Name = "Cessioni_04")]
		public TipoPeriodicitaIntrastat CessioniAprile { get; protected set; }

		#endregion

		#region - CessioniMaggio -

		[DataMember] [Column(Name = "Cessioni_05")]
		public TipoPeriodicitaIntrastat CessioniMaggio { get; protected set; }

		#endregion

		#region - CessioniGiugno -

		[DataMember] [Column(Name = "Cessioni_06")]
		public TipoPeriodicitaIntrastat CessioniGiugno { get; protected set; }

		#endregion

		#region - CessioniLuglio -

		[DataMember] [Column(Name = "Cessioni_07")]
		public TipoPeriodicitaIntrastat CessioniLuglio { get; protected set; }

		#endregion

		#region - CessioniAgosto -

		[DataMember] [Column(Name = "Cessioni_08")]
		public TipoPeriodicitaIntrastat CessioniAgosto { get; protected set; }

		#endregion

		#region - CessioniSettembre -

		[DataMember] [Column(Name = "Cessioni_09")]
		public TipoPeriodicitaIntrastat CessioniSettembre { get; protected set; }

		#endregion

		#region - CessioniOttobre -

		[DataMember] [Column(Name = "Cessioni_10")]
		public TipoPeriodicitaIntrastat CessioniOttobre { get; protected set; }

		#endregion

		#region - CessioniNovembre -

		[DataMember] [Column(Name = "Cessioni_11")]
		public TipoPeriodicitaIntrastat CessioniNovembre { get; protected set; }

		#endregion

		#region - CessioniDicembre -

		[DataMember] [Column(Name = "Cessioni_12")]
		public TipoPeriodicitaIntrastat CessioniDicembre { get; protected set; }

		#endregion

		#region - AcquistiGennaio -

		// The purchase months repeat the same scheme with the Acquisti_ column prefix.
		[DataMember] [Column(Name = "Acquisti_01")]
		public TipoPeriodicitaIntrastat AcquistiGennaio { get; protected set; }

		#endregion

		#region - AcquistiFebbraio -

		[DataMember] [Column(Name = "Acquisti_02")]
		public TipoPeriodicitaIntrastat AcquistiFebbraio { get; protected set; }

		#endregion

		#region - AcquistiMarzo -

		[DataMember] [Column(Name = "Acquisti_03")]
		public TipoPeriodicitaIntrastat AcquistiMarzo { get; protected set; }

		#endregion

		#region - AcquistiAprile -

		[DataMember] [Column(Name = "Acquisti_04")]
		public TipoPeriodicitaIntrastat AcquistiAprile { get; protected set; }

		#endregion

		#region - AcquistiMaggio -

		[DataMember] [Column(Name = "Acquisti_05")]
		public TipoPeriodicitaIntrastat AcquistiMaggio { get; protected set; }

		#endregion

		#region - AcquistiGiugno -

		[DataMember] [Column(Name = "Acquisti_06")]
		public TipoPeriodicitaIntrastat AcquistiGiugno { get; protected set; }

		#endregion

		#region - AcquistiLuglio -

		[DataMember] [Column(Name = "Acquisti_07")]
		public TipoPeriodicitaIntrastat AcquistiLuglio { get; protected set; }

		#endregion

		#region - AcquistiAgosto -

		[DataMember] [Column(Name = "Acquisti_08")]
		public TipoPeriodicitaIntrastat AcquistiAgosto { get; protected set; }

		#endregion

		#region - AcquistiSettembre -

		[DataMember] [Column(Name = "Acquisti_09")]
		public TipoPeriodicitaIntrastat AcquistiSettembre { get; protected set; }

		#endregion

		#region - AcquistiOttobre -

		[DataMember] [Column(Name = "Acquisti_10")]
		public TipoPeriodicitaIntrastat AcquistiOttobre { get; protected set; }

		#endregion

		#region - AcquistiNovembre -

		[DataMember] [Column(Name = "Acquisti_11")]
		public TipoPeriodicitaIntrastat AcquistiNovembre { get; protected set; }

		#endregion

		#region - AcquistiDicembre -

		[DataMember] [Column(Name = "Acquisti_12")]
		public TipoPeriodicitaIntrastat AcquistiDicembre { get; protected set; }

		#endregion

		#region - SezioneDoganale -

		// No StringLen is declared here, unlike the SezioneDoganale of RigaIntrastatServizi, which
		// declares 6.
		[DataMember] [Column(Name = "SezioneDoganale")]
		public string SezioneDoganale { get; protected set; }

		#endregion

		#region - NumeroUltimoElenco -

		[DataMember] [Column(Name = "NumeroUltimoElenco")]
		public int NumeroUltimoElenco { get; protected set; }

		#endregion

		#region - Cessioni_ValoriStatistici -

		// The statistical-value flags and their check flags come in separate pairs for sales and
		// for purchases.
		[DataMember] [Column(Name = "Cessioni_ValoriStatistici")]
		public bool Cessioni_ValoriStatistici { get; protected set; }

		#endregion

		#region - Acquisti_ValoriStatistici -

		[DataMember] [Column(Name = "Acquisti_ValoriStatistici")]
		public bool Acquisti_ValoriStatistici { get; protected set; }

		#endregion

		#region - Cessioni_ControlloValoriStatistici -

		[DataMember] [Column(Name = "Cessioni_ControlloValoriStatistici")]
		public bool Cessioni_ControlloValoriStatistici { get; protected set; }

		#endregion

		#region - Acquisti_ControlloValoriStatistici -

		[DataMember] [Column(Name = "Acquisti_ControlloValoriStatistici")]
		public bool Acquisti_ControlloValoriStatistici { get; protected set; }

		#endregion

		#region - CompetenzaIntrastatDaDataRegistrazione -

		// The column name is shorter than the property name, so renaming the property alone leaves
		// the mapping intact.
		[DataMember] [Column(Name = "CompetenzaIntraDaDataReg")]
		public bool CompetenzaIntrastatDaDataRegistrazione { get; protected set; }

		#endregion

		#region - RapportoPesoKGMassaNetta -

		[DataMember] [Column(Name = "RapportoPesoKGMassaNetta")]
		public decimal RapportoPesoKGMassaNetta { get; protected set; }

		#endregion

		#endregion

		#endregion

		#region Metodi

		// Public entry point that only delegates. Each call builds a new list, so a caller that
		// changes it leaves this object untouched.
		public List<TipoPeriodicitaIntrastat> Periodicita(TipoElencoIntrastat elenco)
		{
			return CalcolaPeriodicita(elenco);
		}

		// Builds a list of exactly twelve entries, where index 0 is January and index 11 is
		// December. For example, Periodicita(TipoElencoIntrastat.Acquisti)[2] is AcquistiMarzo.
		private List<TipoPeriodicitaIntrastat> CalcolaPeriodicita(TipoElencoIntrastat elenco)
		{
			List<TipoPeriodicitaIntrastat> retValue = new List<TipoPeriodicitaIntrastat>();

			// Only Acquisti takes this branch. Any other list type, Cessioni included, gets the
			// sales months.
			if (elenco == TipoElencoIntrastat.Acquisti)
			{
				retValue.Add(AcquistiGennaio);
				retValue.Add(AcquistiFebbraio);
				retValue.Add(AcquistiMarzo);
				retValue.Add(AcquistiAprile);
				retValue.Add(AcquistiMaggio);
				retValue.Add(AcquistiGiugno);
				retValue.Add(AcquistiLuglio);
				retValue.Add(AcquistiAgosto);
				retValue.Add(AcquistiSettembre);
				retValue.Add(AcquistiOttobre);
				retValue.Add(AcquistiNovembre);
				retValue.Add(AcquistiDicembre);
			}
			else
			{
				// The sales months go in the same January to December order as the purchase
				// branch.
				retValue.Add(CessioniGennaio);
				retValue.Add(CessioniFebbraio);
				retValue.Add(CessioniMarzo);
				retValue.Add(CessioniAprile);
				retValue.Add(CessioniMaggio);
				retValue.Add(CessioniGiugno);
				retValue.Add(CessioniLuglio);
				retValue.Add(CessioniAgosto);
				retValue.Add(CessioniSettembre);
				retValue.Add(CessioniOttobre);
				retValue.Add(CessioniNovembre);
				retValue.Add(CessioniDicembre);

			}

			return retValue;
		}

		#endregion
	}

	#endregion

	#region Pacchetti

	#region ParametriGenerazioneIntrastat

	/// <summary>
	/// KnownType registers the row type with the data contract serializer, so the RigheDocumento
	/// list can be sent and received.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[KnownType(typeof(ParametriGenerazioneIntrastatRiga))]
	public class ParametriGenerazioneIntrastat : GenericParamEntity
	{
		/// <summary>
		/// The constructor sets RigheDocumento to an empty list, so a new instance never holds a
		/// null list. The data contract serializer does not run constructors, so a received
		/// instance holds whatever the data carried.
		/// </summary>
		public ParametriGenerazioneIntrastat() : base()
		{
			RigheDocumento = new List<ParametriGenerazioneIntrastatRiga>();
		}

		[DataMember]
		public TestaIntrastat TestaIntrastat { get; set; }

		/// <summary>
		/// A plain flag carried with the request; the code here does not read it.
		/// </summary>
		[DataMember]
		public bool OnlyBrowsing { get; set; }

		/// <summary>
		/// GetIntrastat(parametri, rigenera) overwrites this just before sending, so a value set
		/// earlier is lost on that path.
		/// </summary>
		[DataMember]
		public bool Rigenera { get; set; }

		[DataMember]
		public List<ParametriGenerazioneIntrastatRiga> RigheDocumento { get; set; }

		[DataMember]
		public TipoAnagraficaOperativa TipoAnagrafica { get; set; }

		/// <summary>
		/// Read together with TipoAnagrafica to identify the counterpart.
		/// </summary>
		[DataMember]
		public int IdAnagrafica { get; set; }

		[DataMember]
		public int IdIntrastat { get; set; }

		/// <summary>
		/// The request carries three type and id pairs for documents: this one, the generating one
		/// (Generante) and the calling one (Chiamante).
		/// </summary>
		[DataMember]
		public TipologiaDocumento TipoDocumento { get; set; }

		[DataMember]
		public int IdDocumento { get; set; }
		
		[DataMember]
		public TipologiaDocumento TipoDocumentoGenerante { get; set; }

		[DataMember]
		public int IdDocumentoGenerante { get; set; }

		[DataMember]
		public TipologiaDocumento TipoDocumentoChiamante { get; set; }

		[DataMember]
		public int IdDocumentoChiamante { get; set; }

		[DataMember]
		public string Divisa { get; set; }

		[DataMember]
		public string NumeroDocumento { get; set; }

		/// <summary>
		/// An unset DateTime is DateTime.MinValue, not null. The same holds for DataRegistrazione.
		/// </summary>
		[DataMember]
		public DateTime DataDocumento { get; set; }

		[DataMember]
		public DateTime DataRegistrazione { get; set; }

		/// <summary>
		/// Totale, SpeseConsegna and TotaleRighe are independent decimals. Nothing here computes
		/// one from the others.
		/// </summary>
		[DataMember]
		public decimal Totale { get; set; }

		[DataMember]
		public decimal SpeseConsegna { get; set; }

        [DataMember]
        public TipoRegistro TipoRegistro { get; set; }

		[DataMember]
		public string CausaleIntrastat { get; set; }

		[DataMember]
		public decimal TotaleRighe { get; set; }

		/// <summary>
		/// The document's exchange rate. It is a reference and stays null unless set.
		/// </summary>
		[DataMember]
		public Cambio CambioDocumento { get; set; }

		[DataMember]
		public bool NoIntraBis { get; set; }

		[DataMember]
		public bool NoIntraQuater { get; set; }

		/// <summary>
		/// Stored as an int here but as a short in ParametriIntrastat.Anno.
		/// </summary>
		[DataMember]
		public int Anno { get; set; }

		[DataMember]
		public bool Manuale { get; set; }
	}

	#endregion
	
	#region Entities

	/// <summary>
	/// An updatable row with one property per column. Every setter follows the same rule: if the
	/// new value equals the current one, nothing happens. Otherwise it raises PropertyChanging with
	/// the property name, assigns the value, then raises PropertyChanged. For example, setting
	/// IdIntrastat to 5 twice raises each event once.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaIntrastatServizi : AbstractUpdatableEntity, ICloneable
	{
		public RigaIntrastatServizi() { }

		#region Data Members

		/// <summary>
		/// Backing field. Each property in this class has its own m-prefixed field, which the
		/// getter returns directly.
		/// </summary>
		private Int32 mIdIntrastat;
		[DataMember(Name = "Z25")]	[Column(Name = "IdIntra")]
		public Int32 IdIntrastat
		{
			get { return mIdIntrastat; }
			set
			{
				if (mIdIntrastat != value)
				{
					RaiseNotifyPropertyChanging("IdIntrastat");
					mIdIntrastat = value;
					RaiseNotifyPropertyChanged("IdIntrastat");
				}
			}
		}

		/// <summary>
		/// Int16 limits row numbers to 32767.
		/// </summary>
		private Int16 mNumeroRiga;
		[DataMember(Name = "Z26")]	[Column(Name = "NrRiga")]
		public Int16 NumeroRiga
		{
			get { return mNumeroRiga; }
			set
			{
				if (mNumeroRiga != value)
				{
					RaiseNotifyPropertyChanging("NumeroRiga");
					mNumeroRiga = value;
					RaiseNotifyPropertyChanged("NumeroRiga");
				}
			}
		}

		/// <summary>
		/// The property is named Importo, but the column is ImportoLire.
		/// </summary>
		private Decimal mImporto;
		[DataMember(Name = "Z27")]	[Column(Name = "ImportoLire")]
		public Decimal Importo
		{
			get { return mImporto; }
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

		private Decimal mImportoValuta;
		[DataMember(Name = "Z28")]	[Column(Name = "ImportoValuta")]
		public Decimal ImportoValuta
		{
			get { return mImportoValuta; }
			set
			{
				if (mImportoValuta != value)
				{
					RaiseNotifyPropertyChanging("ImportoValuta");
					mImportoValuta = value;
					RaiseNotifyPropertyChanged("ImportoValuta");
				}
			}
		}

		/// <summary>
		/// StringLen(6) declares the length. This setter does not check it. String != compares by
		/// value, so changing null to an empty string counts as a change.
		/// </summary>
		private String mServizioCPA;
		[DataMember(Name = "Z29")]	[Column(Name = "CodServizioCPA")] [StringLen(6)]
		public String ServizioCPA
		{
			get { return mServizioCPA; }
			set
			{
				if (mServizioCPA != value)
				{
					RaiseNotifyPropertyChanging("ServizioCPA");
					mServizioCPA = value;
					RaiseNotifyPropertyChanged("ServizioCPA");
				}
			}
		}

		/// <summary>
		/// Declared as a single-character code.
		/// </summary>
		private String mModalitaErogazione;
		[DataMember(Name = "Z30")]	[Column(Name = "CodModalitaErogazione")] [StringLen(1)]
		public String ModalitaErogazione
		{
			get { return mModalitaErogazione; }
			set
			{
				if (mModalitaErogazione != value)
				{
					RaiseNotifyPropertyChanging("ModalitaErogazione");
					mModalitaErogazione = value;
					RaiseNotifyPropertyChanged("ModalitaErogazione");
				}
			}
		}

		private String mModalitaIncasso;
		[DataMember(Name = "Z31")]	[Column(Name = "CodModalitaIncasso")] [StringLen(1)]
		public String ModalitaIncasso
		{
			get { return mModalitaIncasso; }
			set
			{
				if (mModalitaIncasso != value)
				{
					RaiseNotifyPropertyChanging("ModalitaIncasso");
					mModalitaIncasso = value;
					RaiseNotifyPropertyChanged("ModalitaIncasso");
				}
			}
		}

		/// <summary>
		/// Declared as a two-character code.
		/// </summary>
		private String mPaesePagamento;
		[DataMember(Name = "Z32")]	[Column(Name = "CodPaesePagamento")] [StringLen(2)]
		public String PaesePagamento
		{
			get { return mPaesePagamento; }
			set
			{
				if (mPaesePagamento != value)
				{
					RaiseNotifyPropertyChanging("PaesePagamento");
					mPaesePagamento = value;
					RaiseNotifyPropertyChanged("PaesePagamento");
				}
			}
		}

		/// <summary>
		/// Stored in the RigaIntraManuale column.
		/// </summary>
		private Boolean mRigaManuale;
		[DataMember(Name = "Z33")]	[Column(Name = "RigaIntraManuale")]
		public Boolean RigaManuale
		{
			get { return mRigaManuale; }
			set
			{
				if (mRigaManuale != value)
				{
					RaiseNotifyPropertyChanging("RigaManuale");
					mRigaManuale = value;
					RaiseNotifyPropertyChanged("RigaManuale");
				}
			}
		}

		/// <summary>
		/// Stores the linked document row number (LinkIdRiga) as an Int16, the same width as
		/// NumeroRiga.
		/// </summary>
		private Int16 mRigaDocumentoCollegata;		
		[DataMember(Name = "Z34")]	[Column(Name = "LinkIdRiga")]
		public Int16 RigaDocumentoCollegata
		{
			get { return mRigaDocumentoCollegata; }
			set
			{
				if (mRigaDocumentoCollegata != value)
				{
					RaiseNotifyPropertyChanging("RigaDocumentoCollegata");
					mRigaDocumentoCollegata = value;
					RaiseNotifyPropertyChanged("RigaDocumentoCollegata");
				}
			}
		}

		private String mSezioneDoganale;
		[DataMember(Name = "Z35")]	[Column(Name = "SezioneDoganale")] [StringLen(6)]
		public String SezioneDoganale
		{
			get { return mSezioneDoganale; }
			set
			{
				if (mSezioneDoganale != value)
				{
					RaiseNotifyPropertyChanging("SezioneDoganale");
					mSezioneDoganale = value;
					RaiseNotifyPropertyChanged("SezioneDoganale");
				}
			}
		}

		/// <summary>
		/// The year is kept as an Int16, unlike the int Anno of ParametriGenerazioneIntrastat.
		/// </summary>
		private Int16 mAnnoRiferimento;
		[DataMember(Name = "Z36")]	[Column(Name = "AnnoRif")]
		public Int16 AnnoRiferimento
		{
			get { return mAnnoRiferimento; }
			set
			{
				if (mAnnoRiferimento != value)
				{
					RaiseNotifyPropertyChanging("AnnoRiferimento");
					mAnnoRiferimento = value;
					RaiseNotifyPropertyChanged("AnnoRiferimento");
				}
			}
		}

		/// <summary>
		/// ProtocolloDichiarazione and ProgressivoSezione are Int32 values with no range checks
		/// here.
		/// </summary>
		private Int32 mProtocolloDichiarazione;
		[DataMember(Name = "Z37")]	[Column(Name = "ProtocolloDichiarazione")]
		public Int32 ProtocolloDichiarazione
		{
			get { return mProtocolloDichiarazione; }
			set
			{
				if (mProtocolloDichiarazione != value)
				{
					RaiseNotifyPropertyChanging("ProtocolloDichiarazione");
					mProtocolloDichiarazione = value;
					RaiseNotifyPropertyChanged("ProtocolloDichiarazione");
				}
			}
		}

		private Int32 mProgressivoSezione;
		[DataMember(Name = "Z38")]	[Column(Name = "ProgressivoSezione")]
		public Int32 ProgressivoSezione
		{
			get { return mProgressivoSezione; }
			set
			{
				if (mProgressivoSezione != value)
				{
					RaiseNotifyPropertyChanging("ProgressivoSezione");
					mProgressivoSezione = value;
					RaiseNotifyPropertyChanged("ProgressivoSezione");
				}
			}
		}

		/// <summary>
		/// This is the only property in the class without a Column attribute, though it still
		/// travels in the data contract.
		/// </summary>
		private Decimal mImportoDocumento;
		[DataMember(Name = "Z39")]
		public Decimal ImportoDocumento
		{
			get { return mImportoDocumento; }
			set
			{
				if (mImportoDocumento != value)
				{
					RaiseNotifyPropertyChanging("ImportoDocumento");
					mImportoDocumento = value;
					RaiseNotifyPropertyChanged("ImportoDocumento");
				}
			}
		}

		#endregion

		#region ICloneable Members

		/// <summary>
		/// Creates a new row and lets EntityMapper.Copy transfer the values from this one. The
		/// result is typed as object, so callers must cast it back.
		/// </summary>
		public object Clone()
		{
			RigaIntrastatServizi retVal = new RigaIntrastatServizi();
			EntityMapper.Copy(this, retVal);

			return retVal;			
		}

		#endregion

	}

	#endregion


	#endregion
}
