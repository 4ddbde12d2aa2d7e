/*
 * Modal entity holding a notifying list of linked-phase rows; the constructor assigns an empty
 * list, so the property is non-null until someone assigns null.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.DistintaBase
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
	[KnownType(typeof(RigaFaseCollegata))]
    public class FaseCollegataEntity : AbstractModalEntity
    {
		private ObservableList<RigaFaseCollegata> mRigheSelezioneLavorazioni;

		public FaseCollegataEntity()
		{
			this.RigheSelezioneLavorazioni = new ObservableList<RigaFaseCollegata>();
		}

		[DataMember]
		public ObservableList<RigaFaseCollegata> RigheSelezioneLavorazioni
		{
			get
			{
				return this.mRigheSelezioneLavorazioni;
			}
			set
			{
				// Reference comparison: notifications fire only when a different list instance is
				// assigned, not when rows inside it change.
				if (this.mRigheSelezioneLavorazioni !=value)
				{
					this.RaiseNotifyPropertyChanging("RigheSelezioneLavorazioni");
					this.mRigheSelezioneLavorazioni =value;
					this.RaiseNotifyPropertyChanged("RigheSelezioneLavorazioni");
				}
			}
		}
	}
}
