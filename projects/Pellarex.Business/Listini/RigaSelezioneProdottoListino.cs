/*
 * Represents one selectable product row of a price list as a temporary-table item. Each row holds
 * list, validity and row ids, a row number, product type and code, unit of measure, a
 * quantity-scale flag, a unit value, four discount percentages, a discount amount and a
 * description. Setters notify only on a real change, raising changing before the store and changed
 * after it. Several properties are named differently from their columns, so the mapping follows
 * the Column attributes, not the property names.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Listini
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class RigaSelezioneProdottoListino : AbstractTempTableItem
	{
		#region Data Members Definition
		private int mIdListino;
		private int mIdValidita;
		private int mIdRiga;
		private int mNrRiga;
		/// <summary>
		/// Typed as TipoArticolo, not the TipoRigaDocumento used by
		/// ArticoloListiniEntity.TipoArticolo, so the two properties are not interchangeable
		/// without a conversion.
		/// </summary>
		private TipoArticolo mTipoProdotto;
		private string mProdotto;
		private string mUnitaMisura;
		private bool mUtilizzaScalaQuantita;
		private decimal mValoreUnitario;
		private decimal mSconto1;
		private decimal mSconto2;
		private decimal mSconto3;
		private decimal mSconto4;
		private decimal mImportoSconto;
		private string mDescrizione;

		#endregion

		#region Data Members Access Properties 
		[DataMember(Name = "AL1")]
		[Column(Name = "IdListino")]
		public int IdListino
		{
			get { return mIdListino; }
			set
			{
				if (mIdListino != value)
				{
					RaiseNotifyPropertyChanging("IdListino");
					mIdListino = value;
					RaiseNotifyPropertyChanged("IdListino");
				}
			}
		}

		[DataMember(Name = "AL2")]
		[Column(Name = "IdValidita")]
		public int IdValidita
		{
			get { return mIdValidita; }
			set
			{
				if (mIdValidita != value)
				{
					RaiseNotifyPropertyChanging("IdValidita");
					mIdValidita = value;
					RaiseNotifyPropertyChanged("IdValidita");
				}
			}
		}

		[DataMember(Name = "AL3")]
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

		/// <summary>
		/// Serialized names jump from AL5 to AL8; no member of this class uses AL6 or AL7.
		/// </summary>
		[DataMember(Name = "AL4")]
		[Column(Name = "NrRiga")]
		public int NrRiga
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

		[DataMember(Name = "AL5")]
		[Column(Name = "TipoArticolo")]
		public TipoArticolo TipoProdotto
		{
			get { return mTipoProdotto; }
			set
			{
				if (mTipoProdotto != value)
				{
					RaiseNotifyPropertyChanging("TipoProdotto");
					mTipoProdotto = value;
					RaiseNotifyPropertyChanged("TipoProdotto");
				}
			}
		}

		/// <summary>
		/// Maps to the column CodArt with the same 50-character StringLen as
		/// ArticoloListiniEntity.Articolo.
		/// </summary>
		[DataMember(Name = "AL8")]
		[Column(Name = "CodArt")]
		[StringLen(50)]
		public string Prodotto
		{
			get { return mProdotto; }
			set
			{
				if (mProdotto != value)
				{
					RaiseNotifyPropertyChanging("Prodotto");
					mProdotto = value;
					RaiseNotifyPropertyChanged("Prodotto");
				}
			}
		}

		/// <summary>
		/// Ten-character StringLen, the same as the three unit-of-measure fields of
		/// ArticoloListiniEntity.
		/// </summary>
		[DataMember(Name = "AL9")]
		[Column(Name = "CodUnMis")]
		[StringLen(10)]
		public string UnitaMisura
		{
			get { return mUnitaMisura; }
			set
			{
				if (mUnitaMisura != value)
				{
					RaiseNotifyPropertyChanging("UnitaMisura");
					mUnitaMisura = value;
					RaiseNotifyPropertyChanged("UnitaMisura");
				}
			}
		}

		/// <summary>
		/// DataMember has no Name, so unlike its neighbours this member serializes as
		/// UtilizzaScalaQuantita; its column is UtilizzaScalaQta.
		/// </summary>
		[DataMember]
		[Column(Name = "UtilizzaScalaQta")]
		public bool UtilizzaScalaQuantita
		{
			get { return mUtilizzaScalaQuantita; }
			set
			{
				if (mUtilizzaScalaQuantita != value)
				{
					RaiseNotifyPropertyChanging("UtilizzaScalaQuantita");
					mUtilizzaScalaQuantita = value;
					RaiseNotifyPropertyChanged("UtilizzaScalaQuantita");
				}
			}
		}

		/// <summary>
		/// RigaScalaSconti uses the same column names for this value, the four percentages and
		/// ImportoSconto, but exposes the percentages as PercSconto1 to PercSconto4.
		/// </summary>
		[DataMember(Name = "AL10")]
		[Column(Name = "ValoreUnitario")]
		public decimal ValoreUnitario
		{
			get { return mValoreUnitario; }
			set
			{
				if (mValoreUnitario != value)
				{
					RaiseNotifyPropertyChanging("ValoreUnitario");
					mValoreUnitario = value;
					RaiseNotifyPropertyChanged("ValoreUnitario");
				}
			}
		}

		/// <summary>
		/// Sconto1 to Sconto4 hold percentages (columns PercentualeSconto1 to PercentualeSconto4);
		/// ImportoSconto is a separate amount field.
		/// </summary>
		[DataMember(Name = "AL11")]
		[Column(Name = "PercentualeSconto1")]
		public decimal Sconto1
		{
			get { return mSconto1; }
			set
			{
				if (mSconto1 != value)
				{
					RaiseNotifyPropertyChanging("Sconto1");
					mSconto1 = value;
					RaiseNotifyPropertyChanged("Sconto1");
				}
			}
		}

		[DataMember(Name = "AL12")]
		[Column(Name = "PercentualeSconto2")]
		public decimal Sconto2
		{
			get { return mSconto2; }
			set
			{
				if (mSconto2 != value)
				{
					RaiseNotifyPropertyChanging("Sconto2");
					mSconto2 = value;
					RaiseNotifyPropertyChanged("Sconto2");
				}
			}
		}

		[DataMember(Name = "AL13")]
		[Column(Name = "PercentualeSconto3")]
		public decimal Sconto3
		{
			get { return mSconto3; }
			set
			{
				if (mSconto3 != value)
				{
					RaiseNotifyPropertyChanging("Sconto3");
					mSconto3 = value;
					RaiseNotifyPropertyChanged("Sconto3");
				}
			}
		}

		[DataMember(Name = "AL14")]
		[Column(Name = "PercentualeSconto4")]
		public decimal Sconto4
		{
			get { return mSconto4; }
			set
			{
				if (mSconto4 != value)
				{
					RaiseNotifyPropertyChanging("Sconto4");
					mSconto4 = value;
					RaiseNotifyPropertyChanged("Sconto4");
				}
			}
		}

		[DataMember(Name = "AL15")]
		[Column(Name = "ImportoSconto")]
		public decimal ImportoSconto
		{
			get { return mImportoSconto; }
			set
			{
				if (mImportoSconto != value)
				{
					RaiseNotifyPropertyChanging("ImportoSconto");
					mImportoSconto = value;
					RaiseNotifyPropertyChanged("ImportoSconto");
				}
			}
		}

		/// <summary>
		/// Like UtilizzaScalaQuantita, this member serializes under its property name because its
		/// DataMember has no Name.
		/// </summary>
		[DataMember]
		[Column(Name = "Descrizione")]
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

		#endregion
	}
}
