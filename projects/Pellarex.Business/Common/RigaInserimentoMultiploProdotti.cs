/*
 * Holds one product row as private fields behind properties, each marked for data-contract
 * serialization and tagged with a Column name. Reads return the field unchanged. Writes go through
 * an equality check and, when the value differs, a pair of change notifications raised by helpers
 * inherited from AbstractTempTableItem. The class has no methods, validation or derived values,
 * and no property reads or writes another, so fields may be set in any order. Column names match
 * property names except where a Cod prefix or short form is used, as with CodUnMis, CodLotto and
 * Qta.
 */
using System.Runtime.Serialization;

using System;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
	/// <summary>
	/// Holds one product picked for bulk insertion into a document. No DataMember sets a Name, so
	/// each property name is its serialized name. Renaming a property, or changing the contract
	/// namespace, breaks peers that still expect the old names.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaInserimentoMultiploProdotti : AbstractTempTableItem
	{
		#region Member Variable

		/// <summary>
		/// Holds the zero value of TipoRigaDocumento until assigned, so assigning that same value
		/// to a fresh row fails the setter's comparison and raises no events.
		/// </summary>
		private Pellarex.Enum.TipoRigaDocumento mTipoRiga;
		/// <summary>
		/// String fields start null, and nothing here trims, checks length or turns null into an
		/// empty string, so whatever is assigned is stored as given.
		/// </summary>
		private string mProdotto;
		private string mDescrizione;
		private string mUnitaMisura;
		private string mUnitaMisuraBase;
		/// <summary>
		/// The classification codes from CodMarca to CodStat are independent of one another, and
		/// setting one never clears or checks the others.
		/// </summary>
		private string mCodMarca;
		private string mCodModello;
		private string mCodFamiglia;
		private string mCodClasse;
		private string mCodNatura;
		private string mCodMerc;
		private string mCodStat;
		/// <summary>
		/// Each Id field pairs with the code string declared next to it, such as IdLotto with Lotto
		/// or IdCoordinataX with CoordinataX. The two are set independently and nothing here keeps
		/// them in step, so a caller changing one must change the other. An unset Id stays 0 and an
		/// unset code stays null.
		/// </summary>
		private System.Int32 mIdLotto;
		private string mLotto;
		private System.Int32 mIdMatricola;
		private string mMatricola;
		/// <summary>
		/// MatricolaEsterna has no Id partner, unlike Matricola, so it is only ever held as a code.
		/// </summary>
		private string mMatricolaEsterna;
		/// <summary>
		/// Anno is a plain int with no range check and no paired code, and an unset row holds 0.
		/// </summary>
		private System.Int32 mAnno;
		/// <summary>
		/// The four coordinate pairs X, Y, Z and W sit side by side with no link between axes, so a
		/// row may have X set while Y stays at 0 and null.
		/// </summary>
		private System.Int32 mIdCoordinataX;
		private string mCoordinataX;
		private System.Int32 mIdCoordinataY;
		private string mCoordinataY;
		private System.Int32 mIdCoordinataZ;
		private string mCoordinataZ;
		private System.Int32 mIdCoordinataW;
		private string mCoordinataW;
		/// <summary>
		/// The five variant slots are separate fields rather than a collection, so adding a sixth
		/// needs a new field, property, DataMember and Column like the others.
		/// </summary>
		private System.Int32 mIdVariante1;
		private System.Int32 mIdVariante2;
		private System.Int32 mIdVariante3;
		private System.Int32 mIdVariante4;
		private System.Int32 mIdVariante5;
		/// <summary>
		/// Variant codes are declared after all five Ids, so pairing goes by number, IdVariante1
		/// with Variante1, not by position in this list.
		/// </summary>
		private string mVariante1;
		private string mVariante2;
		private string mVariante3;
		private string mVariante4;
		private string mVariante5;
		/// <summary>
		/// Quantities and availabilities are stored exactly as assigned. The Base values are not
		/// derived from the plain ones here, and no conversion between UnitaMisura and
		/// UnitaMisuraBase happens in this class.
		/// </summary>
		private decimal mQuantita;
		private decimal mDisponibile;
		/// <summary>
		/// Every decimal starts at 0m and accepts any value, negative included, and nothing here
		/// checks Quantita against Disponibile or Vendibile.
		/// </summary>
		private decimal mDisponibileBase;
		private decimal mPresuntoDisponibile;
		private decimal mPresuntoDisponibileBase;
		private decimal mVendibile;
		private decimal mVendibileBase;
		#endregion

		#region properties

		/// <summary>
		/// Every setter below follows the same order: compare, raise Changing, assign, raise
		/// Changed. Changing goes out while the old value is still in the field, so listeners can
		/// read it. Changed goes out only once the new value is readable.
		/// </summary>
		[DataMember]
		[Column(Name = "TipoRiga")]
		public Pellarex.Enum.TipoRigaDocumento TipoRiga
		{
			// Getters have no side effects and raise nothing, so only setters notify listeners.
			get
			{
				return mTipoRiga;
			}
			// DataContractSerializer assigns DataMember properties through these setters. A
			// deserialized row therefore raises events for every member whose incoming value
			// differs from the field's default.
			set
			{
				// An equal value raises neither event. Strings compare by content, so an equal
				// string held in a new instance raises nothing. Null and the empty string count as
				// different.
				if (mTipoRiga != value)
				{
					// If a Changing handler throws, the exception leaves the setter before the
					// assignment, so the field keeps its old value and Changed never goes out.
					RaiseNotifyPropertyChanging("TipoRiga");
					// A Changing handler that assigns this same property re-enters the setter
					// first. With the field at A and B being set, a handler setting C runs a full
					// nested A-to-C change, then this line overwrites with B and Changed fires
					// again, ending at B.
					mTipoRiga = value;
					// A Changed handler that assigns the same property again re-enters this
					// setter. An equal value stops there, while a different one raises a second
					// Changing and Changed pair.
					RaiseNotifyPropertyChanged("TipoRiga");
				}
			}
		}

		/// <summary>
		/// The property name differs from its column, so whatever fills this row must supply CodArt
		/// for Prodotto.
		/// </summary>
		[DataMember]
		[Column(Name = "CodArt")]
		public string Prodotto
		{
			get
			{
				return mProdotto;
			}
			set
			{
				// String != compares ordinally, so case or whitespace counts as a change. Prodotto
				// going from A1 to a1 raises both events.
				if (mProdotto != value)
				{
					// Event names are property names, not column names. Prodotto raises "Prodotto"
					// even though it maps to CodArt. Renaming a property means renaming these
					// strings too, or listeners stop matching.
					RaiseNotifyPropertyChanging("Prodotto");
					mProdotto = value;
					RaiseNotifyPropertyChanged("Prodotto");
				}
			}
		}

		/// <summary>
		/// Descrizione is free text of any length, the setter stores it as given, and its column
		/// shares the property's name.
		/// </summary>
		[DataMember]
		[Column(Name = "Descrizione")]
		public string Descrizione
		{
			get
			{
				return mDescrizione;
			}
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
		/// UnitaMisura reads and writes column CodUnMis, not a column named after the property.
		/// </summary>
		[DataMember]
		[Column(Name = "CodUnMis")]
		public string UnitaMisura
		{
			get
			{
				return mUnitaMisura;
			}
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
		/// UnitaMisuraBase uses column CodUnMisBase and is independent of UnitaMisura, so setting
		/// one leaves the other untouched.
		/// </summary>
		[DataMember]
		[Column(Name = "CodUnMisBase")]
		public string UnitaMisuraBase
		{
			get
			{
				return mUnitaMisuraBase;
			}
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

		[DataMember]
		[Column(Name = "CodMarca")]
		public string CodMarca
		{
			get
			{
				return mCodMarca;
			}
			set
			{
				if (mCodMarca != value)
				{
					RaiseNotifyPropertyChanging("CodMarca");
					mCodMarca = value;
					RaiseNotifyPropertyChanged("CodMarca");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodModello")]
		public string CodModello
		{
			get
			{
				return mCodModello;
			}
			set
			{
				if (mCodModello != value)
				{
					RaiseNotifyPropertyChanging("CodModello");
					mCodModello = value;
					RaiseNotifyPropertyChanged("CodModello");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodFamiglia")]
		public string CodFamiglia
		{
			get
			{
				return mCodFamiglia;
			}
			set
			{
				if (mCodFamiglia != value)
				{
					RaiseNotifyPropertyChanging("CodFamiglia");
					mCodFamiglia = value;
					RaiseNotifyPropertyChanged("CodFamiglia");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodClasse")]
		public string CodClasse
		{
			get
			{
				return mCodClasse;
			}
			set
			{
				if (mCodClasse != value)
				{
					RaiseNotifyPropertyChanging("CodClasse");
					mCodClasse = value;
					RaiseNotifyPropertyChanged("CodClasse");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodNatura")]
		public string CodNatura
		{
			get
			{
				return mCodNatura;
			}
			set
			{
				if (mCodNatura != value)
				{
					RaiseNotifyPropertyChanging("CodNatura");
					mCodNatura = value;
					RaiseNotifyPropertyChanged("CodNatura");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodMerc")]
		public string CodMerc
		{
			get
			{
				return mCodMerc;
			}
			set
			{
				if (mCodMerc != value)
				{
					RaiseNotifyPropertyChanging("CodMerc");
					mCodMerc = value;
					RaiseNotifyPropertyChanged("CodMerc");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodStat")]
		public string CodStat
		{
			get
			{
				return mCodStat;
			}
			set
			{
				if (mCodStat != value)
				{
					RaiseNotifyPropertyChanging("CodStat");
					mCodStat = value;
					RaiseNotifyPropertyChanged("CodStat");
				}
			}
		}

		/// <summary>
		/// IdLotto keeps its own name as column while its code partner Lotto uses CodLotto, the
		/// same Id and Cod split used for serials, coordinates and variants.
		/// </summary>
		[DataMember]
		[Column(Name = "IdLotto")]
		public System.Int32 IdLotto
		{
			get
			{
				return mIdLotto;
			}
			set
			{
				if (mIdLotto != value)
				{
					RaiseNotifyPropertyChanging("IdLotto");
					mIdLotto = value;
					RaiseNotifyPropertyChanged("IdLotto");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodLotto")]
		public string Lotto
		{
			get
			{
				return mLotto;
			}
			set
			{
				// Assigning Lotto leaves IdLotto as it was, and only the Lotto events fire.
				if (mLotto != value)
				{
					RaiseNotifyPropertyChanging("Lotto");
					mLotto = value;
					RaiseNotifyPropertyChanged("Lotto");
				}
			}
		}

		[DataMember]
		[Column(Name = "IdMatricola")]
		public System.Int32 IdMatricola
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
		/// Matricola maps to CodMatricola, while MatricolaEsterna below keeps its own name as
		/// column.
		/// </summary>
		[DataMember]
		[Column(Name = "CodMatricola")]
		public string Matricola
		{
			get
			{
				return mMatricola;
			}
			set
			{
				if (mMatricola != value)
				{
					RaiseNotifyPropertyChanging("Matricola");
					mMatricola = value;
					RaiseNotifyPropertyChanged("Matricola");
				}
			}
		}

		[DataMember]
		[Column(Name = "MatricolaEsterna")]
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

		[DataMember]
		[Column(Name = "Anno")]
		public System.Int32 Anno
		{
			get
			{
				return mAnno;
			}
			set
			{
				if (mAnno != value)
				{
					RaiseNotifyPropertyChanging("Anno");
					mAnno = value;
					RaiseNotifyPropertyChanged("Anno");
				}
			}
		}

		/// <summary>
		/// IdCoordinataX holds 0 until assigned, which readers cannot tell apart from an explicitly
		/// assigned 0.
		/// </summary>
		[DataMember]
		[Column(Name = "IdCoordinataX")]
		public System.Int32 IdCoordinataX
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
		/// CoordinataX maps to CodCoordinataX, and the Y, Z and W pairs below follow the same Id
		/// and Cod column pattern.
		/// </summary>
		[DataMember]
		[Column(Name = "CodCoordinataX")]
		public string CoordinataX
		{
			get
			{
				return mCoordinataX;
			}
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

		[DataMember]
		[Column(Name = "IdCoordinataY")]
		public System.Int32 IdCoordinataY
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

		[DataMember]
		[Column(Name = "CodCoordinataY")]
		public string CoordinataY
		{
			get
			{
				return mCoordinataY;
			}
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

		[DataMember]
		[Column(Name = "IdCoordinataZ")]
		public System.Int32 IdCoordinataZ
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

		[DataMember]
		[Column(Name = "CodCoordinataZ")]
		public string CoordinataZ
		{
			get
			{
				return mCoordinataZ;
			}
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

		[DataMember]
		[Column(Name = "IdCoordinataW")]
		public System.Int32 IdCoordinataW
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

		[DataMember]
		[Column(Name = "CodCoordinataW")]
		public string CoordinataW
		{
			get
			{
				return mCoordinataW;
			}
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
		/// IdVariante1 to IdVariante5 map to columns of the same names, and their codes come later
		/// as CodVariante1 to CodVariante5.
		/// </summary>
		[DataMember]
		[Column(Name = "IdVariante1")]
		public System.Int32 IdVariante1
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

		[DataMember]
		[Column(Name = "IdVariante2")]
		public System.Int32 IdVariante2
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

		[DataMember]
		[Column(Name = "IdVariante3")]
		public System.Int32 IdVariante3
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

		[DataMember]
		[Column(Name = "IdVariante4")]
		public System.Int32 IdVariante4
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

		[DataMember]
		[Column(Name = "IdVariante5")]
		public System.Int32 IdVariante5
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
		/// Variante1 uses column CodVariante1 but raises its events under the property name
		/// Variante1.
		/// </summary>
		[DataMember]
		[Column(Name = "CodVariante1")]
		public string Variante1
		{
			get
			{
				return mVariante1;
			}
			set
			{
				if (mVariante1 != value)
				{
					RaiseNotifyPropertyChanging("Variante1");
					mVariante1 = value;
					RaiseNotifyPropertyChanged("Variante1");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodVariante2")]
		public string Variante2
		{
			get
			{
				return mVariante2;
			}
			set
			{
				if (mVariante2 != value)
				{
					RaiseNotifyPropertyChanging("Variante2");
					mVariante2 = value;
					RaiseNotifyPropertyChanged("Variante2");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodVariante3")]
		public string Variante3
		{
			get
			{
				return mVariante3;
			}
			set
			{
				if (mVariante3 != value)
				{
					RaiseNotifyPropertyChanging("Variante3");
					mVariante3 = value;
					RaiseNotifyPropertyChanged("Variante3");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodVariante4")]
		public string Variante4
		{
			get
			{
				return mVariante4;
			}
			set
			{
				if (mVariante4 != value)
				{
					RaiseNotifyPropertyChanging("Variante4");
					mVariante4 = value;
					RaiseNotifyPropertyChanged("Variante4");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodVariante5")]
		public string Variante5
		{
			get
			{
				return mVariante5;
			}
			set
			{
				if (mVariante5 != value)
				{
					RaiseNotifyPropertyChanging("Variante5");
					mVariante5 = value;
					RaiseNotifyPropertyChanged("Variante5");
				}
			}
		}

		/// <summary>
		/// Quantita maps to the short column Qta, the only quantity whose column name differs from
		/// its property.
		/// </summary>
		[DataMember]
		[Column(Name = "Qta")]
		public decimal Quantita
		{
			get
			{
				return mQuantita;
			}
			set
			{
				// Decimal equality ignores scale. With 1.0m stored, assigning 1.00m counts as
				// equal, so no event fires and the field keeps 1.0m with one decimal place.
				if (mQuantita != value)
				{
					RaiseNotifyPropertyChanging("Quantita");
					mQuantita = value;
					RaiseNotifyPropertyChanged("Quantita");
				}
			}
		}

		/// <summary>
		/// Disponibile and DisponibileBase are set independently, so assigning 10m to Disponibile
		/// leaves DisponibileBase at whatever it held.
		/// </summary>
		[DataMember]
		[Column(Name = "Disponibile")]
		public decimal Disponibile
		{
			get
			{
				return mDisponibile;
			}
			set
			{
				if (mDisponibile != value)
				{
					RaiseNotifyPropertyChanging("Disponibile");
					mDisponibile = value;
					RaiseNotifyPropertyChanged("Disponibile");
				}
			}
		}

		[DataMember]
		[Column(Name = "DisponibileBase")]
		public decimal DisponibileBase
		{
			get
			{
				return mDisponibileBase;
			}
			set
			{
				if (mDisponibileBase != value)
				{
					RaiseNotifyPropertyChanging("DisponibileBase");
					mDisponibileBase = value;
					RaiseNotifyPropertyChanged("DisponibileBase");
				}
			}
		}

		/// <summary>
		/// PresuntoDisponibile is separate from Disponibile, and neither value is computed from the
		/// other here.
		/// </summary>
		[DataMember]
		[Column(Name = "PresuntoDisponibile")]
		public decimal PresuntoDisponibile
		{
			get
			{
				return mPresuntoDisponibile;
			}
			set
			{
				if (mPresuntoDisponibile != value)
				{
					RaiseNotifyPropertyChanging("PresuntoDisponibile");
					mPresuntoDisponibile = value;
					RaiseNotifyPropertyChanged("PresuntoDisponibile");
				}
			}
		}

		[DataMember]
		[Column(Name = "PresuntoDisponibileBase")]
		public decimal PresuntoDisponibileBase
		{
			get
			{
				return mPresuntoDisponibileBase;
			}
			set
			{
				if (mPresuntoDisponibileBase != value)
				{
					RaiseNotifyPropertyChanging("PresuntoDisponibileBase");
					mPresuntoDisponibileBase = value;
					RaiseNotifyPropertyChanged("PresuntoDisponibileBase");
				}
			}
		}

		/// <summary>
		/// Vendibile and VendibileBase follow the same independent pattern as the two availability
		/// pairs above.
		/// </summary>
		[DataMember]
		[Column(Name = "Vendibile")]
		public decimal Vendibile
		{
			get
			{
				return mVendibile;
			}
			set
			{
				if (mVendibile != value)
				{
					RaiseNotifyPropertyChanging("Vendibile");
					mVendibile = value;
					RaiseNotifyPropertyChanged("Vendibile");
				}
			}
		}

		/// <summary>
		/// A property added after this one needs its own field, DataMember, Column and matching
		/// event name strings, as every property here has.
		/// </summary>
		[DataMember]
		[Column(Name = "VendibileBase")]
		public decimal VendibileBase
		{
			get
			{
				return mVendibileBase;
			}
			set
			{
				if (mVendibileBase != value)
				{
					// Both calls must pass the same name, or Changing and Changed listeners would
					// see two different properties for one assignment.
					RaiseNotifyPropertyChanging("VendibileBase");
					mVendibileBase = value;
					RaiseNotifyPropertyChanged("VendibileBase");
				}
			}
		}

		#endregion
    }    

}
