namespace Pellarex.ProduzioneAvanzata
{
	using System.Runtime.Serialization;

	using Pellarex.EstroAF;

	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class RigaVersamentoMateriali : RigaMateriali
	{
        /// <summary>
        /// Returned amount, stored beside the inherited Quantita with no check between the two.
        /// </summary>
        private decimal mQuantitaVersata;

        [DataMember]
		[Column(Name = "QtaVersata")]
		public decimal QuantitaVersata
        {
			get { return mQuantitaVersata; }
			set { if (mQuantitaVersata != value) { this.RaiseNotifyPropertyChanging("QuantitaVersata"); mQuantitaVersata = value; this.RaiseNotifyPropertyChanged("QuantitaVersata"); } }
		}
    }
}
