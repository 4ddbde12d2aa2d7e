/*
 * Holds one row keyed by a movement identifier and a row number. The row carries job and sub-job
 * codes, an analytic causale and account code, and a unit cost with cost and revenue amounts. Each
 * property is a data-contract member mapped through its Column Name. Each setter raises the
 * inherited changing notification, writes the field and raises the changed notification, but only
 * when the new value differs from the stored one.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
	[DataContract(Namespace = "http://www.pellarex.example/entity")]
	public class RigaExtracontabileCruscottoOperativoCommessa : AbstractTempTableItem
	{

		/// <summary>
		/// Uses the same column name, IdMovCommessa, as both Testa classes here. Nothing in this
		/// class enforces that the pair of IdMovCommessa and NrRiga is unique.
		/// </summary>
		private int mIdMovCommessa;
		[DataMember,
		Column(Name = "IdMovCommessa")]
		public int IdMovCommessa
		{
			get { return mIdMovCommessa; }
			set
			{
				if (this.mIdMovCommessa != value)
				{
					this.RaiseNotifyPropertyChanging("IdMovCommessa");
					this.mIdMovCommessa = value;
					this.RaiseNotifyPropertyChanged("IdMovCommessa");
				}
			}
		}

		private int mNrRiga;
		[DataMember,
		Column(Name = "NrRiga")]
		public int NrRiga
		{
			get { return mNrRiga; }
			set
			{
				if (this.mNrRiga != value)
				{
					this.RaiseNotifyPropertyChanging("NrRiga");
					this.mNrRiga = value;
					this.RaiseNotifyPropertyChanged("NrRiga");
				}
			}
		}

		private string mCodCommessa;
		[DataMember,
		Column(Name = "CodCommessa")]
		public string CodCommessa
		{
			get { return mCodCommessa; }
			set
			{
				if (this.mCodCommessa != value)
				{
					this.RaiseNotifyPropertyChanging("CodCommessa");
					this.mCodCommessa = value;
					this.RaiseNotifyPropertyChanged("CodCommessa");
				}
			}
		}

		private string mCodSottoCommessa;
		/// <summary>
		/// The column string CodSottocommessa differs in letter case from the property
		/// CodSottoCommessa; keep it exactly as written, since it is not derived from the property
		/// name.
		/// </summary>
		[DataMember,
		Column(Name = "CodSottocommessa")]
		public string CodSottoCommessa
		{
			get { return mCodSottoCommessa; }
			set
			{
				if (this.mCodSottoCommessa != value)
				{
					this.RaiseNotifyPropertyChanging("CodSottoCommessa");
					this.mCodSottoCommessa = value;
					this.RaiseNotifyPropertyChanged("CodSottoCommessa");
				}
			}
		}

		private string mCodCausale;
		/// <summary>
		/// Maps to CodCausaleAnalitica, not to a column named after the property.
		/// </summary>
		[DataMember,
		Column(Name = "CodCausaleAnalitica")]
		public string CodCausale
		{
			get { return mCodCausale; }
			set
			{
				if (this.mCodCausale != value)
				{
					this.RaiseNotifyPropertyChanging("CodCausale");
					this.mCodCausale = value;
					this.RaiseNotifyPropertyChanged("CodCausale");
				}
			}
		}

		private string mCodContoAnalitico;
		[DataMember,
		Column(Name = "CodContoAnalitico")]
		public string CodContoAnalitico
		{
			get { return mCodContoAnalitico; }
			set
			{
				if (this.mCodContoAnalitico != value)
				{
					this.RaiseNotifyPropertyChanging("CodContoAnalitico");
					this.mCodContoAnalitico = value;
					this.RaiseNotifyPropertyChanged("CodContoAnalitico");
				}
			}
		}

		/// <summary>
		/// CostoUnitario, CostoVB and RicavoVB are stored independently. No code here multiplies a
		/// unit cost by a quantity or checks that the amounts agree.
		/// </summary>
		private decimal mCostoUnitario;
		[DataMember,
		Column(Name = "CostoUnitario")]
		public decimal CostoUnitario
		{
			get { return mCostoUnitario; }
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

		private decimal mCostoVB;
		[DataMember,
		Column(Name = "CostoVB")]
		public decimal CostoVB
		{
			get { return mCostoVB; }
			set
			{
				// As with the other decimals, a value equal except in scale, such as 10m over
				// 10.00m, is ignored and the old scale is kept.
				if (this.mCostoVB != value)
				{
					this.RaiseNotifyPropertyChanging("CostoVB");
					this.mCostoVB = value;
					this.RaiseNotifyPropertyChanged("CostoVB");
				}
			}
		}

		private decimal mRicavoVB;
		[DataMember,
		Column(Name = "RicavoVB")]
		public decimal RicavoVB
		{
			get { return mRicavoVB; }
			set
			{
				if (this.mRicavoVB != value)
				{
					this.RaiseNotifyPropertyChanging("RicavoVB");
					this.mRicavoVB = value;
					this.RaiseNotifyPropertyChanged("RicavoVB");
				}
			}
		}

		/// <summary>
		/// Sets nothing, so the identifiers and amounts start at zero and the codes at null until
		/// assigned.
		/// </summary>
		public RigaExtracontabileCruscottoOperativoCommessa() { }
	}
}
