/*
 * Holds one imported budget row for a CodCdc and CodSottoCdc pair: header codes and descriptions,
 * an ImportoBudget total and twelve decimal values, Gen through Dic. The header fields are plain
 * auto-properties. Each of the twelve values instead has a private backing field and a setter that
 * raises a changing notification, stores the value, then raises a changed notification, using
 * methods inherited through RigaImportataBase. Nothing is raised unless the value actually
 * differs.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;
namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaBudgetCdcImportatoBase : RigaImportataBase
    {	        
        #region DATAMEMBER

		[DataMember(), Column(Name ="IdRiga")]
		public int IdRiga { get; set; }

		[DataMember(), Column(Name ="CodBudget"), StringLen(20)]
		public string CodBudget { get; set; }

		[DataMember(), Column(Name ="CodCdc"), StringLen(20)]
		public string CodCdc { get; set; }

		[DataMember(), Column(Name ="DescrizioneCDC"), StringLen(40)]
		public string DescrizioneCDC { get; set; }

		/// <summary>
		/// The property CodSottoCdc is bound to column CodSottoCentro, so the two names must not be
		/// assumed equal.
		/// </summary>
		[DataMember(), Column(Name ="CodSottoCentro"), StringLen(20)]
		public string CodSottoCdc { get; set; }

		[DataMember(), Column(Name ="CodConto"), StringLen(20)]
		public string CodConto { get; set; }

		[DataMember(), Column(Name ="Periodo"), StringLen(20)]
		public string Periodo { get; set; }

		[DataMember(), Column(Name ="Descrizione"), StringLen(255)]
		public string Descrizione { get; set; }

		/// <summary>
		/// ImportoBudget is an independent field; nothing here keeps it equal to the sum of Gen
		/// through Dic.
		/// </summary>
		[DataMember(), Column(Name ="ImportoBudget")]
		public decimal ImportoBudget { get; set; }

		[DataMember(), Column(Name ="DescrizioneSottoCdc"), StringLen(40)]
		public string DescrizioneSottoCdc { get; set; }

		/// <summary>
		/// This backing field is not a DataMember, so serialization reads and writes through the
		/// Gen property and its setter instead.
		/// </summary>
		private decimal mGen;

		[DataMember(), Column(Name = "Gen")]
		public decimal Gen
		{
			get { return mGen; }
			set
			{
				// The equality check suppresses redundant notifications. Assigning 5 when mGen
				// already holds 5 raises nothing, and neither does setting 0 on a fresh row, whose
				// field starts at 0.
				if (mGen != value)
				{
					// Changing is raised while mGen still holds the old value, and Changed is
					// raised after the store, so listeners see the before and after states in that
					// order. The string passed must match the property name.
					RaiseNotifyPropertyChanging("Gen");
					mGen = value;
					RaiseNotifyPropertyChanged("Gen");
				}
			}
		}

		/// <summary>
		/// Feb through Dic repeat the Gen pattern with their own fields and name strings. Each
		/// string must match its own property, or listeners would be notified about the wrong one.
		/// </summary>
		private decimal mFeb;

		[DataMember(), Column(Name = "Feb")]
		public decimal Feb
		{
			get { return mFeb; }
			set
			{
				if (mFeb != value)
				{
					RaiseNotifyPropertyChanging("Feb");
					mFeb = value;
					RaiseNotifyPropertyChanged("Feb");
				}
			}
		}

		private decimal mMar;

		[DataMember(), Column(Name = "Mar")]
		public decimal Mar
		{
			get { return mMar; }
			set
			{
				if (mMar != value)
				{
					RaiseNotifyPropertyChanging("Mar");
					mMar = value;
					RaiseNotifyPropertyChanged("Mar");
				}
			}
		}

		private decimal mApr;

		[DataMember(), Column(Name = "Apr")]
		public decimal Apr
		{
			get { return mApr; }
			set
			{
				if (mApr != value)
				{
					RaiseNotifyPropertyChanging("Apr");
					mApr = value;
					RaiseNotifyPropertyChanged("Apr");
				}
			}
		}

		private decimal mMag;

		[DataMember(), Column(Name = "Mag")]
		public decimal Mag
		{
			get { return mMag; }
			set
			{
				if (mMag != value)
				{
					RaiseNotifyPropertyChanging("Mag");
					mMag = value;
					RaiseNotifyPropertyChanged("Mag");
				}
			}
		}

		private decimal mGiu;

		[DataMember(), Column(Name = "Giu")]
		public decimal Giu
		{
			get { return mGiu; }
			set
			{
				if (mGiu != value)
				{
					RaiseNotifyPropertyChanging("Giu");
					mGiu = value;
					RaiseNotifyPropertyChanged("Giu");
				}
			}
		}

		private decimal mLug;

		[DataMember(), Column(Name = "Lug")]
		public decimal Lug
		{
			get { return mLug; }
			set
			{
				if (mLug != value)
				{
					RaiseNotifyPropertyChanging("Lug");
					mLug = value;
					RaiseNotifyPropertyChanged("Lug");
				}
			}
		}

		private decimal mAgo;

		[DataMember(), Column(Name = "Ago")]
		public decimal Ago
		{
			get { return mAgo; }
			set
			{
				if (mAgo != value)
				{
					RaiseNotifyPropertyChanging("Ago");
					mAgo = value;
					RaiseNotifyPropertyChanged("Ago");
				}
			}
		}

		private decimal mSet;

		[DataMember(), Column(Name = "Set")]
		public decimal Set
		{
			get { return mSet; }
			set
			{
				if (mSet != value)
				{
					RaiseNotifyPropertyChanging("Set");
					mSet = value;
					RaiseNotifyPropertyChanged("Set");
				}
			}
		}

		private decimal mOtt;

		[DataMember(), Column(Name = "Ott")]
		public decimal Ott
		{
			get { return mOtt; }
			set
			{
				if (mOtt != value)
				{
					RaiseNotifyPropertyChanging("Ott");
					mOtt = value;
					RaiseNotifyPropertyChanged("Ott");
				}
			}
		}

		private decimal mNov;

		[DataMember(), Column(Name = "Nov")]
		public decimal Nov
		{
			get { return mNov; }
			set
			{
				if (mNov != value)
				{
					RaiseNotifyPropertyChanging("Nov");
					mNov = value;
					RaiseNotifyPropertyChanged("Nov");
				}
			}
		}

		private decimal mDic;

		/// <summary>
		/// Dic is the last of the twelve notifying values. Adding another would need its own
		/// backing field, property and matching name strings in the same form.
		/// </summary>
		[DataMember(), Column(Name = "Dic")]
		public decimal Dic
		{
			get { return mDic; }
			set
			{
				if (mDic != value)
				{
					RaiseNotifyPropertyChanging("Dic");
					mDic = value;
					RaiseNotifyPropertyChanged("Dic");
				}
			}
		}

        #endregion               
    }
}
