/*
 * Carries a DataCalcolo date, the Articolo and Magazzino codes and a DisponibilitaArticoli
 * TempTable for a widget entity, each a data member whose setter notifies only on an actual
 * change.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Widgets
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class CostiCruscottoEntity : AbstractWidgetEntity
	{
		private DateTime mDataCalcolo;
		private string mArticolo;
		private string mMagazzino;
		private TempTable mDisponibilitaArticoli;

		[DataMember]
		public DateTime DataCalcolo
		{
			get { return mDataCalcolo; }
			set
			{
				if (mDataCalcolo != value)
				{
					this.RaiseNotifyPropertyChanging("DataCalcolo");
					mDataCalcolo = value;
					this.RaiseNotifyPropertyChanged("DataCalcolo");
				}
			}
		}
		/// <summary>
		/// StringLen declares a maximum of 50 characters. The setter itself neither checks nor
		/// trims the length.
		/// </summary>
		[DataMember]
		[StringLen(50)]
		public string Articolo
		{
			get { return mArticolo; }
			set
			{
				if (mArticolo != value)
				{
					this.RaiseNotifyPropertyChanging("Articolo");
					mArticolo = value;
					this.RaiseNotifyPropertyChanged("Articolo");
				}
			}
		}
		[DataMember]
		[StringLen(10)]
		public string Magazzino
		{
			get { return mMagazzino; }
			set
			{
				if (mMagazzino != value)
				{
					this.RaiseNotifyPropertyChanging("Magazzino");
					mMagazzino = value;
					this.RaiseNotifyPropertyChanged("Magazzino");
				}
			}
		}
		[DataMember]
		public TempTable DisponibilitaArticoli
		{
			get { return mDisponibilitaArticoli; }
			set
			{
				// For TempTable, != is reference inequality unless that type overloads it. Filling
				// or editing the same table instance therefore raises no notification here; only
				// assigning another instance does.
				if (mDisponibilitaArticoli != value)
				{
					this.RaiseNotifyPropertyChanging("DisponibilitaArticoli");
					mDisponibilitaArticoli = value;
					this.RaiseNotifyPropertyChanged("DisponibilitaArticoli");
				}
			}
		}
	}

}
