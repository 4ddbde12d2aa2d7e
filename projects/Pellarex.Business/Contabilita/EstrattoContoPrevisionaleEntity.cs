/*
 * Holds the query parameters and pivot result for the EstrattoContoPrevisionale view: counterpart
 * type, counterpart id and category, a month and year range, a file path, a pivot layout and the
 * resulting pivot table. Each stored property raises the changing notification, writes the field
 * and raises the changed notification, and does all three only when the new value differs. Only
 * the three counterpart properties carry the Refresh data parameter group, and the pivot table is
 * excluded from the data contract. The constructor sets the counterpart defaults through the
 * setters, so the same guard applies to them.
 */
using P = Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Data;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class EstrattoContoPrevisionaleEntity : AbstractDataViewEntity
    {
		private P.TipoControparte mTipoAnagrafica;
		private int mControparte;
		private string mCategoriaAnagrafica;
		private P.RicorrenzaAnnualeMese mMeseDa;
		private P.RicorrenzaAnnualeMese mMeseA;
		private int mAnnoDa;
		private int mAnnoA;
		private string mPercorsoFile;
		private string mLayoutPivot;

		#region Public properties

		[DataMember()]
		[DataParameter(Group = "Refresh")]
		public P.TipoControparte TipoAnagrafica
		{
			get
			{
				return this.mTipoAnagrafica;
			}
			set
			{
				if (this.mTipoAnagrafica != value)
				{
					this.RaiseNotifyPropertyChanging("TipoAnagrafica");
					this.mTipoAnagrafica = value;
					this.RaiseNotifyPropertyChanged("TipoAnagrafica");
				}
			}
		}

		[DataMember()]
		[DataParameter(Group = "Refresh")]
		public int Controparte
		{
			get
			{
				return this.mControparte;
			}
			set
			{
				if (this.mControparte != value)
				{
					this.RaiseNotifyPropertyChanging("Controparte");
					this.mControparte = value;
					this.RaiseNotifyPropertyChanged("Controparte");
				}
			}
		}

		[DataMember()]
		[DataParameter(Group = "Refresh", Name = "CategoriaAnagrafica")]
		[StringLen(10)]
		public string CategoriaAnagrafica
		{
			get
			{
				return this.mCategoriaAnagrafica;
			}
			set
			{
				if (this.mCategoriaAnagrafica != value)
				{
					this.RaiseNotifyPropertyChanging("CategoriaAnagrafica");
					this.mCategoriaAnagrafica = value;
					this.RaiseNotifyPropertyChanged("CategoriaAnagrafica");
				}
			}
		}

		[DataMember()]
		public P.RicorrenzaAnnualeMese MeseDa
		{
			get
			{
				return this.mMeseDa;
			}
			set
			{
				if (this.mMeseDa != value)
				{
					this.RaiseNotifyPropertyChanging("MeseDa");
					this.mMeseDa = value;
					this.RaiseNotifyPropertyChanged("MeseDa");
				}
			}
		}

		[DataMember()]
		public P.RicorrenzaAnnualeMese MeseA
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
		/// Months and years are kept in separate properties, and nothing in this class checks that
		/// AnnoDa with MeseDa comes before AnnoA with MeseA.
		/// </summary>
		[DataMember()]
		public int AnnoDa
		{
			get
			{
				return this.mAnnoDa;
			}
			set
			{
				if (this.mAnnoDa != value)
				{
					this.RaiseNotifyPropertyChanging("AnnoDa");
					this.mAnnoDa = value;
					this.RaiseNotifyPropertyChanged("AnnoDa");
				}
			}
		}

		[DataMember()]
		public int AnnoA
		{
			get
			{
				return this.mAnnoA;
			}
			set
			{
				if (this.mAnnoA != value)
				{
					this.RaiseNotifyPropertyChanging("AnnoA");
					this.mAnnoA = value;
					this.RaiseNotifyPropertyChanged("AnnoA");
				}
			}
		}

		[DataMember()]
		public string PercorsoFile
		{
			get
			{
				return this.mPercorsoFile;
			}
			set
			{
				if (this.mPercorsoFile != value)
				{
					this.RaiseNotifyPropertyChanging("PercorsoFile");
					this.mPercorsoFile = value;
					this.RaiseNotifyPropertyChanged("PercorsoFile");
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

		/// <summary>
		/// As an auto-property it raises no notification when replaced, unlike the members above.
		/// </summary>
		[IgnoreDataMember()]
		[NoTemplate()]
		public DataTable DatiPivot { get; set; }

		#endregion;

		#region Initialize object

		/// <summary>
		/// Effettua le azioni iniziali sull'entity (impostazioni proprieta).
		/// </summary>
		public EstrattoContoPrevisionaleEntity() : base()
        {
			// Set through the property, so a changed notification fires only when Cliente differs
			// from the enum's zero value the field starts with.
			this.TipoAnagrafica = P.TipoControparte.Cliente;
			// mControparte already defaults to 0, so the setter's guard makes this assignment
			// raise no notification.
			this.Controparte = 0;
        }

		#endregion

	}
}
