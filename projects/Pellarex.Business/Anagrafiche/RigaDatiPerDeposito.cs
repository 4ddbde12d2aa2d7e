/*
 * Carries the per-warehouse data of one article: reorder lot, stock limits and replenishment type.
 * It also holds the base unit, up to four location coordinates each kept as an int id plus a text,
 * and three flags about how the warehouse handles locations. Every property is a data contract
 * member with its own column name. Each setter raises changing, stores the value and raises
 * changed only when the new value differs. The class checks no ranges and ties no field to
 * another.
 */
using System;
using System.Data.SqlTypes;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
	[DataContract(Namespace = "http://www.gestionale.example/entity")]
	public sealed class RigaDatiPerDeposito : AbstractUpdatableEntity
	{
		#region Proprieta'

		private int mIdRiga;
		/// <summary>
		/// IdRiga starts at the int default 0, so setting 0 on a new row finds no difference and
		/// raises no notification.
		/// </summary>
		[DataMember, Column(Name = "IdRiga")]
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

		private string mArticolo;
		[DataMember, Column(Name = "CodArt")]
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

		private string mDeposito;
		[DataMember, Column(Name = "CodDep")]
		public string Deposito
		{
			get { return mDeposito; }
			set
			{
				if (mDeposito != value)
				{
					RaiseNotifyPropertyChanging("Deposito");
					mDeposito = value;
					RaiseNotifyPropertyChanged("Deposito");
				}
			}
		}

		private decimal mLottoRiordino;
		/// <summary>
		/// Decimal != compares numeric value and ignores scale. With 5.0m stored, assigning 5.00m
		/// finds them equal, so 5.0m stays and nothing is raised.
		/// </summary>
		[DataMember, Column(Name = "LottoRiordino")]
		public decimal LottoRiordino
		{
			get { return mLottoRiordino; }
			set
			{
				if (mLottoRiordino != value)
				{
					RaiseNotifyPropertyChanging("LottoRiordino");
					mLottoRiordino = value;
					RaiseNotifyPropertyChanged("LottoRiordino");
				}
			}
		}

		private decimal mScortaMax;
		/// <summary>
		/// ScortaMax and ScortaMin are set independently and neither setter reads the other, so a
		/// row with ScortaMin 10 and ScortaMax 5 is accepted here.
		/// </summary>
		[DataMember, Column(Name = "ScortaMax")]
		public decimal ScortaMax
		{
			get { return mScortaMax; }
			set
			{
				if (mScortaMax != value)
				{
					RaiseNotifyPropertyChanging("ScortaMax");
					mScortaMax = value;
					RaiseNotifyPropertyChanged("ScortaMax");
				}
			}
		}

		private decimal mScortaMin;
		[DataMember, Column(Name = "ScortaMin")]
		public decimal ScortaMin
		{
			get { return mScortaMin; }
			set
			{
				if (mScortaMin != value)
				{
					RaiseNotifyPropertyChanging("ScortaMin");
					mScortaMin = value;
					RaiseNotifyPropertyChanged("ScortaMin");
				}
			}
		}

		private TipoApprovvigionamentoSottoscorta mTipoApprovigionamento;
		/// <summary>
		/// The property keeps the single-v spelling of its column while its enum type is spelled
		/// TipoApprovvigionamentoSottoscorta. The strings passed to the notifications repeat the
		/// property name, so a rename has to change them too.
		/// </summary>
		[DataMember, Column(Name = "TipoApprovigionamento")]
		public TipoApprovvigionamentoSottoscorta TipoApprovigionamento
		{
			get { return mTipoApprovigionamento; }
			set
			{
				if (mTipoApprovigionamento != value)
				{
					RaiseNotifyPropertyChanging("TipoApprovigionamento");
					mTipoApprovigionamento = value;
					RaiseNotifyPropertyChanged("TipoApprovigionamento");
				}
			}
		}

		/// <summary>
		/// Unita' di Misura Base del Deposito
		/// </summary>
		private string mUnitaMisuraBase;
		[DataMember, Column(Name = "CodUnMisBase")]
		public string UnitaMisuraBase
		{
			get { return mUnitaMisuraBase; }
			set
			{
				if (mUnitaMisuraBase != value)
				{
					RaiseNotifyPropertyChanging("UnitaMisuraBase");
					mUnitaMisuraBase = value;
					RaiseNotifyPropertyChanged("UnitaMisuraBase");
				}
			}
		}

		private int mIdCoordinataX;
		/// <summary>
		/// Each of the four coordinates X, Y, Z and W is a pair, an int id and a string, set
		/// separately. Nothing here keeps the id and the text of one coordinate consistent.
		/// </summary>
		[DataMember, Column(Name = "IdCoordinataX")]
		public int IdCoordinataX
		{
			get { return mIdCoordinataX; }
			set
			{
				if (mIdCoordinataX != value)
				{
					RaiseNotifyPropertyChanging("IdCoordinataX");
					mIdCoordinataX = value;
					RaiseNotifyPropertyChanged("IdCoordinataX");
				}
			}
		}

		private string mCoordinataX;
		/// <summary>
		/// The coordinate text is compared by value, so switching between null and an empty string
		/// counts as a change and raises both notifications.
		/// </summary>
		[DataMember, Column(Name = "CoordinataX")]
		public string CoordinataX
		{
			get { return mCoordinataX; }
			set
			{
				if (mCoordinataX != value)
				{
					RaiseNotifyPropertyChanging("CoordinataX");
					mCoordinataX = value;
					RaiseNotifyPropertyChanged("CoordinataX");
				}
			}
		}

		private int mIdCoordinataY;
		[DataMember, Column(Name = "IdCoordinataY")]
		public int IdCoordinataY
		{
			get { return mIdCoordinataY; }
			set
			{
				if (mIdCoordinataY != value)
				{
					RaiseNotifyPropertyChanging("IdCoordinataY");
					mIdCoordinataY = value;
					RaiseNotifyPropertyChanged("IdCoordinataY");
				}
			}
		}

		private string mCoordinataY;
		[DataMember, Column(Name = "CoordinataY")]
		public string CoordinataY
		{
			get { return mCoordinataY; }
			set
			{
				if (mCoordinataY != value)
				{
					RaiseNotifyPropertyChanging("CoordinataY");
					mCoordinataY = value;
					RaiseNotifyPropertyChanged("CoordinataY");
				}
			}
		}

		private int mIdCoordinataZ;
		[DataMember, Column(Name = "IdCoordinataZ")]
		public int IdCoordinataZ
		{
			get { return mIdCoordinataZ; }
			set
			{
				if (mIdCoordinataZ != value)
				{
					RaiseNotifyPropertyChanging("IdCoordinataZ");
					mIdCoordinataZ = value;
					RaiseNotifyPropertyChanged("IdCoordinataZ");
				}
			}
		}

		private string mCoordinataZ;
		[DataMember, Column(Name = "CoordinataZ")]
		public string CoordinataZ
		{
			get { return mCoordinataZ; }
			set
			{
				if (mCoordinataZ != value)
				{
					RaiseNotifyPropertyChanging("CoordinataZ");
					mCoordinataZ = value;
					RaiseNotifyPropertyChanged("CoordinataZ");
				}
			}
		}

		private int mIdCoordinataW;
		/// <summary>
		/// W is the fourth coordinate pair, and no setter limits which pairs may be filled
		/// according to Deposito_NumeroCoordinate.
		/// </summary>
		[DataMember, Column(Name = "IdCoordinataW")]
		public int IdCoordinataW
		{
			get { return mIdCoordinataW; }
			set
			{
				if (mIdCoordinataW != value)
				{
					RaiseNotifyPropertyChanging("IdCoordinataW");
					mIdCoordinataW = value;
					RaiseNotifyPropertyChanged("IdCoordinataW");
				}
			}
		}

		private string mCoordinataW;
		[DataMember, Column(Name = "CoordinataW")]
		public string CoordinataW
		{
			get { return mCoordinataW; }
			set
			{
				if (mCoordinataW != value)
				{
					RaiseNotifyPropertyChanging("CoordinataW");
					mCoordinataW = value;
					RaiseNotifyPropertyChanged("CoordinataW");
				}
			}
		}

		/// <summary>
		/// Indica se il deposito gestisce le ubicazioni.
		/// </summary>
		private bool mDeposito_GestisceUbicazioni;
		/// <summary>
		/// The three Deposito_ properties describe the warehouse but are stored on each row, and
		/// nothing here keeps rows that share a Deposito in step with each other.
		/// </summary>
		[DataMember, Column(Name = "Deposito_GestisceUbicazioni")]
		public bool Deposito_GestisceUbicazioni
		{
			get { return mDeposito_GestisceUbicazioni; }
			set
			{
				if (mDeposito_GestisceUbicazioni != value)
				{
					RaiseNotifyPropertyChanging("Deposito_GestisceUbicazioni");
					mDeposito_GestisceUbicazioni = value;
					RaiseNotifyPropertyChanged("Deposito_GestisceUbicazioni");
				}
			}
		}

		/// <summary>
		/// Numero di dimensioni delle ubicazioni
		/// </summary>
		private Int16 mDeposito_NumeroCoordinate;
		/// <summary>
		/// Int16 holds -32768 to 32767 and the setter takes any of them, including 0 or negatives,
		/// while the row has exactly four coordinate pairs, X to W.
		/// </summary>
		[DataMember, Column(Name = "Deposito_NumeroCoordinate")]
		public Int16 Deposito_NumeroCoordinate
		{
			get { return mDeposito_NumeroCoordinate; }
			set
			{
				if (mDeposito_NumeroCoordinate != value)
				{
					RaiseNotifyPropertyChanging("Deposito_NumeroCoordinate");
					mDeposito_NumeroCoordinate = value;
					RaiseNotifyPropertyChanged("Deposito_NumeroCoordinate");
				}
			}
		}

		/// <summary>
		/// Indica se le ubicazioni sono facoltative o obbligatorie.
		/// </summary>
		private bool mDeposito_UbicazioniFacoltative;
		/// <summary>
		/// Each flag setter works alone, so setting Deposito_UbicazioniFacoltative to true while
		/// Deposito_GestisceUbicazioni is false is accepted unchanged.
		/// </summary>
		[DataMember, Column(Name = "Deposito_UbicazioniFacoltative")]
		public bool Deposito_UbicazioniFacoltative
		{
			get { return mDeposito_UbicazioniFacoltative; }
			set
			{
				if (mDeposito_UbicazioniFacoltative != value)
				{
					RaiseNotifyPropertyChanging("Deposito_UbicazioniFacoltative");
					mDeposito_UbicazioniFacoltative = value;
					RaiseNotifyPropertyChanged("Deposito_UbicazioniFacoltative");
				}
			}
		}

		#endregion
	}
}
