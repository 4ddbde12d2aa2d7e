/*
 * Exposes a single IdMatricola integer as a data member of a widget entity, raising the inherited
 * changing and changed notifications only when it changes.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Widgets
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class TracciabilitaMatricoleInfoEntity : AbstractWidgetEntity
	{
		private int mIdMatricola;

		[DataMember]
	public int IdMatricola
	{
		get { return mIdMatricola; }
		set
		{
			if (mIdMatricola != value)
			{
				this.RaiseNotifyPropertyChanging("IdMatricola");
				mIdMatricola = value;
				this.RaiseNotifyPropertyChanged("IdMatricola");
			}
		}
	}

	}

}
