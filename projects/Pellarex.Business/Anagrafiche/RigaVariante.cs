/*
 * Holds one option row of a variant category: its code, description, price values, a base-option
 * flag and an end-of-validity date. Rows live in AnagraficaVariantiEntity.RigheVarianti, whose
 * OnIsValid enforces the rules across rows. Those rules are code length equal to the parent's
 * DimensioneCodiceVariante, unique codes when that length is nonzero, unique descriptions and at
 * most one OpzioneBase. Setters notify only when the value actually changes.
 */
using System;
using System.Runtime.Serialization;


using Pellarex.EstroAF;
using Pellarex;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Anagrafiche
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaVariante : AbstractUpdatableEntity
	{
		/// <summary>
		/// Maps to the same CodCategoriaVariante column name as the parent's CategoriaVariante.
		/// Nothing in this class copies the parent's value into the row.
		/// </summary>
		private string mCategoriaVariante;

		[DataMember]
		[Column(Name = "CodCategoriaVariante")]
		public string CategoriaVariante
		{
			get { return mCategoriaVariante; }
			set
			{
				if (mCategoriaVariante != value)
				{
					RaiseNotifyPropertyChanging("CategoriaVariante");
					mCategoriaVariante = value;
					RaiseNotifyPropertyChanged("CategoriaVariante");
				}
			}
		}

		private int mIdRiga;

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

		private int mIdVariante;

		[DataMember]
		[Column(Name = "IdVariante")]
		public int IdVariante
		{
			get { return mIdVariante; }
			set
			{
				if (mIdVariante != value)
				{
					RaiseNotifyPropertyChanging("IdVariante");
					mIdVariante = value;
					RaiseNotifyPropertyChanged("IdVariante");
				}
			}
		}

		/// <summary>
		/// Its length must equal the parent's DimensioneCodiceVariante. A null or whitespace-only
		/// code counts as length 0, so it passes only when that dimension is 0.
		/// </summary>
		private string mCodiceVariante;

		[DataMember]
		[Column(Name = "CodVariante")]
		public string CodiceVariante
		{
			get { return mCodiceVariante; }
			set
			{
				if (mCodiceVariante != value)
				{
					RaiseNotifyPropertyChanging("CodiceVariante");
					mCodiceVariante = value;
					RaiseNotifyPropertyChanged("CodiceVariante");
				}
			}
		}

		private string mDescrizione;

		/// <summary>
		/// Besides this Required rule, the parent rejects two rows with the same description.
		/// </summary>
		[DataMember]
		[Column(Name = "Descrizione")]
		[Required(Title = "Descrizione")]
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

		/// <summary>
		/// MaggPrezzoVend, PercMaggPrezzoVend and PrezzoVend are independent values; no code here
		/// derives one from another.
		/// </summary>
		private decimal mMaggPrezzoVend;

		[DataMember]
		[Column(Name = "MaggPrezzoVend")]
		public decimal MaggPrezzoVend
		{
			get { return mMaggPrezzoVend; }
			set
			{
				if (mMaggPrezzoVend != value)
				{
					RaiseNotifyPropertyChanging("MaggPrezzoVend");
					mMaggPrezzoVend = value;
					RaiseNotifyPropertyChanged("MaggPrezzoVend");
				}
			}
		}

		private decimal mPercMaggPrezzoVend;

		[DataMember]
		[Column(Name = "PercMaggPrezzoVend")]
		public decimal PercMaggPrezzoVend
		{
			get { return mPercMaggPrezzoVend; }
			set
			{
				if (mPercMaggPrezzoVend != value)
				{
					RaiseNotifyPropertyChanging("PercMaggPrezzoVend");
					mPercMaggPrezzoVend = value;
					RaiseNotifyPropertyChanged("PercMaggPrezzoVend");
				}
			}
		}

		private decimal mPrezzoVend;

		[DataMember]
		[Column(Name = "PrezzoVend")]
		public decimal PrezzoVend
		{
			get { return mPrezzoVend; }
			set
			{
				if (mPrezzoVend != value)
				{
					RaiseNotifyPropertyChanging("PrezzoVend");
					mPrezzoVend = value;
					RaiseNotifyPropertyChanged("PrezzoVend");
				}
			}
		}

		/// <summary>
		/// At most one row per category may have this flag set. Two or more flagged rows produce a
		/// single message for the whole category, not one message per row.
		/// </summary>
		private bool mOpzioneBase;

		/// <summary>
		/// Indica se la variante è un'opzione base
		/// </summary>
		[DataMember]
		[Column(Name = "OpzioneBase")]
		public bool OpzioneBase
		{
			get { return mOpzioneBase; }
			set
			{
				if (mOpzioneBase != value)
				{
					RaiseNotifyPropertyChanging("OpzioneBase");
					mOpzioneBase = value;
					RaiseNotifyPropertyChanged("OpzioneBase");
				}
			}
		}

		/// <summary>
		/// DateTime is a value type, so a row whose date was never assigned holds DateTime.MinValue
		/// rather than null.
		/// </summary>
		private DateTime mFineValidita;

		/// <summary>
		/// Data fine validita riga
		/// </summary>
		[DataMember]
		[Column(Name = "FineValidita")]
		public DateTime FineValidita
		{
			get { return mFineValidita; }
			set
			{
				// DateTime equality compares ticks only, so assigning the same instant with a
				// different DateTimeKind raises no notification.
				if (mFineValidita != value)
				{
					RaiseNotifyPropertyChanging("FineValidita");
					mFineValidita = value;
					RaiseNotifyPropertyChanged("FineValidita");
				}
			}
		}
	}
}
