/*
 * Entity holding Abbuono and PercentualeAbbuono as text. Each setter compares the new value with
 * the stored one and, only when they differ, calls RaiseNotifyPropertyChanging, assigns, then
 * calls RaiseNotifyPropertyChanged with the property's name.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace = "http://schemas.retail.example/entity")]
	public class PuntoVenditaAbbuonoEntity : AbstractCodeWindowEntity
	{

		private string mAbbuono;
		[DataMember]
		public string Abbuono { get { return mAbbuono; } set { if (mAbbuono != value) { RaiseNotifyPropertyChanging("Abbuono"); mAbbuono = value; RaiseNotifyPropertyChanged("Abbuono"); } } }

		/// <summary>
		/// Kept as a string, so no numeric format or range is checked here.
		/// </summary>
		private string mPercentualeAbbuono;
		[DataMember]
		public string PercentualeAbbuono { get { return mPercentualeAbbuono; } set { if (mPercentualeAbbuono != value) { RaiseNotifyPropertyChanging("PercentualeAbbuono"); mPercentualeAbbuono = value; RaiseNotifyPropertyChanged("PercentualeAbbuono"); } } }

	}
}
