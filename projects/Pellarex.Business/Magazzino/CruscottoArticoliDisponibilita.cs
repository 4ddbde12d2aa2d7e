using System.Runtime.Serialization;

using Pellarex.EstroAF;
namespace Pellarex.Magazzino
{
	/// <summary>
	/// Serialized by DataContractSerializer under this namespace, and only members marked
	/// DataMember are carried. The serializer fills them through the property setters, so change
	/// notifications also fire while a row is being deserialized, once for each value that differs
	/// from the field default.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class CruscottoArticoliDisponibilita : AbstractTempTableItem
	{
		#region Attributi 
		
		/// <summary>
		/// Fields start at the language defaults: null for strings, 0 for ints and 0m for decimals.
		/// A setter given that same default on a fresh row therefore raises no notification.
		/// </summary>
		private string mCodArt;
        private string mCodDep;
        private int mIdLotto;
        private int mIdMatricola;
        private int mIdCoordinataX;
        private int mIdCoordinataY;
        private int mIdCoordinataZ;
        private int mIdCoordinataW;
        private int mIdVariante1;
        private int mIdVariante2;
        private int mIdVariante3;
        private int mIdVariante4;
        private int mIdVariante5;
        private string mAttributo;
        private string mCommessa;
        private string mSottoCommessa;
        /// <summary>
        /// Quantities are stored as given. Nothing here rounds, clamps or checks their sign, so
        /// negative or fractional values pass straight through to the column and the serialized
        /// form.
        /// </summary>
        private decimal mQtaDisponibile;
        private decimal mQtaGiacenza;
        private decimal mQtaImpegnatoCliente;
        private decimal mQtaImpegnatoProduzione;
        private decimal mQtaImpegnatoTerzista;
        private decimal mQtaOrdinatoFornitore;
        private decimal mQtaOrdinatoRDA;
        private decimal mQtaOrdinatoProduzione;
        private decimal mQtaOrdinatoTerzista;
        private decimal mQtaImpegnatoPressoTerzista;
        private decimal mQtaImpegnatoPressoProduzione;
        private decimal mQtaPresuntoDisponibile;
        private decimal mQtaVendibile;
        private decimal mScortaMin;


		#endregion
		
		#region Proprietà 

		/// <summary>
		/// Gets or sets the value of CodArt.
		/// </summary>
		[ColumnAttribute(Name = "CodArt")]
		[DataMember]
		public string CodArt
		{
			get
			{
				return mCodArt;
			}
			set
			{
				// String != compares content ordinally and case-sensitively. "A" to "a" counts as
				// a change, and so does null to an empty string. Assigning an equal string held in
				// a different instance raises nothing.
				if (mCodArt != value)
				{
					// Changing is raised before the assignment, so a handler reading the property
					// still sees the old value. Changed is raised after, so it sees the new one.
					// Swapping the steps would give both handlers the same value.
					RaiseNotifyPropertyChanging("CodArt");
					mCodArt = value;
					// The names passed are plain strings that must match the property name
					// exactly. A typo or rename is not caught at compile time, and listeners keyed
					// on the property name would miss the change.
					RaiseNotifyPropertyChanged("CodArt");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the value of CodDep.
		/// </summary>
		[ColumnAttribute(Name = "CodDep")]
		[DataMember]
		public string CodDep
		{
			get
			{
				return mCodDep;
			}
			set
			{
				if (mCodDep != value)
				{
					RaiseNotifyPropertyChanging("CodDep");
					mCodDep = value;
					RaiseNotifyPropertyChanged("CodDep");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the value of IdLotto.
		/// </summary>
		[ColumnAttribute(Name = "IdLotto")]
		[DataMember]
		public int IdLotto
		{
			get
			{
				return mIdLotto;
			}
			set
			{
				// The same guard applies to the int keys. Reassigning the current id, including 0
				// on a fresh row, sends no notification.
				if (mIdLotto != value)
				{
					RaiseNotifyPropertyChanging("IdLotto");
					mIdLotto = value;
					RaiseNotifyPropertyChanged("IdLotto");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the value of IdMatricola.
		/// </summary>
		[ColumnAttribute(Name = "IdMatricola")]
		[DataMember]
		public int IdMatricola
		{
			get
			{
				return mIdMatricola;
			}
			set
			{
				if (mIdMatricola != value)
				{
					RaiseNotifyPropertyChanging("IdMatricola");
					mIdMatricola = value;
					RaiseNotifyPropertyChanged("IdMatricola");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the value of IdCoordinataX.
		/// </summary>
		[ColumnAttribute(Name = "IdCoordinataX")]
		[DataMember]
		public int IdCoordinataX
		{
			get
			{
				return mIdCoordinataX;
			}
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
		
		/// <summary>
		/// Gets or sets the value of IdCoordinataY.
		/// </summary>
		[ColumnAttribute(Name = "IdCoordinataY")]
		[DataMember]
		public int IdCoordinataY
		{
			get
			{
				return mIdCoordinataY;
			}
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
		
		/// <summary>
		/// Gets or sets the value of IdCoordinataZ.
		/// </summary>
		[ColumnAttribute(Name = "IdCoordinataZ")]
		[DataMember]
		public int IdCoordinataZ
		{
			get
			{
				return mIdCoordinataZ;
			}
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
		
		/// <summary>
		/// Gets or sets the value of IdCoordinataW.
		/// </summary>
		[ColumnAttribute(Name = "IdCoordinataW")]
		[DataMember]
		public int IdCoordinataW
		{
			get
			{
				return mIdCoordinataW;
			}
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
		
		/// <summary>
		/// Gets or sets the value of IdVariante1.
		/// </summary>
		[ColumnAttribute(Name = "IdVariante1")]
		[DataMember]
		public int IdVariante1
		{
			get
			{
				return mIdVariante1;
			}
			set
			{
				if (mIdVariante1 != value)
				{
					RaiseNotifyPropertyChanging("IdVariante1");
					mIdVariante1 = value;
					RaiseNotifyPropertyChanged("IdVariante1");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the value of IdVariante2.
		/// </summary>
		[ColumnAttribute(Name = "IdVariante2")]
		[DataMember]
		public int IdVariante2
		{
			get
			{
				return mIdVariante2;
			}
			set
			{
				if (mIdVariante2 != value)
				{
					RaiseNotifyPropertyChanging("IdVariante2");
					mIdVariante2 = value;
					RaiseNotifyPropertyChanged("IdVariante2");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the value of IdVariante3.
		/// </summary>
		[ColumnAttribute(Name = "IdVariante3")]
		[DataMember]
		public int IdVariante3
		{
			get
			{
				return mIdVariante3;
			}
			set
			{
				if (mIdVariante3 != value)
				{
					RaiseNotifyPropertyChanging("IdVariante3");
					mIdVariante3 = value;
					RaiseNotifyPropertyChanged("IdVariante3");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the value of IdVariante4.
		/// </summary>
		[ColumnAttribute(Name = "IdVariante4")]
		[DataMember]
		public int IdVariante4
		{
			get
			{
				return mIdVariante4;
			}
			set
			{
				if (mIdVariante4 != value)
				{
					RaiseNotifyPropertyChanging("IdVariante4");
					mIdVariante4 = value;
					RaiseNotifyPropertyChanged("IdVariante4");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the value of IdVariante5.
		/// </summary>
		[ColumnAttribute(Name = "IdVariante5")]
		[DataMember]
		public int IdVariante5
		{
			get
			{
				return mIdVariante5;
			}
			set
			{
				if (mIdVariante5 != value)
				{
					RaiseNotifyPropertyChanging("IdVariante5");
					mIdVariante5 = value;
					RaiseNotifyPropertyChanged("IdVariante5");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the value of Attributo.
		/// </summary>
		[ColumnAttribute(Name = "Attributo")]
		[DataMember]
		public string Attributo
		{
			get
			{
				return mAttributo;
			}
			set
			{
				if (mAttributo != value)
				{
					RaiseNotifyPropertyChanging("Attributo");
					mAttributo = value;
					RaiseNotifyPropertyChanged("Attributo");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the value of Commessa.
		/// </summary>
		[ColumnAttribute(Name = "CodCommessa")]
		[DataMember]
		public string Commessa
		{
			get
			{
				return mCommessa;
			}
			set
			{
				if (mCommessa != value)
				{
					// The column here is CodCommessa, but the notification is raised under the
					// property name "Commessa". Code that listens for the column name will not
					// match, and renaming the property means updating these literal strings too.
					RaiseNotifyPropertyChanging("Commessa");
					mCommessa = value;
					RaiseNotifyPropertyChanged("Commessa");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the value of SottoCommessa.
		/// </summary>
		[ColumnAttribute(Name = "CodSottoCommessa")]
		[DataMember]
		public string SottoCommessa
		{
			get
			{
				return mSottoCommessa;
			}
			set
			{
				if (mSottoCommessa != value)
				{
					// Same split as Commessa: the column is CodSottoCommessa while notifications
					// use "SottoCommessa".
					RaiseNotifyPropertyChanging("SottoCommessa");
					mSottoCommessa = value;
					RaiseNotifyPropertyChanged("SottoCommessa");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the value of QtaDisponibile.
		/// </summary>
		[ColumnAttribute(Name = "QtaDisponibile")]
		[DataMember]
		public decimal QtaDisponibile
		{
			get
			{
				return mQtaDisponibile;
			}
			set
			{
				// Decimal != compares numeric value and ignores scale. With 1.0m stored, assigning
				// 1.00m counts as equal, so the field keeps 1.0m and no event fires, even though
				// the two values print differently.
				if (mQtaDisponibile != value)
				{
					RaiseNotifyPropertyChanging("QtaDisponibile");
					mQtaDisponibile = value;
					RaiseNotifyPropertyChanged("QtaDisponibile");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the value of QtaGiacenza.
		/// </summary>
		[ColumnAttribute(Name = "QtaGiacenza")]
		[DataMember]
		public decimal QtaGiacenza
		{
			get
			{
				return mQtaGiacenza;
			}
			set
			{
				if (mQtaGiacenza != value)
				{
					RaiseNotifyPropertyChanging("QtaGiacenza");
					mQtaGiacenza = value;
					RaiseNotifyPropertyChanged("QtaGiacenza");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the value of QtaImpegnatoCliente.
		/// </summary>
		[ColumnAttribute(Name = "QtaImpegnatoCliente")]
		[DataMember]
		public decimal QtaImpegnatoCliente
		{
			get
			{
				return mQtaImpegnatoCliente;
			}
			set
			{
				if (mQtaImpegnatoCliente != value)
				{
					RaiseNotifyPropertyChanging("QtaImpegnatoCliente");
					mQtaImpegnatoCliente = value;
					RaiseNotifyPropertyChanged("QtaImpegnatoCliente");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the value of QtaImpegnatoProduzione.
		/// </summary>
		[ColumnAttribute(Name = "QtaImpegnatoProduzione")]
		[DataMember]
		public decimal QtaImpegnatoProduzione
		{
			get
			{
				return mQtaImpegnatoProduzione;
			}
			set
			{
				if (mQtaImpegnatoProduzione != value)
				{
					RaiseNotifyPropertyChanging("QtaImpegnatoProduzione");
					mQtaImpegnatoProduzione = value;
					RaiseNotifyPropertyChanged("QtaImpegnatoProduzione");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the value of QtaImpegnatoTerzista.
		/// </summary>
		[ColumnAttribute(Name = "QtaImpegnatoTerzista")]
		[DataMember]
		public decimal QtaImpegnatoTerzista
		{
			get
			{
				return mQtaImpegnatoTerzista;
			}
			set
			{
				if (mQtaImpegnatoTerzista != value)
				{
					RaiseNotifyPropertyChanging("QtaImpegnatoTerzista");
					mQtaImpegnatoTerzista = value;
					RaiseNotifyPropertyChanged("QtaImpegnatoTerzista");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the value of QtaOrdinatoFornitore.
		/// </summary>
		[ColumnAttribute(Name = "QtaOrdinatoFornitore")]
		[DataMember]
		public decimal QtaOrdinatoFornitore
		{
			get
			{
				return mQtaOrdinatoFornitore;
			}
			set
			{
				if (mQtaOrdinatoFornitore != value)
				{
					RaiseNotifyPropertyChanging("QtaOrdinatoFornitore");
					mQtaOrdinatoFornitore = value;
					RaiseNotifyPropertyChanged("QtaOrdinatoFornitore");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the value of QtaOrdinatoRDA.
		/// </summary>
		[ColumnAttribute(Name = "QtaOrdinatoRDA")]
		[DataMember]
		public decimal QtaOrdinatoRDA
		{
			get
			{
				return mQtaOrdinatoRDA;
			}
			set
			{
				if (mQtaOrdinatoRDA != value)
				{
					RaiseNotifyPropertyChanging("QtaOrdinatoRDA");
					mQtaOrdinatoRDA = value;
					RaiseNotifyPropertyChanged("QtaOrdinatoRDA");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the value of QtaOrdinatoProduzione.
		/// </summary>
		[ColumnAttribute(Name = "QtaOrdinatoProduzione")]
		[DataMember]
		public decimal QtaOrdinatoProduzione
		{
			get
			{
				return mQtaOrdinatoProduzione;
			}
			set
			{
				if (mQtaOrdinatoProduzione != value)
				{
					RaiseNotifyPropertyChanging("QtaOrdinatoProduzione");
					mQtaOrdinatoProduzione = value;
					RaiseNotifyPropertyChanged("QtaOrdinatoProduzione");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the value of QtaOrdinatoTerzista.
		/// </summary>
		[ColumnAttribute(Name = "QtaOrdinatoTerzista")]
		[DataMember]
		public decimal QtaOrdinatoTerzista
		{
			get
			{
				return mQtaOrdinatoTerzista;
			}
			set
			{
				if (mQtaOrdinatoTerzista != value)
				{
					RaiseNotifyPropertyChanging("QtaOrdinatoTerzista");
					mQtaOrdinatoTerzista = value;
					RaiseNotifyPropertyChanged("QtaOrdinatoTerzista");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the value of QtaImpegnatoPressoTerzista.
		/// </summary>
		[ColumnAttribute(Name = "QtaImpegnatoPressoTerzista")]
		[DataMember]
		public decimal QtaImpegnatoPressoTerzista
		{
			get
			{
				return mQtaImpegnatoPressoTerzista;
			}
			set
			{
				if (mQtaImpegnatoPressoTerzista != value)
				{
					RaiseNotifyPropertyChanging("QtaImpegnatoPressoTerzista");
					mQtaImpegnatoPressoTerzista = value;
					RaiseNotifyPropertyChanged("QtaImpegnatoPressoTerzista");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the value of QtaImpegnatoPressoProduzione.
		/// </summary>
		[ColumnAttribute(Name = "QtaImpegnatoPressoProduzione")]
		[DataMember]
		public decimal QtaImpegnatoPressoProduzione
		{
			get
			{
				return mQtaImpegnatoPressoProduzione;
			}
			set
			{
				if (mQtaImpegnatoPressoProduzione != value)
				{
					RaiseNotifyPropertyChanging("QtaImpegnatoPressoProduzione");
					mQtaImpegnatoPressoProduzione = value;
					RaiseNotifyPropertyChanged("QtaImpegnatoPressoProduzione");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the value of QtaPresuntoDisponibile.
		/// </summary>
		[ColumnAttribute(Name = "QtaPresuntoDisponibile")]
		[DataMember]
		public decimal QtaPresuntoDisponibile
		{
			get
			{
				return mQtaPresuntoDisponibile;
			}
			set
			{
				if (mQtaPresuntoDisponibile != value)
				{
					RaiseNotifyPropertyChanging("QtaPresuntoDisponibile");
					mQtaPresuntoDisponibile = value;
					RaiseNotifyPropertyChanged("QtaPresuntoDisponibile");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the value of QtaVendibile.
		/// </summary>
		[ColumnAttribute(Name = "QtaVendibile")]
		[DataMember]
		public decimal QtaVendibile
		{
			get
			{
				return mQtaVendibile;
			}
			set
			{
				if (mQtaVendibile != value)
				{
					RaiseNotifyPropertyChanging("QtaVendibile");
					mQtaVendibile = value;
					RaiseNotifyPropertyChanged("QtaVendibile");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the value of ScortaMin.
		/// </summary>
		[ColumnAttribute(Name = "ScortaMin")]
		[DataMember]
		public decimal ScortaMin
		{
			get
			{
				return mScortaMin;
			}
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
		

				#endregion
	}
}
