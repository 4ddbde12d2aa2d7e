/*
 * One row of a bill-of-materials explosion, stored as a temp table item: each property maps to a
 * database column and a short data-member name (R1–R10), and every setter raises changing and
 * changed notifications only when the new value differs from the stored one.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;


namespace Pellarex.DistintaBase
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaEsplosioneDistintaBaseEntity : AbstractTempTableItem
	{
		/// <summary>
		/// Backing fields keep their defaults until set: null strings, zero numbers and the enum
		/// value whose underlying number is zero.
		/// </summary>
		private string mCodicePadre;
		private int mSequenza;
		private TipoRigaDocumento mTipoRigaDocumento;
		private string mDescrizione;
		private string mUnitaMisura;
		private decimal mQuantita;
		private int mLivello;
		private int mIdRevisioneSemilavorato;
		private decimal mCostoUnitario;
		private decimal mPercentualeSfrido;

		/// <summary>
		/// The column name CodPadre differs from the property name.
		/// </summary>
		[DataMember(Name="R1")]
		[Column(Name = "CodPadre")]
		public string CodicePadre
		{
			get
			{
				return this.mCodicePadre;
			}
			set
			{
				// String != compares content, so assigning an equal string held in another
				// instance raises no notification, while going from null to an empty string does.
				if (this.mCodicePadre != value)
				{
					this.RaiseNotifyPropertyChanging("CodicePadre");
					this.mCodicePadre = value;
					this.RaiseNotifyPropertyChanged("CodicePadre");
				}
			}
		}

		[DataMember(Name="R2")]
		[Column(Name = "Sequenza")]
		public int Sequenza
		{
			get
			{
				return this.mSequenza;
			}
			set
			{
				if (this.mSequenza != value)
				{
					this.RaiseNotifyPropertyChanging("Sequenza");
					this.mSequenza = value;
					this.RaiseNotifyPropertyChanged("Sequenza");
				}
			}
		}

		[DataMember(Name="R3")]
		[Column(Name = "TipoRigaDocumento")]
		public TipoRigaDocumento TipoRigaDocumento
		{
			get
			{
				return this.mTipoRigaDocumento;
			}
			set
			{
				if (this.mTipoRigaDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("TipoRigaDocumento");
					this.mTipoRigaDocumento = value;
					this.RaiseNotifyPropertyChanged("TipoRigaDocumento");
				}
			}
		}

		/// <summary>
		/// This Descrizione has no length attribute, unlike the same-named property of
		/// RigaFaseCollegata.
		/// </summary>
		[DataMember(Name="R4")]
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
					this.RaiseNotifyPropertyChanging("Descrizione");
					this.mDescrizione = value;
					this.RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}

		[DataMember(Name="R5")]
		[Column(Name = "UnitaMisura")]
		public string UnitaMisura
		{
			get
			{
				return this.mUnitaMisura;
			}
			set
			{
				if (this.mUnitaMisura != value)
				{
					this.RaiseNotifyPropertyChanging("UnitaMisura");
					this.mUnitaMisura = value;
					this.RaiseNotifyPropertyChanged("UnitaMisura");
				}
			}
		}

		/// <summary>
		/// Decimal comparison ignores scale: with 1.0 stored, assigning 1.00 counts as equal, so no
		/// event fires and the stored value keeps scale 1.
		/// </summary>
		[DataMember(Name="R6")]
		[Column(Name = "Quantita")]
		public decimal Quantita
		{
			get
			{
				return this.mQuantita;
			}
			set
			{
				if (this.mQuantita != value)
				{
					this.RaiseNotifyPropertyChanging("Quantita");
					this.mQuantita = value;
					this.RaiseNotifyPropertyChanged("Quantita");
				}
			}
		}

		/// <summary>
		/// Livello and Sequenza are plain ints with no range check in the setter, so negatives are
		/// accepted.
		/// </summary>
		[DataMember(Name="R7")]
		[Column(Name = "Livello")]
		public int Livello
		{
			get
			{
				return this.mLivello;
			}
			set
			{
				if (this.mLivello != value)
				{
					this.RaiseNotifyPropertyChanging("Livello");
					this.mLivello = value;
					this.RaiseNotifyPropertyChanged("Livello");
				}
			}
		}

		/// <summary>
		/// The column is named IdRevisioneSL, and zero is the value when nothing has been assigned.
		/// </summary>
		[DataMember(Name="R8")]
		[Column(Name = "IdRevisioneSL")]
		public int IdRevisioneSemilavorato
		{
			get
			{
				return this.mIdRevisioneSemilavorato;
			}
			set
			{
				if (this.mIdRevisioneSemilavorato != value)
				{
					this.RaiseNotifyPropertyChanging("IdRevisioneSemilavorato");
					this.mIdRevisioneSemilavorato = value;
					this.RaiseNotifyPropertyChanged("IdRevisioneSemilavorato");
				}
			}
		}

		[DataMember(Name="R9")]
		[Column(Name = "CostoUnitario")]
		public decimal CostoUnitario
		{
			get
			{
				return this.mCostoUnitario;
			}
			set
			{
				if (this.mCostoUnitario != value)
				{
					this.RaiseNotifyPropertyChanging("CostoUnitario");
					this.mCostoUnitario = value;
					this.RaiseNotifyPropertyChanged("CostoUnitario");
				}
			}
		}

		/// <summary>
		/// No bounds check: any decimal, including negatives or values above 100, is stored as
		/// given.
		/// </summary>
		[DataMember(Name="R10")]
		[Column(Name = "PercentualeSfrido")]
		public decimal PercentualeSfrido
		{
			get
			{
				return this.mPercentualeSfrido;
			}
			set
			{
				if (this.mPercentualeSfrido != value)
				{
					this.RaiseNotifyPropertyChanging("PercentualeSfrido");
					this.mPercentualeSfrido = value;
					this.RaiseNotifyPropertyChanged("PercentualeSfrido");
				}
			}
		}

	}
}
