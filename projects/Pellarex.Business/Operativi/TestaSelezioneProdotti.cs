/*
 * A temp-table row describing one selectable product. It holds the product id, description,
 * article, external and internal Matricola with its id, the location (address, Cap, city,
 * province) and the related contract number and id. Every property is a data member with a Column
 * mapping. Each setter raises the inherited changing and changed notifications only when the new
 * value differs from the stored one.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
	public class TestaSelezioneProdotti : AbstractTempTableItem
	{
		#region Field
		/// <summary>
		/// Int fields start at 0 and string fields at null. A setter given the current value leaves
		/// the field alone and raises nothing.
		/// </summary>
		private int mIdProdotto;
		private string mDescrizione = null;
		private string mArticolo = null;
		private string mMatricolaEsterna = null;
		private string mMatricolaInterna = null;
		private int mIdMatricola;
		private string mIndirizzo = null;
		private string mCap = null;
		private string mCitta = null;
		private string mProvincia = null;

		/// <summary>
		/// Contract fields: the number is kept as text, and the id is read from the IdDoc column.
		/// </summary>
		private string mNumeroContratto = null;
		private int mIdContratto;

		#endregion //Field

		#region Entity

		[DataMember, Column(Name = "IdProdotto")]
		public int IdProdotto
		{
			get
			{
				return mIdProdotto;
			}
			set
			{
				// Comparing first means re-assigning the current id fires no notifications. For
				// example, setting IdProdotto to 0 on a new row is a no-op.
				if (mIdProdotto != value)
				{
					RaiseNotifyPropertyChanging("IdProdotto");
					mIdProdotto = value;
					RaiseNotifyPropertyChanged("IdProdotto");
				}
			}
		}

		[DataMember, Column(Name = "Descrizione")]
		public string Descrizione
		{
			get
			{
				return mDescrizione;
			}
			set
			{
				// String != compares content, so assigning a different string instance with equal
				// text changes nothing.
				if (mDescrizione != value)
				{
					RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}

		[DataMember, Column(Name = "Articolo")]
		public string Articolo
		{
			get
			{
				return mArticolo;
			}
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

		[DataMember, Column(Name = "MatricolaEsterna")]
		public string MatricolaEsterna
		{
			get
			{
				return mMatricolaEsterna;
			}
			set
			{
				if (mMatricolaEsterna != value)
				{
					RaiseNotifyPropertyChanging("MatricolaEsterna");
					mMatricolaEsterna = value;
					RaiseNotifyPropertyChanged("MatricolaEsterna");
				}
			}
		}

		[DataMember, Column(Name = "MatricolaInterna")]
		public string MatricolaInterna
		{
			get
			{
				return mMatricolaInterna;
			}
			set
			{
				if (mMatricolaInterna != value)
				{
					RaiseNotifyPropertyChanging("MatricolaInterna");
					mMatricolaInterna = value;
					RaiseNotifyPropertyChanged("MatricolaInterna");
				}
			}
		}

		/// <summary>
		/// IdMatricola is stored separately from the two Matricola texts, and nothing here keeps
		/// them consistent.
		/// </summary>
		[DataMember, Column(Name = "IdMatricola")]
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

		[DataMember, Column(Name = "Indirizzo")]
		public string Indirizzo
		{
			get
			{
				return mIndirizzo;
			}
			set
			{
				if (mIndirizzo != value)
				{
					RaiseNotifyPropertyChanging("Indirizzo");
					mIndirizzo = value;
					RaiseNotifyPropertyChanged("Indirizzo");
				}
			}
		}

		/// <summary>
		/// Cap is held as a string, so any leading zeros in the value are kept.
		/// </summary>
		[DataMember, Column(Name = "Cap")]
		public string Cap
		{
			get
			{
				return mCap;
			}
			set
			{
				if (mCap != value)
				{
					RaiseNotifyPropertyChanging("Cap");
					mCap = value;
					RaiseNotifyPropertyChanged("Cap");
				}
			}
		}

		[DataMember, Column(Name = "Citta")]
		public string Citta
		{
			get
			{
				return mCitta;
			}
			set
			{
				if (mCitta != value)
				{
					RaiseNotifyPropertyChanging("Citta");
					mCitta = value;
					RaiseNotifyPropertyChanged("Citta");
				}
			}
		}

		[DataMember, Column(Name = "Provincia")]
		public string Provincia
		{
			get
			{
				return mProvincia;
			}
			set
			{
				if (mProvincia != value)
				{
					RaiseNotifyPropertyChanging("Provincia");
					mProvincia = value;
					RaiseNotifyPropertyChanged("Provincia");
				}
			}
		}

		[DataMember, Column(Name = "NumeroContratto")]
		public string NumeroContratto
		{
			get
			{
				return mNumeroContratto;
			}
			set
			{
				if (mNumeroContratto != value)
				{
					RaiseNotifyPropertyChanging("NumeroContratto");
					mNumeroContratto = value;
					RaiseNotifyPropertyChanged("NumeroContratto");
				}
			}
		}

		/// <summary>
		/// The column is IdDoc while the property and its notifications use IdContratto. A rename
		/// must keep the column name in the Column attribute and the property name in the
		/// notification strings.
		/// </summary>
		[DataMember, Column(Name = "IdDoc")]
		public int IdContratto
		{
			get
			{
				return mIdContratto;
			}
			set
			{
				if (mIdContratto != value)
				{
					RaiseNotifyPropertyChanging("IdContratto");
					mIdContratto = value;
					RaiseNotifyPropertyChanged("IdContratto");
				}
			}
		}

		#endregion //Entity
	}
}
