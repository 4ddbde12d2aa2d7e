/*
 * Extends RigaMateriali with QuantitaDisponibile, QuantitaMancante and StatoMaterialeRiga, each
 * using the same compare-then-notify setter as the base row.
 */
namespace Pellarex.ProduzioneAvanzata
{
	using System.Runtime.Serialization;

	using Pellarex.EstroAF;

	/// <summary>
	/// Serialized data carries the inherited RigaMateriali members along with these three, in the
	/// shared EntityHelper.NAMESPACE.
	/// </summary>
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class RigaMaterialiMancanti : RigaMateriali
    {
		private decimal mQuantitaDisponibile;
		private decimal mQuantitaMancante;
		private int mStatoMaterialeRiga;

		[DataMember]
		[Column(Name = "QtaDisponibile")]
		public decimal QuantitaDisponibile
		{
			get { return mQuantitaDisponibile; }
			set { if (mQuantitaDisponibile != value) { this.RaiseNotifyPropertyChanging("QuantitaDisponibile"); mQuantitaDisponibile = value; this.RaiseNotifyPropertyChanged("QuantitaDisponibile"); } }
		}
		[DataMember]
		[Column(Name = "QtaMancante")]
		public decimal QuantitaMancante
		{
			get { return mQuantitaMancante; }
			set { if (mQuantitaMancante != value) { this.RaiseNotifyPropertyChanging("QuantitaMancante"); mQuantitaMancante = value; this.RaiseNotifyPropertyChanged("QuantitaMancante"); } }
		}
		[DataMember]
		[Column(Name = "StatoMaterialeRiga")]
		public int StatoMaterialeRiga
		{
			get { return mStatoMaterialeRiga; }
			set { if (mStatoMaterialeRiga != value) { this.RaiseNotifyPropertyChanging("StatoMaterialeRiga"); mStatoMaterialeRiga = value; this.RaiseNotifyPropertyChanged("StatoMaterialeRiga"); } }
		}
    }
}
