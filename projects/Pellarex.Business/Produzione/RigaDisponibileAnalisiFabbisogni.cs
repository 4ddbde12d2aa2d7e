/*
 * Defines one row of stock and availability data for a requirements analysis, as a serializable
 * entity whose properties map to named columns. Each property wraps a private field, and its
 * setter stores a new value only when it differs from the current one. The setter calls
 * RaiseNotifyPropertyChanging before the assignment and RaiseNotifyPropertyChanged after it, both
 * inherited from AbstractTempTableItem. No member reads or derives any other, so every value is
 * held exactly as the caller or the serializer set it.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
namespace Pellarex.Produzione
{
		/// <summary>
		/// Only members marked DataMember take part in data contract serialization. The backing
		/// fields carry no such mark, so serialized data is read through the property getters and
		/// written back through the setters, which means deserialization runs the same
		/// compare-and-notify logic as ordinary assignments.
		/// </summary>
		[DataContract(Namespace = "http://www.pellarex.example/entity")]
		public class RigaDisponibileAnalisiFabbisogni : AbstractTempTableItem{

		/// <summary>
		/// The string fields start as null on a new instance. Assigning null to one of them is then
		/// equal to the current value, so nothing is stored and no notification is raised.
		/// </summary>
		private string mArticolo;		
		private string mDeposito;		
		/// <summary>
		/// The integer identifiers start at 0. Assigning 0 to a fresh instance therefore changes
		/// nothing and raises no notification.
		/// </summary>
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
		/// All quantities use decimal. Decimal equality ignores scale, so on a row holding 5.0,
		/// assigning 5.00 compares equal: the stored value keeps scale 5.0 and no event fires.
		/// </summary>
		private decimal mDisponibile;		
		private decimal mGiacenza;		
		private decimal mImpegnatoCliente;		
		private decimal mImpegnatoProduzione;		
		private decimal mImpegnatoTerzista;		
		private decimal mOrdinatoFornitore;		
		private decimal mOrdinatoRDA;		
		private decimal mOrdinatoProduzione;		
		private decimal mOrdinatoTerzista;		
		private decimal mImpegnatoPressoTerzista;		
		private decimal mImpegnatoPressoProduzione;		
		private decimal mPresuntoDisponibile;		
		private decimal mVendibile;		
		private decimal mQuantitaApprovvigionata;		
		private int mIdRank;		
		/// <summary>
		/// Both dates start as DateTime.MinValue until they are assigned.
		/// </summary>
		private DateTime mDataCarico;		
		private DateTime mDataScadenza;		
		/// <summary>
		/// Starts as the enum value whose underlying number is 0, whether or not CriterioScarico
		/// defines a member with that value.
		/// </summary>
		private CriterioScarico mCriterioScarico;		

		/// <summary>
		/// Each property follows the same pattern. The Column name can differ from the property
		/// name (here CodArt for Articolo), and the string passed to the Raise calls must match the
		/// property name. Renaming a property without updating both literals would report changes
		/// under the old name.
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name = "CodArt")]		
		public string Articolo{
			get{
				return mArticolo;
			}
			set{
				// String inequality in C# compares the text. A different string instance holding
				// the same characters is treated as no change, while null and "" count as
				// different values.
				if(mArticolo != value){
					// The changing call runs while the old value is still in place, and the
					// changed call runs after the assignment. Handlers therefore see the old value
					// first and the new value second, and this order must be kept.
					RaiseNotifyPropertyChanging("Articolo");
					mArticolo = value;
					RaiseNotifyPropertyChanged("Articolo");
				}
			}
		}

		[DataMember]
		[Pellarex.EstroAF.Column(Name = "CodDep")]		
		public string Deposito{
			get{
				return mDeposito;
			}
			set{
				if(mDeposito != value){
					RaiseNotifyPropertyChanging("Deposito");
					mDeposito = value;
					RaiseNotifyPropertyChanged("Deposito");
				}
			}
		}

		[DataMember]
		[Pellarex.EstroAF.Column(Name = "IdLotto")]		
		public int IdLotto{
			get{
				return mIdLotto;
			}
			set{
				if(mIdLotto != value){
					RaiseNotifyPropertyChanging("IdLotto");
					mIdLotto = value;
					RaiseNotifyPropertyChanged("IdLotto");
				}
			}
		}

		[DataMember]
		[Pellarex.EstroAF.Column(Name = "IdMatricola")]		
		public int IdMatricola{
			get{
				return mIdMatricola;
			}
			set{
				if(mIdMatricola != value){
					RaiseNotifyPropertyChanging("IdMatricola");
					mIdMatricola = value;
					RaiseNotifyPropertyChanged("IdMatricola");
				}
			}
		}

		/// <summary>
		/// The four coordinate identifiers are independent of one another. No setter checks ranges,
		/// so any int, including a negative one, is stored as given.
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name = "IdCoordinataX")]		
		public int IdCoordinataX{
			get{
				return mIdCoordinataX;
			}
			set{
				if(mIdCoordinataX != value){
					RaiseNotifyPropertyChanging("IdCoordinataX");
					mIdCoordinataX = value;
					RaiseNotifyPropertyChanged("IdCoordinataX");
				}
			}
		}

		[DataMember]
		[Pellarex.EstroAF.Column(Name = "IdCoordinataY")]		
		public int IdCoordinataY{
			get{
				return mIdCoordinataY;
			}
			set{
				if(mIdCoordinataY != value){
					RaiseNotifyPropertyChanging("IdCoordinataY");
					mIdCoordinataY = value;
					RaiseNotifyPropertyChanged("IdCoordinataY");
				}
			}
		}

		[DataMember]
		[Pellarex.EstroAF.Column(Name = "IdCoordinataZ")]		
		public int IdCoordinataZ{
			get{
				return mIdCoordinataZ;
			}
			set{
				if(mIdCoordinataZ != value){
					RaiseNotifyPropertyChanging("IdCoordinataZ");
					mIdCoordinataZ = value;
					RaiseNotifyPropertyChanged("IdCoordinataZ");
				}
			}
		}

		[DataMember]
		[Pellarex.EstroAF.Column(Name = "IdCoordinataW")]		
		public int IdCoordinataW{
			get{
				return mIdCoordinataW;
			}
			set{
				if(mIdCoordinataW != value){
					RaiseNotifyPropertyChanging("IdCoordinataW");
					mIdCoordinataW = value;
					RaiseNotifyPropertyChanged("IdCoordinataW");
				}
			}
		}


		/// <summary>
		/// The five variant identifiers follow the same rule: each is stored without validation,
		/// and setting one has no effect on the others.
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name = "IdVariante1")]		
		public int IdVariante1{
			get{
				return mIdVariante1;
			}
			set{
				if(mIdVariante1 != value){
					RaiseNotifyPropertyChanging("IdVariante1");
					mIdVariante1 = value;
					RaiseNotifyPropertyChanged("IdVariante1");
				}
			}
		}

		[DataMember]
		[Pellarex.EstroAF.Column(Name = "IdVariante2")]		
		public int IdVariante2{
			get{
				return mIdVariante2;
			}
			set{
				if(mIdVariante2 != value){
					RaiseNotifyPropertyChanging("IdVariante2");
					mIdVariante2 = value;
					RaiseNotifyPropertyChanged("IdVariante2");
				}
			}
		}

		[DataMember]
		[Pellarex.EstroAF.Column(Name = "IdVariante3")]		
		public int IdVariante3{
			get{
				return mIdVariante3;
			}
			set{
				if(mIdVariante3 != value){
					RaiseNotifyPropertyChanging("IdVariante3");
					mIdVariante3 = value;
					RaiseNotifyPropertyChanged("IdVariante3");
				}
			}
		}

		[DataMember]
		[Pellarex.EstroAF.Column(Name = "IdVariante4")]		
		public int IdVariante4{
			get{
				return mIdVariante4;
			}
			set{
				if(mIdVariante4 != value){
					RaiseNotifyPropertyChanging("IdVariante4");
					mIdVariante4 = value;
					RaiseNotifyPropertyChanged("IdVariante4");
				}
			}
		}

		[DataMember]
		[Pellarex.EstroAF.Column(Name = "IdVariante5")]		
		public int IdVariante5{
			get{
				return mIdVariante5;
			}
			set{
				if(mIdVariante5 != value){
					RaiseNotifyPropertyChanging("IdVariante5");
					mIdVariante5 = value;
					RaiseNotifyPropertyChanged("IdVariante5");
				}
			}
		}

		/// <summary>
		/// Attributo is a free string. Like the other strings, it is compared by exact,
		/// case-sensitive text, so "a" and "A" count as different values.
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name = "Attributo")]		
		public string Attributo{
			get{
				return mAttributo;
			}
			set{
				if(mAttributo != value){
					RaiseNotifyPropertyChanging("Attributo");
					mAttributo = value;
					RaiseNotifyPropertyChanged("Attributo");
				}
			}
		}

		/// <summary>
		/// Commessa and SottoCommessa are set independently. Nothing here requires one to be
		/// present when the other is.
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name = "CodCommessa")]		
		public string Commessa{
			get{
				return mCommessa;
			}
			set{
				if(mCommessa != value){
					RaiseNotifyPropertyChanging("Commessa");
					mCommessa = value;
					RaiseNotifyPropertyChanged("Commessa");
				}
			}
		}

		[DataMember]
		[Pellarex.EstroAF.Column(Name = "CodSottoCommessa")]		
		public string SottoCommessa{
			get{
				return mSottoCommessa;
			}
			set{
				if(mSottoCommessa != value){
					RaiseNotifyPropertyChanging("SottoCommessa");
					mSottoCommessa = value;
					RaiseNotifyPropertyChanged("SottoCommessa");
				}
			}
		}

		/// <summary>
		/// The quantity properties are not linked in code. Setting Giacenza or any of the Impegnato
		/// or Ordinato values does not recompute Disponibile, PresuntoDisponibile or Vendibile;
		/// each one holds only what is assigned to it.
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name = "QtaDisponibile")]		
		public decimal Disponibile{
			get{
				return mDisponibile;
			}
			set{
				// Example: a value of 10 set to 10.000 is equal, so nothing happens. Set to 9.5,
				// it is stored and two events are raised.
				if(mDisponibile != value){
					RaiseNotifyPropertyChanging("Disponibile");
					mDisponibile = value;
					RaiseNotifyPropertyChanged("Disponibile");
				}
			}
		}

		[DataMember]
		[Pellarex.EstroAF.Column(Name = "QtaGiacenza")]		
		public decimal Giacenza{
			get{
				return mGiacenza;
			}
			set{
				if(mGiacenza != value){
					RaiseNotifyPropertyChanging("Giacenza");
					mGiacenza = value;
					RaiseNotifyPropertyChanged("Giacenza");
				}
			}
		}

		[DataMember]
		[Pellarex.EstroAF.Column(Name = "QtaImpegnatoCliente")]		
		public decimal ImpegnatoCliente{
			get{
				return mImpegnatoCliente;
			}
			set{
				if(mImpegnatoCliente != value){
					RaiseNotifyPropertyChanging("ImpegnatoCliente");
					mImpegnatoCliente = value;
					RaiseNotifyPropertyChanged("ImpegnatoCliente");
				}
			}
		}

		[DataMember]
		[Pellarex.EstroAF.Column(Name = "QtaImpegnatoProduzione")]		
		public decimal ImpegnatoProduzione{
			get{
				return mImpegnatoProduzione;
			}
			set{
				if(mImpegnatoProduzione != value){
					RaiseNotifyPropertyChanging("ImpegnatoProduzione");
					mImpegnatoProduzione = value;
					RaiseNotifyPropertyChanged("ImpegnatoProduzione");
				}
			}
		}

		[DataMember]
		[Pellarex.EstroAF.Column(Name = "QtaImpegnatoTerzista")]		
		public decimal ImpegnatoTerzista{
			get{
				return mImpegnatoTerzista;
			}
			set{
				if(mImpegnatoTerzista != value){
					RaiseNotifyPropertyChanging("ImpegnatoTerzista");
					mImpegnatoTerzista = value;
					RaiseNotifyPropertyChanged("ImpegnatoTerzista");
				}
			}
		}

		[DataMember]
		[Pellarex.EstroAF.Column(Name = "QtaOrdinatoFornitore")]		
		public decimal OrdinatoFornitore{
			get{
				return mOrdinatoFornitore;
			}
			set{
				if(mOrdinatoFornitore != value){
					RaiseNotifyPropertyChanging("OrdinatoFornitore");
					mOrdinatoFornitore = value;
					RaiseNotifyPropertyChanged("OrdinatoFornitore");
				}
			}
		}

		[DataMember]
		[Pellarex.EstroAF.Column(Name = "QtaOrdinatoRDA")]		
		public decimal OrdinatoRDA{
			get{
				return mOrdinatoRDA;
			}
			set{
				if(mOrdinatoRDA != value){
					RaiseNotifyPropertyChanging("OrdinatoRDA");
					mOrdinatoRDA = value;
					RaiseNotifyPropertyChanged("OrdinatoRDA");
				}
			}
		}

		[DataMember]
		[Pellarex.EstroAF.Column(Name = "QtaOrdinatoProduzione")]		
		public decimal OrdinatoProduzione{
			get{
				return mOrdinatoProduzione;
			}
			set{
				if(mOrdinatoProduzione != value){
					RaiseNotifyPropertyChanging("OrdinatoProduzione");
					mOrdinatoProduzione = value;
					RaiseNotifyPropertyChanged("OrdinatoProduzione");
				}
			}
		}

		[DataMember]
		[Pellarex.EstroAF.Column(Name = "QtaOrdinatoTerzista")]		
		public decimal OrdinatoTerzista{
			get{
				return mOrdinatoTerzista;
			}
			set{
				if(mOrdinatoTerzista != value){
					RaiseNotifyPropertyChanging("OrdinatoTerzista");
					mOrdinatoTerzista = value;
					RaiseNotifyPropertyChanged("OrdinatoTerzista");
				}
			}
		}

		[DataMember]
		[Pellarex.EstroAF.Column(Name = "QtaImpegnatoPressoTerzista")]		
		public decimal ImpegnatoPressoTerzista{
			get{
				return mImpegnatoPressoTerzista;
			}
			set{
				if(mImpegnatoPressoTerzista != value){
					RaiseNotifyPropertyChanging("ImpegnatoPressoTerzista");
					mImpegnatoPressoTerzista = value;
					RaiseNotifyPropertyChanged("ImpegnatoPressoTerzista");
				}
			}
		}

		[DataMember]
		[Pellarex.EstroAF.Column(Name = "QtaImpegnatoPressoProduzione")]		
		public decimal ImpegnatoPressoProduzione{
			get{
				return mImpegnatoPressoProduzione;
			}
			set{
				if(mImpegnatoPressoProduzione != value){
					RaiseNotifyPropertyChanging("ImpegnatoPressoProduzione");
					mImpegnatoPressoProduzione = value;
					RaiseNotifyPropertyChanged("ImpegnatoPressoProduzione");
				}
			}
		}

		[DataMember]
		[Pellarex.EstroAF.Column(Name = "QtaPresuntoDisponibile")]		
		public decimal PresuntoDisponibile{
			get{
				return mPresuntoDisponibile;
			}
			set{
				if(mPresuntoDisponibile != value){
					RaiseNotifyPropertyChanging("PresuntoDisponibile");
					mPresuntoDisponibile = value;
					RaiseNotifyPropertyChanged("PresuntoDisponibile");
				}
			}
		}

		[DataMember]
		[Pellarex.EstroAF.Column(Name = "QtaVendibile")]		
		public decimal Vendibile{
			get{
				return mVendibile;
			}
			set{
				if(mVendibile != value){
					RaiseNotifyPropertyChanging("Vendibile");
					mVendibile = value;
					RaiseNotifyPropertyChanged("Vendibile");
				}
			}
		}

		/// <summary>
		/// QuantitaApprovvigionata maps to the column QtaApprovvigionata, which is shorter than the
		/// property name.
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name = "QtaApprovvigionata")]		
		public decimal QuantitaApprovvigionata{
			get{
				return mQuantitaApprovvigionata;
			}
			set{
				if(mQuantitaApprovvigionata != value){
					RaiseNotifyPropertyChanging("QuantitaApprovvigionata");
					mQuantitaApprovvigionata = value;
					RaiseNotifyPropertyChanged("QuantitaApprovvigionata");
				}
			}
		}

		/// <summary>
		/// IdRank is a plain int with no range check, and its default is 0.
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name = "IdRank")]		
		public int IdRank{
			get{
				return mIdRank;
			}
			set{
				if(mIdRank != value){
					RaiseNotifyPropertyChanging("IdRank");
					mIdRank = value;
					RaiseNotifyPropertyChanged("IdRank");
				}
			}
		}

		[DataMember]
		[Pellarex.EstroAF.Column(Name = "DataCarico")]		
		public DateTime DataCarico{
			get{
				return mDataCarico;
			}
			set{
				// DateTime inequality compares only Ticks. A value with the same instant but a
				// different Kind counts as equal, so it is not stored and the old Kind stays.
				if(mDataCarico != value){
					RaiseNotifyPropertyChanging("DataCarico");
					mDataCarico = value;
					RaiseNotifyPropertyChanged("DataCarico");
				}
			}
		}

		[DataMember]
		[Pellarex.EstroAF.Column(Name = "DataScadenza")]		
		public DateTime DataScadenza{
			get{
				return mDataScadenza;
			}
			set{
				if(mDataScadenza != value){
					RaiseNotifyPropertyChanging("DataScadenza");
					mDataScadenza = value;
					RaiseNotifyPropertyChanged("DataScadenza");
				}
			}
		}

		/// <summary>
		/// Enum properties are serialized like the others, but the column value is the
		/// CriterioScarico enum.
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name = "CriterioScarico")]		
		public CriterioScarico CriterioScarico{
			get{
				return mCriterioScarico;
			}
			set{
				// Enum comparison uses the underlying number. An integer cast to CriterioScarico
				// that matches no defined member is still accepted and stored.
				if(mCriterioScarico != value){
					RaiseNotifyPropertyChanging("CriterioScarico");
					mCriterioScarico = value;
					RaiseNotifyPropertyChanged("CriterioScarico");
				}
			}
		}

	}
}
