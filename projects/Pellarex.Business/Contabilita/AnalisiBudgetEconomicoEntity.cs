/*
 * Holds the filter inputs and results of a budget analysis view: a MeseDa to MeseA month range, a
 * required IdBudget, the optional CodContoContabile, CodContoAnalitico, CodCdc and CodSottoCentro
 * codes, a pivot table, a pivot layout and a list of chart rows. Every stored property uses the
 * same setter. It compares the new value with the field and acts only when they differ: it raises
 * the changing notification, writes the field, then raises the changed notification. The pivot
 * table and the chart list are excluded from the data contract, while the pivot string and the
 * layout are serialized. The three client properties at the end are plain auto-properties and
 * raise no notifications.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class AnalisiBudgetEconomicoEntity : AbstractDataViewEntity
	{
		private RicorrenzaAnnualeMese mMeseDa;
		private RicorrenzaAnnualeMese mMeseA;
		private int mIdBudget;
		/// <summary>
		/// The four code filters start as null, the same as a string field's default, so an unset
		/// filter reads as null and not as an empty string.
		/// </summary>
		private string mCodContoContabile = null;
		private string mCodContoAnalitico = null;
		private string mCodCdc = null;
		private string mCodSottoCentro = null;
		private string mDatiPivotString;
		private List<DatiGraficoAnalisiRedditivitaCdc> mChartBindingList;
		private bool mChartProvideDataByColumns;
		private string mLayoutPivot;
		private bool mAbilitaGestioneDateValidita;

		#region public properties

		[DataMember(), DataParameter(Group = "Filter")]
		public RicorrenzaAnnualeMese MeseDa
		{
			get
			{
				return this.mMeseDa;
			}
			set
			{
				// Changing is raised before the write and Changed after it, so a listener on the
				// first event still sees the old month; assigning the same month again raises
				// neither event.
				if (this.mMeseDa != value)
				{
					this.RaiseNotifyPropertyChanging("MeseDa");
					this.mMeseDa = value;
					this.RaiseNotifyPropertyChanged("MeseDa");
				}
			}
		}

		[DataMember(), DataParameter(Group = "Filter")]
		public RicorrenzaAnnualeMese MeseA
		{
			get
			{
				return this.mMeseA;
			}
			set
			{
				if (this.mMeseA != value)
				{
					this.RaiseNotifyPropertyChanging("MeseA");
					this.mMeseA = value;
					this.RaiseNotifyPropertyChanged("MeseA");
				}
			}
		}

		/// <summary>
		/// IdBudget carries Required, but 0 is the int default and the setter accepts it like any
		/// other value; OnIsValid below adds no check of its own.
		/// </summary>
		[DataMember()]
		[Required]
		[DataParameter(Group = "Filter")]
		public int IdBudget
		{
			get
			{
				return this.mIdBudget;
			}
			set
			{
				if (this.mIdBudget != value)
				{
					this.RaiseNotifyPropertyChanging("IdBudget");
					this.mIdBudget = value;
					this.RaiseNotifyPropertyChanged("IdBudget");
				}
			}
		}

		[DataMember(), DataParameter(Group = "Filter")]
		public string CodContoContabile
		{
			get
			{
				return this.mCodContoContabile;
			}
			set
			{
				// String != compares contents, so assigning an equal string held in a different
				// instance raises no notification.
				if (this.mCodContoContabile != value)
				{
					this.RaiseNotifyPropertyChanging("CodContoContabile");
					this.mCodContoContabile = value;
					this.RaiseNotifyPropertyChanged("CodContoContabile");
				}
			}
		}

		[DataMember(), DataParameter(Group = "Filter")]
		public string CodContoAnalitico
		{
			get
			{
				return this.mCodContoAnalitico;
			}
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

		[DataMember(), DataParameter(Group = "Filter")]
		public string CodCdc
		{
			get
			{
				return this.mCodCdc;
			}
			set
			{
				if (this.mCodCdc != value)
				{
					this.RaiseNotifyPropertyChanging("CodCdc");
					this.mCodCdc = value;
					this.RaiseNotifyPropertyChanged("CodCdc");
				}
			}
		}

		[DataMember(), DataParameter(Group = "Filter")]
		public string CodSottoCentro
		{
			get
			{
				return this.mCodSottoCentro;
			}
			set
			{
				if (this.mCodSottoCentro != value)
				{
					this.RaiseNotifyPropertyChanging("CodSottoCentro");
					this.mCodSottoCentro = value;
					this.RaiseNotifyPropertyChanged("CodSottoCentro");
				}
			}
		}

		[DataMember()]
		public string DatiPivotString
		{
			get
			{
				return this.mDatiPivotString;
			}
			set
			{
				if (this.mDatiPivotString != value)
				{
					this.RaiseNotifyPropertyChanging("DatiPivotString");
					this.mDatiPivotString = value;
					this.RaiseNotifyPropertyChanged("DatiPivotString");
				}
			}
		}

		/// <summary>
		/// Marked IgnoreDataMember and written as an auto-property, so it is not serialized with
		/// the entity and replacing it raises no notification; DatiPivotString is the serialized
		/// member kept beside it, and this class does not convert one into the other.
		/// </summary>
		[IgnoreDataMember()]
		[NoTemplate()]
		public DataTable DatiPivot { get; set; }

		[IgnoreDataMember()]
		[NoTemplate()]
		public List<DatiGraficoAnalisiRedditivitaCdc> ChartBindingList
		{
			get
			{
				return this.mChartBindingList;
			}
			set
			{
				// The list is compared by reference, so adding or removing rows in the current
				// list raises nothing; only assigning a different list instance raises the
				// notifications.
				if (this.mChartBindingList != value)
				{
					this.RaiseNotifyPropertyChanging("ChartBindingList");
					this.mChartBindingList = value;
					this.RaiseNotifyPropertyChanged("ChartBindingList");
				}
			}
		}
		[DataMember()]
		public bool ChartProvideDataByColumns
		{
			get
			{
				return this.mChartProvideDataByColumns;
			}
			set
			{
				if (this.mChartProvideDataByColumns != value)
				{
					this.RaiseNotifyPropertyChanging("ChartProvideDataByColumns");
					this.mChartProvideDataByColumns = value;
					this.RaiseNotifyPropertyChanged("ChartProvideDataByColumns");
				}
			}
		}

		[DataMember()]
		[NoTemplate()]
		public string LayoutPivot
		{
			get
			{
				return this.mLayoutPivot;
			}
			set
			{
				if (this.mLayoutPivot != value)
				{
					this.RaiseNotifyPropertyChanging("LayoutPivot");
					this.mLayoutPivot = value;
					this.RaiseNotifyPropertyChanged("LayoutPivot");
				}
			}
		}

		[DataMember()]
		public bool AbilitaGestioneDateValidita
		{
			get
			{
				return this.mAbilitaGestioneDateValidita;
			}
			set
			{
				if (this.mAbilitaGestioneDateValidita != value)
				{
					this.RaiseNotifyPropertyChanging("AbilitaGestioneDateValidita");
					this.mAbilitaGestioneDateValidita = value;
					this.RaiseNotifyPropertyChanged("AbilitaGestioneDateValidita");
				}
			}
		}

		#endregion

		#region client public properties

		/// <summary>
		/// These three auto-properties are serialized but bypass the notification pattern, so
		/// setting them raises no changing or changed event.
		/// </summary>
		[DataMember()]
		public string CampiNCP { get; set; }

		[DataMember()]
		public string PercorsoFile { get; set; }

		[DataMember()]
		public PeriodicitaBudgetCdc PeriodicitaBudget { get; set; }

		#endregion

		#region initialize object

		/// <summary>
		/// Effettua le azioni iniziali sull'entity (impostazioni proprieta).
		/// </summary>
		public AnalisiBudgetEconomicoEntity() : base() {}

		#endregion

		#region Validation

		/// <summary>
		/// Delegates entirely to the base validation and adds no messages of its own.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
            base.OnIsValid(messageList);
		}
		#endregion

	}
}
