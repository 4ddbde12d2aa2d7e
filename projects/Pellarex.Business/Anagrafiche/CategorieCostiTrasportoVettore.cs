/*
 * Holds one row of a transport-cost table, keyed by anagrafica and row identifiers. The row pairs
 * a province and a postal-code range, from CapDa to CapA, with a cost category, a cost, a
 * surcharge as an amount and as a percentage, and a note. It has no logic beyond change-notifying
 * properties, each mapped to a column of the same name except CostoTrasporto. Setters compare with
 * != before notifying, so assigning an equal value raises no events.
 */
using System.Runtime.Serialization;


using Pellarex.EstroAF;
using Pellarex;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Anagrafiche
{
	public class CategorieCostiTrasportoVettore : AbstractUpdatableEntity
	{
		/// <summary>
		/// Together with IdRiga and NrRiga, these integer keys start at 0 and stay there until
		/// assigned; nothing in this class fills them.
		/// </summary>
		private int mIdAnagrafica;

		/// <summary>
		/// Identificativo anagrafica
		/// </summary>
		[DataMember]
		[Column(Name = "IdAnagrafica")]
		public int IdAnagrafica
		{
			get { return mIdAnagrafica; }
			set
			{
				if (mIdAnagrafica != value)
				{
					// The changing notification is raised while the old value is still stored, and
					// the changed notification after the assignment, so listeners can see both
					// states.
					RaiseNotifyPropertyChanging("IdAnagrafica");
					mIdAnagrafica = value;
					RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}

		private int mIdRiga;

		/// <summary>
		/// Identificativo riga
		/// </summary>
		[DataMember]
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

		private int mNrRiga;

		/// <summary>
		/// Numero riga
		/// </summary>
		[DataMember]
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

		private string mProvincia;

		/// <summary>
		/// Provincia
		/// </summary>
		[DataMember]
		[Column(Name = "Provincia")]
		public string Provincia
		{
			get { return mProvincia; }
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

		/// <summary>
		/// Postal-code bounds are strings, so a code such as 00100 keeps its leading zeros. The
		/// setter's != is an ordinal, case-sensitive string comparison.
		/// </summary>
		private string mCapDa;

		/// <summary>
		/// Identicativo CapDa
		/// </summary>
		[DataMember]
		[Column(Name = "CapDa")]
		public string CapDa
		{
			get { return mCapDa; }
			set
			{
				if (mCapDa != value)
				{
					RaiseNotifyPropertyChanging("CapDa");
					mCapDa = value;
					RaiseNotifyPropertyChanged("CapDa");
				}
			}
		}

		private string mCapA;

		/// <summary>
		/// Identificativo CapA
		/// </summary>
		[DataMember]
		[Column(Name = "CapA")]
		public string CapA
		{
			get { return mCapA; }
			set
			{
				if (mCapA != value)
				{
					RaiseNotifyPropertyChanging("CapA");
					mCapA = value;
					RaiseNotifyPropertyChanged("CapA");
				}
			}
		}

		/// <summary>
		/// Stored as a code string; this class does not check that it refers to an existing
		/// category.
		/// </summary>
		private string mCodCatCosto;

		/// <summary>
		/// Identificativo Categoria di Costo
		/// </summary>
		[DataMember]
		[Column(Name = "CodCatCosto")]
		public string CodCatCosto
		{
			get { return mCodCatCosto; }
			set
			{
				if (mCodCatCosto != value)
				{
					RaiseNotifyPropertyChanging("CodCatCosto");
					mCodCatCosto = value;
					RaiseNotifyPropertyChanged("CodCatCosto");
				}
			}
		}

		/// <summary>
		/// The percentage and the fixed surcharge are separate values; no code in this class
		/// combines them with CostoTrasporto.
		/// </summary>
		private decimal mPercMaggiorazione;

		/// <summary>
		/// Percentuale Maggiorazione
		/// </summary>
		[DataMember]
		[Column(Name = "PercMaggiorazione")]
		public decimal PercMaggiorazione
		{
			get { return mPercMaggiorazione; }
			set
			{
				// Decimal equality ignores trailing zeros, so changing 5.0 to 5.00 counts as no
				// change and raises no notification.
				if (mPercMaggiorazione != value)
				{
					RaiseNotifyPropertyChanging("PercMaggiorazione");
					mPercMaggiorazione = value;
					RaiseNotifyPropertyChanged("PercMaggiorazione");
				}
			}
		}

		private decimal mMaggiorazione;

		/// <summary>
		/// Maggiorazione
		/// </summary>
		[DataMember]
		[Column(Name = "Maggiorazione")]
		public decimal Maggiorazione
		{
			get { return mMaggiorazione; }
			set
			{
				if (mMaggiorazione != value)
				{
					RaiseNotifyPropertyChanging("Maggiorazione");
					mMaggiorazione = value;
					RaiseNotifyPropertyChanged("Maggiorazione");
				}
			}
		}

		/// <summary>
		/// Exposed as CostoTrasporto but mapped to the column Costo, so anything working by column
		/// name must use Costo.
		/// </summary>
		private decimal mCostoTrasporto;

		/// <summary>
		/// CostoTrasporto
		/// </summary>
		[DataMember]
		[Column(Name = "Costo")]
		public decimal CostoTrasporto
		{
			get { return mCostoTrasporto; }
			set
			{
				if (mCostoTrasporto != value)
				{
					RaiseNotifyPropertyChanging("CostoTrasporto");
					mCostoTrasporto = value;
					RaiseNotifyPropertyChanged("CostoTrasporto");
				}
			}
		}

		/// <summary>
		/// Free text with no required or length rule in this class.
		/// </summary>
		private string mNota;

		/// <summary>
		/// Note
		/// </summary>
		[DataMember]
		[Column(Name = "Nota")]
		public string Nota
		{
			get { return mNota; }
			set
			{
				if (mNota != value)
				{
					RaiseNotifyPropertyChanging("Nota");
					mNota = value;
					RaiseNotifyPropertyChanged("Nota");
				}
			}
		}
	}
}
