/*
 * Holds a DisponibilitaArticoli TempTable, a CalcolaPresunto flag and an Articolo code for a
 * widget entity, each setter raising the inherited changing and changed notifications only when
 * the value differs.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Widgets
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class TotaliCruscottoEntity : AbstractWidgetEntity
	{
		private TempTable mDisponibilitaArticoli;
		private bool mCalcolaPresunto;
		private string mArticolo;

		[DataMember]
		public TempTable DisponibilitaArticoli
		{
			get { return mDisponibilitaArticoli; }
			set
			{
				// Reference inequality applies unless TempTable overloads !=, so editing rows of
				// the stored table raises no notification here.
				if (mDisponibilitaArticoli != value)
				{
					this.RaiseNotifyPropertyChanging("DisponibilitaArticoli");
					mDisponibilitaArticoli = value;
					this.RaiseNotifyPropertyChanged("DisponibilitaArticoli");
				}
			}
		}
		[DataMember]
		public bool CalcolaPresunto
		{
			get { return mCalcolaPresunto; }
			set
			{
				if (mCalcolaPresunto != value)
				{
					this.RaiseNotifyPropertyChanging("CalcolaPresunto");
					mCalcolaPresunto = value;
					this.RaiseNotifyPropertyChanged("CalcolaPresunto");
				}
			}
		}
		[DataMember]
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
	}

}
