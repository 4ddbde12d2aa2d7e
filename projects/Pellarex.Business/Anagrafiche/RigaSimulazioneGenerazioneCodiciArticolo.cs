/*
 * Holds one temporary-table row. It has three article-level strings, Articolo, Descrizione and
 * ArticoloNuovo, followed by five identical groups of variant properties numbered 1 to 5. Each
 * group holds a category code, an int id, a code, a description and a DateTime end of validity.
 * All 28 properties are DataMembers with a Column name, and several Column names add a Cod or
 * CodCategoria prefix to the property name. Each setter stores the value only when it differs,
 * between a changing and a changed notification raised with the property name via nameof.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{

	/// <summary>
	/// Uses the same contract namespace as the other row types in this namespace; only members
	/// marked DataMember are serialized.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.example/entity")]
	public class RigaSimulazioneGenerazioneCodiciArticolo : AbstractTempTableItem
	{
		/// <summary>
		/// Backing fields start at the CLR defaults: null for strings, 0 for ints and
		/// DateTime.MinValue for dates, so an unset variant group reads as null codes, id 0 and the
		/// minimum date.
		/// </summary>
		private string mArticolo;
		private string mDescrizione;
		private string mArticoloNuovo;
		private string mCategoriaVariante1;
		/// <summary>
		/// Each variant group uses the same five field kinds in the same order; a group is edited
		/// by changing its field, property, Column name and nameof argument together.
		/// </summary>
		private int mIdVariante1;
		private string mVariante1;
		private string mDescrizioneVariante1;
		/// <summary>
		/// A plain DateTime, not nullable, so an end date that was never set can only show up as
		/// the default DateTime.MinValue.
		/// </summary>
		private DateTime mFineValiditaVariante1;
		private string mCategoriaVariante2;
		private int mIdVariante2;
		private string mVariante2;
		private string mDescrizioneVariante2;
		private DateTime mFineValiditaVariante2;
		private string mCategoriaVariante3;
		private int mIdVariante3;
		private string mVariante3;
		private string mDescrizioneVariante3;
		private DateTime mFineValiditaVariante3;
		private string mCategoriaVariante4;
		private int mIdVariante4;
		private string mVariante4;
		private string mDescrizioneVariante4;
		private DateTime mFineValiditaVariante4;
		private string mCategoriaVariante5;
		private int mIdVariante5;
		private string mVariante5;
		private string mDescrizioneVariante5;
		private DateTime mFineValiditaVariante5;

		/// <summary>
		/// Articolo is stored under Column name CodArt, while the DataMember without an explicit
		/// name serializes it under the property name Articolo.
		/// </summary>
		[DataMember]
		[Column(Name = "CodArt")]
		public string Articolo
		{
			get
			{
				return this.mArticolo;
			}
			set
			{
				// An equal string, or null over null, skips both notifications. A differing value
				// raises changing before the field is written and changed after, so a listener
				// sees the old value in the first event and the new one in the second.
				if (this.mArticolo != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(Articolo));
					this.mArticolo = value;
					this.RaiseNotifyPropertyChanged(nameof(Articolo));
				}
			}
		}

		/// <summary>
		/// The Column name matches the property name, as on RigaEsitoPositivo and
		/// TestaEsitoNegativo.
		/// </summary>
		[DataMember]
		[Column(Name = "Descrizione")]
		public string Descrizione
		{
			get
			{
				return this.mDescrizione;
			}
			set
			{
				if (this.mDescrizione != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(Descrizione));
					this.mDescrizione = value;
					this.RaiseNotifyPropertyChanged(nameof(Descrizione));
				}
			}
		}

		/// <summary>
		/// The same Column name CodArtNuovo appears on all three other row types in this namespace.
		/// </summary>
		[DataMember]
		[Column(Name = "CodArtNuovo")]
		public string ArticoloNuovo
		{
			get
			{
				return this.mArticoloNuovo;
			}
			set
			{
				if (this.mArticoloNuovo != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(ArticoloNuovo));
					this.mArticoloNuovo = value;
					this.RaiseNotifyPropertyChanged(nameof(ArticoloNuovo));
				}
			}
		}

		/// <summary>
		/// First variant group; the Column name adds a CodCategoria prefix, so CategoriaVariante1
		/// maps to CodCategoriaVariante1.
		/// </summary>
		[DataMember]
		[Column(Name = "CodCategoriaVariante1")]
		public string CategoriaVariante1
		{
			get
			{
				return this.mCategoriaVariante1;
			}
			set
			{
				if (this.mCategoriaVariante1 != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(CategoriaVariante1));
					this.mCategoriaVariante1 = value;
					this.RaiseNotifyPropertyChanged(nameof(CategoriaVariante1));
				}
			}
		}

		/// <summary>
		/// IdVariante1 keeps its own name as Column name; the field starts at 0, so assigning 0 to
		/// a new row raises nothing.
		/// </summary>
		[DataMember]
		[Column(Name = "IdVariante1")]
		public int IdVariante1
		{
			get
			{
				return this.mIdVariante1;
			}
			set
			{
				if (this.mIdVariante1 != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(IdVariante1));
					this.mIdVariante1 = value;
					this.RaiseNotifyPropertyChanged(nameof(IdVariante1));
				}
			}
		}

		/// <summary>
		/// Variante1 maps to CodVariante1; the same Cod prefix is repeated for Variante2 through
		/// Variante5.
		/// </summary>
		[DataMember]
		[Column(Name = "CodVariante1")]
		public string Variante1
		{
			get
			{
				return this.mVariante1;
			}
			set
			{
				if (this.mVariante1 != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(Variante1));
					this.mVariante1 = value;
					this.RaiseNotifyPropertyChanged(nameof(Variante1));
				}
			}
		}

		[DataMember]
		[Column(Name = "DescrizioneVariante1")]
		public string DescrizioneVariante1
		{
			get
			{
				return this.mDescrizioneVariante1;
			}
			set
			{
				if (this.mDescrizioneVariante1 != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(DescrizioneVariante1));
					this.mDescrizioneVariante1 = value;
					this.RaiseNotifyPropertyChanged(nameof(DescrizioneVariante1));
				}
			}
		}

		[DataMember]
		[Column(Name = "FineValiditaVariante1")]
		public DateTime FineValiditaVariante1
		{
			get
			{
				return this.mFineValiditaVariante1;
			}
			set
			{
				// DateTime != compares ticks only and ignores Kind. Assigning the same instant
				// with a different Kind keeps the old value and Kind and raises no notification.
				if (this.mFineValiditaVariante1 != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(FineValiditaVariante1));
					this.mFineValiditaVariante1 = value;
					this.RaiseNotifyPropertyChanged(nameof(FineValiditaVariante1));
				}
			}
		}

		/// <summary>
		/// Second variant group, laid out like the first; its numbered names in Column and nameof
		/// must stay in step with the property name.
		/// </summary>
		[DataMember]
		[Column(Name = "CodCategoriaVariante2")]
		public string CategoriaVariante2
		{
			get
			{
				return this.mCategoriaVariante2;
			}
			set
			{
				if (this.mCategoriaVariante2 != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(CategoriaVariante2));
					this.mCategoriaVariante2 = value;
					this.RaiseNotifyPropertyChanged(nameof(CategoriaVariante2));
				}
			}
		}

		[DataMember]
		[Column(Name = "IdVariante2")]
		public int IdVariante2
		{
			get
			{
				return this.mIdVariante2;
			}
			set
			{
				if (this.mIdVariante2 != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(IdVariante2));
					this.mIdVariante2 = value;
					this.RaiseNotifyPropertyChanged(nameof(IdVariante2));
				}
			}
		}

		[DataMember]
		[Column(Name = "CodVariante2")]
		public string Variante2
		{
			get
			{
				return this.mVariante2;
			}
			set
			{
				if (this.mVariante2 != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(Variante2));
					this.mVariante2 = value;
					this.RaiseNotifyPropertyChanged(nameof(Variante2));
				}
			}
		}

		[DataMember]
		[Column(Name = "DescrizioneVariante2")]
		public string DescrizioneVariante2
		{
			get
			{
				return this.mDescrizioneVariante2;
			}
			set
			{
				if (this.mDescrizioneVariante2 != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(DescrizioneVariante2));
					this.mDescrizioneVariante2 = value;
					this.RaiseNotifyPropertyChanged(nameof(DescrizioneVariante2));
				}
			}
		}

		/// <summary>
		/// As for FineValiditaVariante1, a change of Kind alone with equal ticks is not stored.
		/// </summary>
		[DataMember]
		[Column(Name = "FineValiditaVariante2")]
		public DateTime FineValiditaVariante2
		{
			get
			{
				return this.mFineValiditaVariante2;
			}
			set
			{
				if (this.mFineValiditaVariante2 != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(FineValiditaVariante2));
					this.mFineValiditaVariante2 = value;
					this.RaiseNotifyPropertyChanged(nameof(FineValiditaVariante2));
				}
			}
		}

		/// <summary>
		/// Third variant group, with the same five properties and Column prefixes as the first.
		/// </summary>
		[DataMember]
		[Column(Name = "CodCategoriaVariante3")]
		public string CategoriaVariante3
		{
			get
			{
				return this.mCategoriaVariante3;
			}
			set
			{
				if (this.mCategoriaVariante3 != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(CategoriaVariante3));
					this.mCategoriaVariante3 = value;
					this.RaiseNotifyPropertyChanged(nameof(CategoriaVariante3));
				}
			}
		}

		[DataMember]
		[Column(Name = "IdVariante3")]
		public int IdVariante3
		{
			get
			{
				return this.mIdVariante3;
			}
			set
			{
				if (this.mIdVariante3 != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(IdVariante3));
					this.mIdVariante3 = value;
					this.RaiseNotifyPropertyChanged(nameof(IdVariante3));
				}
			}
		}

		[DataMember]
		[Column(Name = "CodVariante3")]
		public string Variante3
		{
			get
			{
				return this.mVariante3;
			}
			set
			{
				if (this.mVariante3 != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(Variante3));
					this.mVariante3 = value;
					this.RaiseNotifyPropertyChanged(nameof(Variante3));
				}
			}
		}

		[DataMember]
		[Column(Name = "DescrizioneVariante3")]
		public string DescrizioneVariante3
		{
			get
			{
				return this.mDescrizioneVariante3;
			}
			set
			{
				if (this.mDescrizioneVariante3 != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(DescrizioneVariante3));
					this.mDescrizioneVariante3 = value;
					this.RaiseNotifyPropertyChanged(nameof(DescrizioneVariante3));
				}
			}
		}

		[DataMember]
		[Column(Name = "FineValiditaVariante3")]
		public DateTime FineValiditaVariante3
		{
			get
			{
				return this.mFineValiditaVariante3;
			}
			set
			{
				if (this.mFineValiditaVariante3 != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(FineValiditaVariante3));
					this.mFineValiditaVariante3 = value;
					this.RaiseNotifyPropertyChanged(nameof(FineValiditaVariante3));
				}
			}
		}

		/// <summary>
		/// Fourth variant group, same layout and same change-only setter pattern.
		/// </summary>
		[DataMember]
		[Column(Name = "CodCategoriaVariante4")]
		public string CategoriaVariante4
		{
			get
			{
				return this.mCategoriaVariante4;
			}
			set
			{
				if (this.mCategoriaVariante4 != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(CategoriaVariante4));
					this.mCategoriaVariante4 = value;
					this.RaiseNotifyPropertyChanged(nameof(CategoriaVariante4));
				}
			}
		}

		[DataMember]
		[Column(Name = "IdVariante4")]
		public int IdVariante4
		{
			get
			{
				return this.mIdVariante4;
			}
			set
			{
				if (this.mIdVariante4 != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(IdVariante4));
					this.mIdVariante4 = value;
					this.RaiseNotifyPropertyChanged(nameof(IdVariante4));
				}
			}
		}

		[DataMember]
		[Column(Name = "CodVariante4")]
		public string Variante4
		{
			get
			{
				return this.mVariante4;
			}
			set
			{
				if (this.mVariante4 != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(Variante4));
					this.mVariante4 = value;
					this.RaiseNotifyPropertyChanged(nameof(Variante4));
				}
			}
		}

		[DataMember]
		[Column(Name = "DescrizioneVariante4")]
		public string DescrizioneVariante4
		{
			get
			{
				return this.mDescrizioneVariante4;
			}
			set
			{
				if (this.mDescrizioneVariante4 != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(DescrizioneVariante4));
					this.mDescrizioneVariante4 = value;
					this.RaiseNotifyPropertyChanged(nameof(DescrizioneVariante4));
				}
			}
		}

		[DataMember]
		[Column(Name = "FineValiditaVariante4")]
		public DateTime FineValiditaVariante4
		{
			get
			{
				return this.mFineValiditaVariante4;
			}
			set
			{
				if (this.mFineValiditaVariante4 != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(FineValiditaVariante4));
					this.mFineValiditaVariante4 = value;
					this.RaiseNotifyPropertyChanged(nameof(FineValiditaVariante4));
				}
			}
		}

		/// <summary>
		/// Fifth and last variant group, so a row holds at most five variants.
		/// </summary>
		[DataMember]
		[Column(Name = "CodCategoriaVariante5")]
		public string CategoriaVariante5
		{
			get
			{
				return this.mCategoriaVariante5;
			}
			set
			{
				if (this.mCategoriaVariante5 != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(CategoriaVariante5));
					this.mCategoriaVariante5 = value;
					this.RaiseNotifyPropertyChanged(nameof(CategoriaVariante5));
				}
			}
		}

		[DataMember]
		[Column(Name = "IdVariante5")]
		public int IdVariante5
		{
			get
			{
				return this.mIdVariante5;
			}
			set
			{
				if (this.mIdVariante5 != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(IdVariante5));
					this.mIdVariante5 = value;
					this.RaiseNotifyPropertyChanged(nameof(IdVariante5));
				}
			}
		}

		[DataMember]
		[Column(Name = "CodVariante5")]
		public string Variante5
		{
			get
			{
				return this.mVariante5;
			}
			set
			{
				if (this.mVariante5 != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(Variante5));
					this.mVariante5 = value;
					this.RaiseNotifyPropertyChanged(nameof(Variante5));
				}
			}
		}

		[DataMember]
		[Column(Name = "DescrizioneVariante5")]
		public string DescrizioneVariante5
		{
			get
			{
				return this.mDescrizioneVariante5;
			}
			set
			{
				if (this.mDescrizioneVariante5 != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(DescrizioneVariante5));
					this.mDescrizioneVariante5 = value;
					this.RaiseNotifyPropertyChanged(nameof(DescrizioneVariante5));
				}
			}
		}

		/// <summary>
		/// The last property of the class; like the other dates it holds DateTime.MinValue until a
		/// different value is assigned.
		/// </summary>
		[DataMember]
		[Column(Name = "FineValiditaVariante5")]
		public DateTime FineValiditaVariante5
		{
			get
			{
				return this.mFineValiditaVariante5;
			}
			set
			{
				if (this.mFineValiditaVariante5 != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(FineValiditaVariante5));
					this.mFineValiditaVariante5 = value;
					this.RaiseNotifyPropertyChanged(nameof(FineValiditaVariante5));
				}
			}
		}
	}
}
