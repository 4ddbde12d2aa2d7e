/*
 * Extends RigaMateriali with one QuantitaPrelevata value stored in column QtaPrelevata, using the
 * same compare-then-notify setter as the base row.
 */
namespace Pellarex.ProduzioneAvanzata
{
	using System.Runtime.Serialization;

	using Pellarex.EstroAF;

	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class RigaPrelievoMateriali : RigaMateriali
	{
        private decimal mQuantitaPrelevata;

        [DataMember]
		[Column(Name = "QtaPrelevata")]
		public decimal QuantitaPrelevata
		{
			get { return mQuantitaPrelevata; }
			set { if (mQuantitaPrelevata != value) { this.RaiseNotifyPropertyChanging("QuantitaPrelevata"); mQuantitaPrelevata = value; this.RaiseNotifyPropertyChanged("QuantitaPrelevata"); } }
		}
    }
}
